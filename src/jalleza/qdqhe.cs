/*
 * Wraps a stream for a virtual file system node, passing reads, seeks and length queries straight
 * through and recording whether any write or length change happened. When sgzgz runs, a modified
 * stream is rewound and its content handed to the node through hwydb, then the inner stream is
 * disposed only when the content's tpynp flag is set. A lock-protected pair of flags lets that
 * release run once; repeated or overlapping calls return early.
 */
using System;
using System.IO;
using System.Threading;
using Rebex.IO.FileSystem;

namespace jalleza
{
    internal class qdqhe : hdurl
    {
        /// <summary>
        /// Guards only the isDisposing and isDisposed flags; the write-back itself runs outside the
        /// lock.
        /// </summary>
        private readonly object syncRoot;
        private readonly NodeContent nodeContent;
        private readonly shntl vfsNode;
        private readonly Stream innerStream;
        private bool isDisposing;
        private bool isDisposed;
        /// <summary>
        /// Set by Write, WriteByte, BeginWrite and SetLength, never by reads; cleared only after
        /// hwydb returns.
        /// </summary>
        private bool isModified;

        public qdqhe(Stream originalStream, NodeContent content, shntl node)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            if (originalStream == null)
                throw new ArgumentNullException(nameof(originalStream));
            innerStream = originalStream;
            nodeContent = content;
            vfsNode = node;
            isDisposed = false;
            isModified = false;
            isDisposing = false;
            syncRoot = new object();
        }

        /// <summary>
        /// The content is created read-only over the same stream being wrapped.
        /// </summary>
        public qdqhe(Stream originalStream, shntl node)
            : this(originalStream, NodeContent.CreateReadOnlyContent(originalStream), node)
        {
        }

        public override bool CanRead
        {
            get
            {
                return innerStream.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return innerStream.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return innerStream.CanWrite;
            }
        }

        public override long Length
        {
            get
            {
                return innerStream.Length;
            }
        }

        public override long Position
        {
            get
            {
                return innerStream.Position;
            }
            set
            {
                innerStream.Position = value;
            }
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return innerStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            // The flag is set before the call, so a failed SetLength still counts as a change.
            MarkModified();
            innerStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return innerStream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            MarkModified();
            innerStream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            MarkModified();
            // Routed through the base implementation; setting the flag here counts the byte as a
            // change however the base forwards it.
            base.WriteByte(value);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            MarkModified();
            return base.BeginWrite(buffer, offset, count, callback, state);
        }

        protected override void sgzgz()
        {
            object lockObject = syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                // A second call, or one overlapping a release in progress, returns without doing
                // anything.
                if (isDisposed || isDisposing)
                    return;
                isDisposing = true;
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
            try
            {
                if (isModified)
                {
                    // Rewinds the wrapped stream before the node takes the content, since with the
                    // two-argument constructor the content is built over this same stream.
                    Position = 0L;
                    vfsNode.hwydb(nodeContent);
                    // If hwydb throws, this line is skipped, but the finally block still marks the
                    // stream disposed, so the write-back is not attempted again.
                    isModified = false;
                }
                // Ownership of the inner stream depends on the content: without tpynp it is left
                // open for its owner.
                if (nodeContent.tpynp)
                    innerStream.Dispose();
                base.sgzgz();
            }
            finally
            {
                // Runs even when the write-back or dispose throws, so later calls see the stream
                // as disposed.
                lockObject = syncRoot;
                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                    isDisposed = true;
                    isDisposing = false;
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        private void MarkModified()
        {
            isModified = true;
        }
    }
}
