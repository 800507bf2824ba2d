/*
 * Turns a byte stream into length-prefixed packets and sends outgoing data over a channel without
 * blocking the caller. Incoming bytes enter through bnkoo, which reads a 4-byte header, copies the
 * body into receiveBuffer and queues each complete packet's length for one thread-pool worker
 * (ProcessPackets) that hands packets to the subclass's nangm. Outgoing data goes through brphz,
 * which writes what the channel accepts at once and gives the rest to a background loop that also
 * drains later queued sends in order. receiveLock guards the receive state and sendLock guards
 * channel writes and closing; ProcessPackets takes sendLock while holding receiveLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace jalleza
{
	internal abstract class PacketSubsystem : ISubsystem
	{
		protected abstract bool nangm(SshBuffer packet);
		protected virtual void bsczx(mcoqb channel)
		{
		}

		protected virtual void kepkz()
		{
		}

		protected virtual void lqbdz(Exception error)
		{
		}

		/// <summary>
		/// receiveBufferSize caps the packet length and sets how much free space kshvt reports.
		/// </summary>
		public PacketSubsystem(string name, int receiveBufferSize)
		{
			this.name = name;
			this.bufferSize = receiveBufferSize;
			this.header = new byte[4];
			this.receiveBuffer = new SshBuffer(new byte[this.bufferSize]);
			this.receiveBuffer.dlrra = 0;
			this.receiveLock = new object();
			this.sendLock = new object();
			this.packetQueue = new Queue<int>();
			this.sendQueue = new Queue<Tuple<ArraySegment<byte>, Action<Exception>>>();
		}

		public bool fcpsw
		{
			get
			{
				return this.closed;
			}
		}

		public bool jfcun
		{
			get
			{
				return this.ready;
			}
		}

		string ISubsystem.ktuyf
		{
			get
			{
				return this.name;
			}
		}

		/// <summary>
		/// Free space left in the receive buffer, counting bytes already received but not yet
		/// compacted away.
		/// </summary>
		int ISubsystem.kshvt
		{
			get
			{
				return this.bufferSize - this.receivedLength;
			}
		}

		void ISubsystem.qnjjn(string value, int offset, int count)
		{
		}

		void ISubsystem.pyugy(mcoqb channel, string value)
		{
			this.channel = channel;
		}

		/// <summary>
		/// The bsczx hook runs before ready is set, so jfcun reads true only after the subclass has
		/// finished its setup.
		/// </summary>
		void ISubsystem.igfio()
		{
			this.bsczx(this.channel);
			this.ready = true;
		}

		/// <summary>
		/// Runs one at a time, guaranteed by the processing flag; it exits when packetQueue is
		/// empty and clears the flag under the same lock bnkoo checks, so no queued packet is left
		/// without a worker.
		/// </summary>
		private void ProcessPackets(object state)
		{
			try
			{
				while (true)
				{
					int length;
					lock (this.receiveLock)
					{
						if (this.packetQueue.Count == 0)
						{
							this.processing = false;
							break;
						}
						length = this.packetQueue.Dequeue();
					}
					// Limits the buffer view to the current packet: it starts at jrdfk and ends
					// length bytes later.
					this.receiveBuffer.dlrra = this.receiveBuffer.jrdfk + length;
					bool keepGoing = this.nangm(this.receiveBuffer);
					// The next packet starts wherever nangm left dlrra, so this relies on nangm
					// leaving it at the end of the packet.
					int position = this.receiveBuffer.dlrra;
					this.receiveBuffer.jrdfk = position;
					if (!keepGoing)
					{
						this.CloseChannel();
						break;
					}
					lock (this.receiveLock)
					{
						byte[] data = this.receiveBuffer.vdwfu();
						// Compaction is deferred while more packets wait and less than half the
						// buffer is used, which saves a copy per packet.
						if (this.packetQueue.Count > 0 && position < this.bufferSize / 2)
						{
							continue;
						}
						int remaining = this.receivedLength - position;
						if (remaining > 0)
						{
							// Moves any bytes of a partly received packet to the front; for
							// example, position 300 with receivedLength 350 moves 50 bytes and
							// leaves receivedLength at 50.
							Array.Copy(data, position, data, 0, remaining);
							this.receivedLength = remaining;
						}
						else
						{
							this.receivedLength = 0;
						}
						this.receiveBuffer.jrdfk = 0;
						this.receiveBuffer.dlrra = 0;
						lock (this.sendLock)
						{
							// Free space has just changed, so the channel is notified; sendLock
							// keeps this call from overlapping a write or a close.
							this.channel.avlou();
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.lqbdz(ex);
				lock (this.receiveLock)
				{
					// Cleared so that a later complete packet can start a new worker.
					this.processing = false;
				}
				this.CloseChannel();
			}
		}

		void ISubsystem.bnkoo(byte[] buffer, int offset, int count)
		{
			dzwip.yqzwb(buffer, offset, count);
			try
			{
				while (count > 0)
				{
					// A header has been read, so these bytes belong to the current packet body.
					if (this.packetRemaining > 0)
					{
						int length = Math.Min(this.packetRemaining, count);
						lock (this.receiveLock)
						{
							if (this.receiveBuffer.vdwfu().Length - this.receivedLength < length)
							{
								// Grows the buffer with 16384 bytes of slack when the body would
								// not fit after bytes that are not yet compacted.
								this.receiveBuffer.ivlpz(this.receivedLength + length + 16384);
							}
							Array.Copy(buffer, offset, this.receiveBuffer.vdwfu(), this.receivedLength, length);
							this.receivedLength += length;
							offset += length;
							count -= length;
							this.packetRemaining -= length;
							if (this.packetRemaining == 0)
							{
								if (this.closed)
								{
									throw new SubsystemException("Channel closed.");
								}
								this.packetQueue.Enqueue(this.packetLength);
								if (!this.processing)
								{
									this.processing = true;
									ThreadPoolRunner.lfajz(new WaitCallback(this.ProcessPackets));
								}
							}
						}
						continue;
					}
					// A header can arrive split across calls; headerLength carries the partial
					// count between calls.
					int headerBytes = Math.Min(count, 4 - this.headerLength);
					Array.Copy(buffer, offset, this.header, this.headerLength, headerBytes);
					this.headerLength += headerBytes;
					offset += headerBytes;
					count -= headerBytes;
					if (this.headerLength != 4)
					{
						continue;
					}
					if (this.header[0] != 0)
					{
						throw new SubsystemException("Invalid packet.");
					}
					// The first byte must be zero, so lengths use 24 bits in big-endian order: 00
					// 00 01 2C gives 300, and with bufferSize 32768, 00 01 00 00 (65536) is
					// rejected as oversized.
					this.packetLength = this.header[1] * 65536 + this.header[2] * 256 + this.header[3];
					this.packetRemaining = this.packetLength;
					if (this.packetLength < 1)
					{
						throw new SubsystemException("Undersized packet.");
					}
					if (this.packetLength > this.bufferSize)
					{
						throw new SubsystemException("Oversized packet.");
					}
					this.headerLength = 0;
				}
			}
			catch (Exception ex)
			{
				this.lqbdz(ex);
				this.Shutdown();
			}
		}

		/// <summary>
		/// Safe to call repeatedly; only the first call closes the channel, and failures go to
		/// lqbdz.
		/// </summary>
		private void CloseChannel()
		{
			lock (this.sendLock)
			{
				if (this.closed)
				{
					return;
				}
				this.closed = true;
				try
				{
					this.channel.kskwo(null);
				}
				catch (Exception ex)
				{
					this.lqbdz(ex);
				}
			}
		}

		private void Shutdown()
		{
			this.CloseChannel();
			this.kepkz();
		}

		void ISubsystem.zcwta()
		{
			this.Shutdown();
		}

		void ISubsystem.pnoij()
		{
			this.Shutdown();
		}

		/// <summary>
		/// Order is kept: while a background send is running, later data waits in sendQueue, and
		/// the callback runs outside the lock.
		/// </summary>
		protected void brphz(ArraySegment<byte> data, Action<Exception> callback)
		{
			byte[] buffer = data.Array;
			int offset = data.Offset;
			int count = data.Count;
			bool done = false;
			lock (this.sendLock)
			{
				if (this.closed)
				{
					return;
				}
				if (this.sending)
				{
					this.sendQueue.Enqueue(new Tuple<ArraySegment<byte>, Action<Exception>>(data, callback));
					return;
				}
				int sent = this.channel.nzwxs(buffer, offset, count);
				offset += sent;
				count -= sent;
				if (count != 0)
				{
					this.sending = true;
				}
				else
				{
					done = true;
				}
			}
			if (done)
			{
				callback(null);
				return;
			}
			// Polls every millisecond, restarting the timer whenever bytes go out; 180000 ms
			// without progress times out this send and every queued one.
			ThreadPoolRunner.lfajz(new WaitCallback(delegate(object state)
			{
				Tuple<ArraySegment<byte>, Action<Exception>> next = null;
				try
				{
					int startTime = Environment.TickCount;
					while (true)
					{
						lock (this.sendLock)
						{
							// A closed channel counts as done, so the callback still gets null.
							if (this.closed)
							{
								done = true;
							}
							else
							{
								int sent = this.channel.nzwxs(buffer, offset, count);
								offset += sent;
								count -= sent;
								if (sent > 0)
								{
									startTime = Environment.TickCount;
								}
								if (count == 0)
								{
									done = true;
									if (this.sendQueue.Count > 0)
									{
										next = this.sendQueue.Dequeue();
									}
									else
									{
										this.sending = false;
									}
								}
							}
						}
						if (done)
						{
							callback(null);
							if (next == null)
							{
								break;
							}
							done = false;
							// Takes over the next queued send in the same loop, so sending stays
							// true and new data keeps queuing behind it.
							callback = next.Item2;
							buffer = next.Item1.Array;
							offset = next.Item1.Offset;
							count = next.Item1.Count;
							next = null;
						}
						else
						{
							if (Environment.TickCount - startTime > 180000)
							{
								Exception error = new SubsystemException("Timed out while sending data.");
								this.FailQueuedSends(error);
								callback(error);
								break;
							}
							Thread.Sleep(1);
						}
					}
				}
				catch (Exception ex)
				{
					this.FailQueuedSends(ex);
					callback(ex);
				}
			}));
		}

		/// <summary>
		/// The queue is copied under the lock and callbacks run after it is released, so a callback
		/// can call brphz without deadlocking.
		/// </summary>
		private void FailQueuedSends(Exception error)
		{
			List<Tuple<ArraySegment<byte>, Action<Exception>>> pending;
			lock (this.sendLock)
			{
				this.sending = false;
				pending = new List<Tuple<ArraySegment<byte>, Action<Exception>>>(this.sendQueue);
				this.sendQueue.Clear();
			}
			foreach (Tuple<ArraySegment<byte>, Action<Exception>> item in pending)
			{
				item.Item2(error);
			}
		}

		private readonly int bufferSize;

		private readonly byte[] header;

		private int headerLength;

		private int packetLength;

		private int packetRemaining;

		private readonly SshBuffer receiveBuffer;

		private int receivedLength;

		private readonly object receiveLock;

		private readonly object sendLock;

		/// <summary>
		/// Lengths of complete packets in arrival order, waiting for ProcessPackets.
		/// </summary>
		private readonly Queue<int> packetQueue;

		private volatile bool closed;

		private volatile bool processing;

		private volatile bool ready;

		private readonly string name;

		private mcoqb channel;

		private bool sending;

		private readonly Queue<Tuple<ArraySegment<byte>, Action<Exception>>> sendQueue;
	}
}
