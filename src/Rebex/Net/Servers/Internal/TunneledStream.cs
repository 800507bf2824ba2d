/*
 * Adapts a subsystem to a Stream. Bytes the caller writes go straight to the subsystem. Data the
 * subsystem sends back through the mcoqb members goes to one ReceiveAsyncResult, which serves the
 * stream's reads. Extended data of type -1 reaches readers just like normal data. Closing the
 * stream calls pnoij on the subsystem and then marks the stream closed. Closes that come from the
 * subsystem side only mark the stream closed, and any later sends from the subsystem throw.
 */
namespace Rebex.Net.Servers.Internal
{
#pragma warning disable 1591, 1570
    using System;
    using System.IO;
    using jalleza;
    using ServerInternals;

    /// <exclude/>
    internal class TunneledStream : Stream, mcoqb
    {
        private readonly ISubsystem subsystem;
        private readonly string clientSoftwareIdentifier;

        private bool isClosed;
        /// <summary>
        /// This one object is returned by every BeginRead, which is why EndRead accepts only this
        /// instance.
        /// </summary>
        private ReceiveAsyncResult pendingData;

        /// <exclude/>
        public TunneledStream(ISubsystem subsystem, string clientSoftwareIdentifier)
        {
            this.subsystem = subsystem;
            // A null identifier becomes an empty string, so ywyqo never returns null.
            this.clientSoftwareIdentifier = clientSoftwareIdentifier ?? "";

            this.pendingData = new ReceiveAsyncResult();
        }

		/// <exclude/>
		int mcoqb.xhbsf
		{
			get { return 0; }
		}

		/// <exclude/>
		bool mcoqb.qyxzm
		{
			get	{ return this.isClosed; }
		}

		/// <exclude/>
		int mcoqb.nzwxs(byte[] buffer, int offset, int count)
		{
            // Once the stream is closed, data from the subsystem is refused with
            // InvalidOperationException instead of being delivered.
            if (this.isClosed)
                throw new InvalidOperationException("Unable to send data over a closed channel.");

            return pendingData.Deliver(buffer, offset, count);
		}

		/// <exclude/>
		int mcoqb.pwatz(int type, byte[] buffer, int offset, int count)
		{
            // Only type -1 is accepted. It is delivered like ordinary data, so readers cannot tell
            // the two apart.
            const int ExtendedReadData = -1;

            if (type != ExtendedReadData)
                throw new InvalidOperationException("Unable to send this data type.");

            if (this.isClosed)
                throw new InvalidOperationException("Unable to send data over a closed channel.");

            return pendingData.Deliver(buffer, offset, count);
		}

		/// <exclude/>
		void mcoqb.avlou() { }

		/// <exclude/>
		void mcoqb.kskwo(int? p) { MarkClosed(); }

		/// <exclude/>
		void mcoqb.rzalc() { this.MarkClosed(); }

		/// <exclude/>
		public override void Close()
		{
			// Only this path notifies the subsystem; kskwo and rzalc call MarkClosed alone, so a
			// close started by the subsystem does not call back into it.
			this.subsystem.pnoij();
			MarkClosed();
		}

		private void MarkClosed()
		{
			this.isClosed = true;
			base.Close();
		}

		/// <exclude/>
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			pendingData.BeginReceive(buffer, offset, count, callback, state);
			return pendingData;
		}

		/// <exclude/>
		public override int EndRead(IAsyncResult asyncResult)
		{
			if (asyncResult != pendingData)
				throw new InvalidOperationException("Invalid asynchronous request.");
			
			return pendingData.EndReceive();
		}

		/// <exclude/>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// A synchronous read is BeginRead with no callback, followed by EndRead on the shared
			// result.
			this.BeginRead(buffer, offset, count, null, null);
			return this.EndRead(pendingData);
		}

		/// <exclude/>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Writes go straight to the subsystem and nothing is buffered here, so Flush has
			// nothing to do.
			this.subsystem.bnkoo(buffer, offset, count);
		}

		string mcoqb.ywyqo { get { return this.clientSoftwareIdentifier; } }

		/// <exclude/>
		public override bool CanRead
		{
			get { return true; }
		}

		/// <exclude/>
		public override bool CanSeek
		{
			// The stream cannot seek: Length, Position, Seek and SetLength all throw
			// NotSupportedException.
			get { return false; }
		}

		/// <exclude/>
		public override bool CanWrite
		{
			get { return true; }
		}

		/// <exclude/>
		public override void Flush() { }

		/// <exclude/>
		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		/// <exclude/>
		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		/// <exclude/>
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		/// <exclude/>
		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
#pragma warning restore 1591, 1570
}
