namespace Rebex.Net.Servers.Internal
{
#pragma warning disable 1591, 1570
    using System;
    using System.IO;

    /// <exclude/>
    internal class TunneledStream : Stream, IShellChannel
    {
        private readonly ShellEx subsystem;
        private readonly string clientSoftwareIdentifier;

        private bool isClosed;
        private AsyncDataBuffer pendingData;

        /// <exclude/>
        public TunneledStream(ShellEx subsystem, string clientSoftwareIdentifier)
        {
            this.subsystem = subsystem;
            // A null identifier is stored as an empty string, so the property never returns null.
            this.clientSoftwareIdentifier = clientSoftwareIdentifier ?? "";

            this.pendingData = new AsyncDataBuffer();
        }

		/// <exclude/>
		int IShellChannel.WindowSize
		{
			// A window size of 0 is reported because there is no SSH flow-control window in
			// memory.
			get { return 0; }
		}

		/// <exclude/>
		bool IShellChannel.IsClosed
		{
			get	{ return this.isClosed; }
		}

		/// <exclude/>
		int IShellChannel.Send(byte[] buffer, int offset, int count)
		{
            if (this.isClosed)
                throw new InvalidOperationException("Unable to send data over a closed channel.");

            // Subsystem output is queued in pendingData and consumed by Read or BeginRead.
            return pendingData.Write(buffer, offset, count);
		}

		/// <exclude/>
		int IShellChannel.SendExtended(int type, byte[] buffer, int offset, int count)
		{
            // Only extended data of type -1 is accepted; any other type throws.
            const int ExtendedReadData = -1;

            if (type != ExtendedReadData)
                throw new InvalidOperationException("Unable to send this data type.");

            if (this.isClosed)
                throw new InvalidOperationException("Unable to send data over a closed channel.");

            return pendingData.Write(buffer, offset, count);
		}

		/// <exclude/>
		void IShellChannel.SendEof() { }

		/// <exclude/>
		void IShellChannel.Exit(int? p) { MarkClosed(); }

		/// <exclude/>
		void IShellChannel.Disconnect() { this.MarkClosed(); }

		/// <exclude/>
		public override void Close()
		{
			// Closing the stream closes the subsystem first, then marks the channel closed.
			this.subsystem.Close();
			MarkClosed();
		}

		/// <summary>
		/// Exit and Disconnect come from the subsystem side, so they mark the channel closed
		/// without closing the subsystem again.
		/// </summary>
		private void MarkClosed()
		{
			this.isClosed = true;
			base.Close();
		}

		/// <exclude/>
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			pendingData.Begin(buffer, offset, count, callback, state);
			return pendingData;
		}

		/// <exclude/>
		public override int EndRead(IAsyncResult asyncResult)
		{
			// Only the single shared pendingData result is valid, so only one read can be
			// outstanding at a time.
			if (asyncResult != pendingData)
				throw new InvalidOperationException("Invalid asynchronous request.");
			
			return pendingData.End();
		}

		/// <exclude/>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// A synchronous read is a BeginRead with no callback followed at once by a blocking
			// EndRead.
			this.BeginRead(buffer, offset, count, null, null);
			return this.EndRead(pendingData);
		}

		/// <exclude/>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// Client input goes straight to the subsystem; nothing is buffered on this side.
			this.subsystem.Write(buffer, offset, count);
		}

		string IShellChannel.ClientSoftwareIdentifier { get { return this.clientSoftwareIdentifier; } }

		/// <exclude/>
		public override bool CanRead
		{
			get { return true; }
		}

		/// <exclude/>
		public override bool CanSeek
		{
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
