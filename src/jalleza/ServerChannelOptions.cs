/*
 * Holds the values a server channel is built from: an integer id, a task-returning delegate, a
 * delegate mapping nlsol to oexfb, an error delegate taking zmviz and oexfb, and two plain
 * objects. The constructor checks and stores them once. The properties expose them read-only,
 * because every setter is private and only the constructor uses them. The error delegate is the
 * one optional value and gets a default when it is omitted.
 */
using System;
using System.Threading.Tasks;

namespace jalleza
{
	internal class ServerChannelOptions
	{
		private int tlsConnectionId;
		private ntgic log;
		private System.Func<System.Threading.Tasks.Task> getDataFlowCompletedTaskFunc;
		private System.Func<nlsol, oexfb> networkContextFactory;
		private rkzcv channelSettings;
		private System.Func<zmviz, oexfb, System.Threading.Tasks.Task> propagateErrorFunc;
		/// <summary>
		/// Four of the six arguments must be non-null and are checked before any field is set.
		/// tlsConnectionId is kept as given with no range check, so zero or negative ids pass
		/// through.
		/// </summary>
		public ServerChannelOptions(int tlsConnectionId, System.Func< System.Threading.Tasks.Task> getDataFlowCompletedTaskFunc, System.Func< nlsol, oexfb> networkContextFactory, System.Func< zmviz, oexfb, System.Threading.Tasks.Task> propagateErrorFunc, rkzcv channelSettings, ntgic log) {
			if ( (getDataFlowCompletedTaskFunc== (object)null) ) {
				throw new System.ArgumentNullException("getDataFlowCompletedTaskFunc");
			}
			if ( (networkContextFactory== (object)null) ) {
				throw new System.ArgumentNullException("networkContextFactory");
			}
			if ( (channelSettings== (object)null) ) {
				throw new System.ArgumentNullException("channelSettings");
			}
			if ( (log== (object)null) ) {
				throw new System.ArgumentNullException("log");
			}
			this.TlsConnectionId = tlsConnectionId;
			this.Log = log;
			this.GetDataFlowCompletedTaskFunc = getDataFlowCompletedTaskFunc;
			this.NetworkContextFactory = networkContextFactory;
			this.ChannelSettings = channelSettings;
			// A null propagateErrorFunc is replaced by a delegate that ignores both arguments and
			// returns azepi.gmauq, so PropagateErrorFunc is never null and callers can invoke it
			// without a check.
			this.PropagateErrorFunc = ( (propagateErrorFunc== (object)null) ? ((System.Func< jalleza.zmviz, jalleza.oexfb, System.Threading.Tasks.Task>)((p0, p1) => azepi.gmauq) ) : (propagateErrorFunc) );
		}
		public int TlsConnectionId {
			get {
				return tlsConnectionId;
			}
			private set {
				tlsConnectionId = value;
			}
		}
		public ntgic Log {
			get {
				return log;
			}
			private set {
				log = value;
			}
		}
		public System.Func<System.Threading.Tasks.Task> GetDataFlowCompletedTaskFunc {
			get {
				return getDataFlowCompletedTaskFunc;
			}
			private set {
				getDataFlowCompletedTaskFunc = value;
			}
		}
		public System.Func<nlsol, oexfb> NetworkContextFactory {
			get {
				return networkContextFactory;
			}
			private set {
				networkContextFactory = value;
			}
		}
		public rkzcv ChannelSettings {
			get {
				return channelSettings;
			}
			private set {
				channelSettings = value;
			}
		}
		public System.Func<zmviz, oexfb, System.Threading.Tasks.Task> PropagateErrorFunc {
			get {
				return propagateErrorFunc;
			}
			private set {
				propagateErrorFunc = value;
			}
		}
	}
}
