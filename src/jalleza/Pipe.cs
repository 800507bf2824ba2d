using System;
using System.IO;
using System.Threading;

namespace jalleza
{
	/// <summary>
	/// In-memory pipe of a fixed capacity: what is written to <see cref="Writer"/> is read from
	/// <see cref="Reader"/> in the same order. A write waits while the pipe is full and a read
	/// waits while it is empty; once the writer is closed, reads return what is left and then 0.
	/// </summary>
	internal class Pipe
	{
		private readonly object syncRoot = new object();
		private readonly byte[] buffer;
		private readonly Stream reader;
		private readonly Stream writer;
		private int start;
		private int count;
		private bool writerClosed;

		/// <summary>
		/// Raised after each read that took data out of the pipe.
		/// </summary>
		public event EventHandler DataRead;

		public Pipe(int capacity)
		{
			this.buffer = new byte[capacity];
			this.reader = new PipeStream(this, false);
			this.writer = new PipeStream(this, true);
		}

		public Stream Reader
		{
			get { return this.reader; }
		}

		public Stream Writer
		{
			get { return this.writer; }
		}

		/// <summary>
		/// Gets the free space in bytes, which can be written without waiting.
		/// </summary>
		public int Id
		{
			get
			{
				lock (this.syncRoot)
				{
					return this.buffer.Length - this.count;
				}
			}
		}

		/// <summary>
		/// Closes both ends and drops the data not read yet: waiting reads return 0 and waiting
		/// writes throw <see cref="ObjectDisposedException"/>.
		/// </summary>
		public void Close()
		{
			lock (this.syncRoot)
			{
				this.writerClosed = true;
				this.count = 0;
				Monitor.PulseAll(this.syncRoot);
			}
		}

		private void CloseWriter()
		{
			lock (this.syncRoot)
			{
				this.writerClosed = true;
				Monitor.PulseAll(this.syncRoot);
			}
		}

		private int Read(byte[] data, int offset, int length)
		{
			int n;
			lock (this.syncRoot)
			{
				while (this.count == 0)
				{
					if (this.writerClosed || length == 0)
						return 0;
					Monitor.Wait(this.syncRoot);
				}

				n = Math.Min(length, Math.Min(this.count, this.buffer.Length - this.start));
				Buffer.BlockCopy(this.buffer, this.start, data, offset, n);
				this.start = (this.start + n) % this.buffer.Length;
				this.count -= n;
				Monitor.PulseAll(this.syncRoot);
			}

			EventHandler handler = this.DataRead;
			if (handler != null)
				handler(this, EventArgs.Empty);

			return n;
		}

		private void Write(byte[] data, int offset, int length)
		{
			lock (this.syncRoot)
			{
				while (length > 0)
				{
					if (this.writerClosed)
						throw new ObjectDisposedException("Pipe");

					if (this.count == this.buffer.Length)
					{
						Monitor.Wait(this.syncRoot);
						continue;
					}

					int end = (this.start + this.count) % this.buffer.Length;
					int n = Math.Min(length, Math.Min(this.buffer.Length - this.count, this.buffer.Length - end));
					Buffer.BlockCopy(data, offset, this.buffer, end, n);
					this.count += n;
					offset += n;
					length -= n;
					Monitor.PulseAll(this.syncRoot);
				}
			}
		}

		/// <summary>
		/// One end of the pipe: the reading end or the writing end.
		/// </summary>
		private class PipeStream : Stream
		{
			private readonly Pipe pipe;
			private readonly bool writing;

			public PipeStream(Pipe pipe, bool writing)
			{
				this.pipe = pipe;
				this.writing = writing;
			}

			public override bool CanRead
			{
				get { return !this.writing; }
			}

			public override bool CanSeek
			{
				get { return false; }
			}

			public override bool CanWrite
			{
				get { return this.writing; }
			}

			public override long Length
			{
				get { throw new NotSupportedException(); }
			}

			public override long Position
			{
				get { throw new NotSupportedException(); }
				set { throw new NotSupportedException(); }
			}

			public override void Flush()
			{
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				if (this.writing)
					throw new NotSupportedException();
				return this.pipe.Read(buffer, offset, count);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				if (!this.writing)
					throw new NotSupportedException();
				this.pipe.Write(buffer, offset, count);
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Closing the writing end ends the data; closing the reading end closes the pipe.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (this.writing)
					this.pipe.CloseWriter();
				else
					this.pipe.Close();
				base.Dispose(disposing);
			}
		}
	}
}
