/*
 * Relays bytes between a Socket and an SSH channel in both directions. Data from the channel
 * arrives through bnkoo and is written to the socket synchronously. Data from the socket is read
 * with BeginReceive into a single 64 KiB buffer and pushed to the channel with nzwxs. Only after
 * that does the next receive start, so at most one receive is outstanding. pyugy must run once
 * before igfio starts the receive chain, and every error or end of stream goes through jbmpm,
 * which runs its teardown only once.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Rebex;
using System.Diagnostics;

namespace jalleza
{
    internal class ForwardedSocketBridge : ISubsystem
    {
        /// <summary>
        /// When BeginReceive completes synchronously, OnReceived runs inside that BeginReceive
        /// call, so StartReceive and OnReceived recurse on one stack. After this many synchronous
        /// completions in a row, the next receive is handed off to another thread to unwind the
        /// stack.
        /// </summary>
        private const int MaxNestedReceiveCount = 100;

        private WaitCallback receiveCallback;
        private readonly string subsystemName;
        private readonly int id;
        private readonly ILogWriter log;
        private readonly object syncRoot;
        private readonly Socket socket;
        private mcoqb channel;
        private byte[] buffer;
        /// <summary>
        /// Volatile because the send and receive loops read it without the lock, so they stop as
        /// soon as jbmpm runs on another thread.
        /// </summary>
        private volatile bool closed;
        /// <summary>
        /// Changed only in OnReceived, and each receive starts after the previous callback has
        /// finished, so it is not locked.
        /// </summary>
        private int nestedReceiveCount; // number of nested receive operations
        public event EventHandler<ValueEventArgs<Exception>> pkzvj;

        public ForwardedSocketBridge(string subsystemName, Socket socket, int id, ILogWriter log)
        {
            this.subsystemName = subsystemName;
            this.id = id;
            this.syncRoot = new object();
            this.socket = socket;
            this.log = log;
            this.nestedReceiveCount = 0;
        }

        private void WriteLog(LogLevel level, string format, params object[] args)
        {
            if (log == null) return;
            // Returns before formatting when the writer's Level is above the requested level, so
            // dagav runs only for entries that will be written.
            if (log.Level > level) return;
            this.log.Write(level, typeof(Rebex.Net.Servers.Core.TunnelingModule), this.id, "Tunnel", apdrl.dagav(format, args));
        }

        int ISubsystem.kshvt
        {
            get { return 65536; }
        }

        string ISubsystem.ktuyf
        {
            get { return this.subsystemName; }
        }

        void ISubsystem.zcwta()
        {
            // the other side closed one side,
            // we are waiting for close from this side
            try
            {
                // Only the send direction is shut. The local peer reads end of stream, while data
                // it still sends can be received and forwarded.
                this.socket.Shutdown(SocketShutdown.Send);
                this.WriteLog(LogLevel.Debug, "Tunnel closed by the other side.");
            }
            catch (Exception ex)
            {
                this.jbmpm(ex);
            }
        }

        void ISubsystem.pyugy(mcoqb channel, string name)
        {
            if (this.channel != null)
                throw new InvalidOperationException("Already initialized.");

            this.channel = channel;
            this.buffer = new byte[65536];

            this.WriteLog(LogLevel.Debug, "Tunnel initialized.");
        }

        void ISubsystem.bnkoo(byte[] data, int offset, int count)
        {
            if (this.closed) return;

            // A disconnected socket closes the bridge with a null error instead of attempting a
            // Send.
            if (!this.socket.Connected)
            {
                this.jbmpm(null);
                return;
            }

            if (count > 0)
                this.WriteLog(LogLevel.Debug, "Passing {0} bytes of data received via SSH channel to a socket.", count);
            try
            {
                // Send may accept fewer bytes than asked, so the loop advances. For example, count
                // 1000 and a first Send of 600 leaves offset+600 and count 400 for the next pass,
                // and closed is rechecked each pass.
                while (count > 0)
                {
                    if (this.closed) return;
                    var sent = this.socket.Send(data, offset, count, SocketFlags.None);
                    offset += sent;
                    count -= sent;
                    this.WriteLog(LogLevel.Verbose, "Passed {0} bytes of data received via SSH channel to a socket.", sent);
                }
            }
            catch (Exception ex)
            {
                this.jbmpm(ex);
            }
        }

        void ISubsystem.qnjjn(string name, int value1, int value2)
        {
            // not supported
        }

        void ISubsystem.pnoij()
        {
            this.jbmpm(null);
        }

        public void jbmpm(Exception error)
        {
            lock (this.syncRoot)
            {
                // The test and set happen together under the lock, so when two threads fail at
                // once only the first one closes and raises the event. The rest of the method runs
                // outside the lock.
                if (this.closed) return;
                this.closed = true;
            }

            try
            {
                this.socket.Close();
            }
            catch
            {
                // doesn't matter
            }

            try
            {
                this.channel.kskwo(null);
            }
            catch (Exception ex)
            {
                this.WriteLog(LogLevel.Error, "Error when closing channel: {0}", ex);
            }


            // Operations on a socket that is already closed, for example by this method while a
            // receive is pending, throw ObjectDisposedException. That case is therefore reported
            // as a normal close with a null error.
            if (error is ObjectDisposedException)
                error = null;

            var handler = this.pkzvj;
            if (handler != null)
                handler(this, new ValueEventArgs<Exception>(error));

            this.WriteLog(LogLevel.Debug, "Shutting down tunnel.");
        }

        void ISubsystem.igfio() // start
        {
            if (this.channel == null)
                throw new InvalidOperationException("Not initialized.");

            this.WriteLog(LogLevel.Debug, "Starting tunnel.");
            this.StartReceive();
        }

        private void StartReceive()
        {
            if (this.closed) return;

            if (!this.socket.Connected)
            {
                this.jbmpm(null);
                return;
            }

            try
            {
                this.socket.BeginReceive(this.buffer, 0, this.buffer.Length, SocketFlags.None, this.OnReceived, null);
            }
            catch (Exception ex)
            {
                this.jbmpm(ex);
            }
        }

        private void OnReceived(IAsyncResult result)
        {
            int n;
            try
            {
                // Synchronous completions deepen the stack and are counted. An asynchronous
                // completion starts on a fresh stack, so the count resets.
                if (result.CompletedSynchronously)
                    this.nestedReceiveCount++;
                else
                    this.nestedReceiveCount = 0;

                n = this.socket.EndReceive(result);
            }
            catch (Exception ex)
            {
                this.jbmpm(ex);
                return;
            }

            // Zero bytes means the peer closed its side, which ends the bridge with no error.
            if (n == 0)
            {
                this.jbmpm(null);
                return;
            }

            this.WriteLog(LogLevel.Debug, "Passing {0} bytes of data received via socket to an SSH channel.", n);
            try
            {
                var warned = false;
                var warned2 = 0;
                var pos = 0;
                while (n > 0)
                {
                    if (this.closed) return;
                    var sent = this.channel.nzwxs(this.buffer, pos, n);
                    pos += sent;
                    n -= sent;
                    // A zero return counts as no progress: the first one stamps TickCount, and the
                    // loop sleeps 1 ms between tries instead of spinning. warned is never cleared,
                    // so the 180000 ms limit runs from the first zero in this read. A zero at T
                    // and another at T+200000 throws even if bytes moved in between, and the throw
                    // is caught below and closes the bridge.
                    if (sent == 0)
                    {
                        if (warned)
                        {
                            if (Environment.TickCount - warned2 > 180000) // 3 minutes
                                throw new SubsystemException("Timed out while sending data.");
                        }
                        else
                        {
                            warned2 = Environment.TickCount;
                            warned = true;
                        }

                        Thread.Sleep(1);
                    }
                    else
                    {
                        this.WriteLog(LogLevel.Verbose, "Passed {0} bytes of data received via socket to an SSH channel.", sent);
                    }
                }
            }
            catch (Exception ex)
            {
                this.jbmpm(ex);
                return;
            }

            if (this.nestedReceiveCount < MaxNestedReceiveCount)
            {
                this.StartReceive();
            }
            else
            {
                this.WriteLog(LogLevel.Debug, "Max limit of nested receive operations has been reached. The next receive operation will be posted to the ThreadPool.");
                // The count restarts because the receive issued from ReceiveOnThreadPool begins on
                // a new stack.
                this.nestedReceiveCount = 0;
                this.receiveCallback = this.receiveCallback ?? new WaitCallback(this.ReceiveOnThreadPool);
                ThreadPoolRunner.lfajz(this.receiveCallback);
            }
        }

        private void ReceiveOnThreadPool(object state)
        {
            this.StartReceive();
        }
    }
}
