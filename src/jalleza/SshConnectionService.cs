/*
 * Keeps the table of channels for the connection service, keyed by local channel id, and passes
 * subsystem creation and forwarding calls to the umcaf provider given to the constructor. An id is
 * reserved first with a null entry, filled in later with its channel, then looked up or removed as
 * messages arrive; unknown ids throw a protocol error. On termination every filled channel is shut
 * down and the table is emptied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Rebex;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	/// <summary>
	/// Handles all messages related to the SSH connection service (RFC4254).
	/// </summary>
	internal abstract class SshConnectionService : SshSessionService
	{
		readonly object _lock;
		SshSession session;

		readonly Dictionary<int, SshChannel> channels;
		readonly umcaf subsystemViewer;
		int localchannelid;
		
		public override string yzpsi { get { return "ssh-connection"; } }
		
		/// <summary>
		/// Null entries, which are ids reserved but not yet filled, are skipped.
		/// </summary>
		public override IChannelInformation[] ozyrm()
		{
			var ret = new List<IChannelInformation>();
			
			lock( _lock )
			{
				foreach( var channel in channels.Values )
					if( channel != null )
						ret.Add( channel );
			}
			
			return ret.ToArray();
		}
		
		public SshConnectionService( umcaf provider )
		{
			_lock = new object();
			channels = new Dictionary<int, SshChannel>();
			
			this.subsystemViewer = provider;
		}

		/// <summary>
		/// Takes the next counter value not already in the table and reserves it with a null entry,
		/// so no other caller gets the same id before yrkzj stores the channel.
		/// </summary>
		internal int jxpfr()
		{
			lock( _lock )
			{
				int id;
				do
				{
					id = localchannelid++;
				} while( channels.ContainsKey( id ) );
				channels.Add( id, null );
				return id;
			}
		}

		internal void yrkzj( int id, SshChannel channel )
		{
			lock( _lock )
			{
				channels[id] = channel;
			}
		}

		internal void zzwig( int id )
		{
			lock( _lock )
			{
				if( !channels.ContainsKey( id ) )
					throw new SshException( true, jwrva.yypzu, string.Format( CultureInfo.InvariantCulture, "Channel {0} does not exist.", id ) );
				
				channels.Remove( id );
			}
		}

		/// <summary>
		/// May return null for an id reserved by jxpfr but not yet filled.
		/// </summary>
		internal SshChannel cqldr( int channelId )
		{
			lock( _lock )
			{
				SshChannel channel;
				if( !channels.TryGetValue( channelId, out channel ) )
					throw new SshException( true, jwrva.yypzu, string.Format( CultureInfo.InvariantCulture, "Channel {0} does not exist.", channelId ) );
				
				return channel;
			}
		}

		protected internal override void lyzln( SshSession session )
		{
			this.session = session;
		}

		/// <summary>
		/// Shuts down every filled channel, logging through the session stored by lyzln, then
		/// empties the table.
		/// </summary>
		protected internal override void ywrnu()
		{
			lock( _lock )
			{
				foreach(var channel in channels.Values)
				{
					if( channel != null )
					{
						session.nmwdt( LogLevel.Verbose, string.Format( CultureInfo.InvariantCulture, "Shutting down channel {0}.", channel.localid ) );
						channel.shutdown();
					}
				}
				channels.Clear();
			}
		}
		
		internal ISubsystem createSubsystem(string name, string parameters, out string error)
										            => subsystemViewer.qdkub(name, parameters, out error);
		
		protected bool zsexj(string address, int port, Action<ISubsystem> tunnelCallback)
										            => subsystemViewer.mveuc(address, port, tunnelCallback);
		
		protected bool csazm(string address, int port)
		                                            => subsystemViewer.mlrck(address, port);
		
		protected bool oeapr(System.Net.Sockets.Socket socket, out int v)
												      => subsystemViewer.hrkys(socket, out v);

		protected ForwardedSocketBridge uixgn(System.Net.Sockets.Socket socket, int id)
												      => subsystemViewer.brasj(socket, id);
		
		internal object owodp(){return subsystemViewer.tapjz();}
    }
}
