/*
 * Pools reusable SshBuffer streams in a wqimj built by hxkrp, with a limit of 100 and CreateStream
 * as the factory. Rent takes a buffer from the pool, and the data overload fills it through ghivj.
 * Disposing a PooledPacketStream calls pbxus and hands it back through Return. The shared instance
 * is chosen once in the static constructor: a plain PacketStreamPool when bcodt.szfyt is true,
 * otherwise a jcntq.
 */
using System;

namespace jalleza
{
	internal class PacketStreamPool : zriid, IDisposable
	{
		private class PooledPacketStream : SshBuffer
		{
			private readonly PacketStreamPool pool;

			
			public PooledPacketStream(PacketStreamPool packetStreamPool)
				: base(holxl<byte>.oyfgx)
			{
				pool = packetStreamPool;
				pool = packetStreamPool;
			}

			
			/// <summary>
			/// Disposing does not free the buffer. It returns this instance to its owning pool,
			/// where a later Rent can hand it out again.
			/// </summary>
			public override void Dispose()
			{
				pbxus();
				pool.Return(this);
			}
		}

		public const int Capacity = 100;

		private readonly wqimj<SshBuffer> streams;

		private static readonly PacketStreamPool instance;

		public static zriid Default => instance;

		public static PacketStreamPool Instance => instance;

		
		static PacketStreamPool()
		{
			instance = (bcodt.szfyt ? new PacketStreamPool() : new jcntq());
		}

		
		public PacketStreamPool()
		{
			streams = new hxkrp<SshBuffer>(100, CreateStream);
		}

		
		/// <summary>
		/// Null is ignored, so returning nothing does not touch the pool.
		/// </summary>
		public virtual void Return(SshBuffer stream)
		{
			if (stream != null)
			{
				streams.dgiyf(stream);
			}
		}

		
		public virtual SshBuffer Rent()
		{
			return streams.lyutz();
		}

		
		public virtual SshBuffer Rent(holxl<byte> data)
		{
			SshBuffer result = streams.lyutz();
			result.ghivj(data);
			return result;
		}

		/// <summary>
		/// The cast means any yqgfp that is not an SshBuffer throws InvalidCastException.
		/// </summary>
		void zriid.oguyq(yqgfp stream)
		{
			Return((SshBuffer)stream);
		}

		yqgfp zriid.quept(holxl<byte> data)
		{
			return Rent(data);
		}

		
		public void Dispose()
		{
			streams?.Dispose();
		}

		private SshBuffer CreateStream()
		{
			return new PooledPacketStream(this);
		}
	}
}
