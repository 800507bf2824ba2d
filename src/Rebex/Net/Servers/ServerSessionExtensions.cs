using System;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// The execution context of a session: while a handler or a file system call runs on behalf of
    /// a session, that session is the current one on the thread. A subsystem run without a
    /// session (null) enters an empty context.
    /// </summary>
    internal static class ServerSessionExtensions
    {
        [ThreadStatic]
        private static ServerSession current;

        /// <summary>
        /// Makes the session the current one on the calling thread until the returned object is
        /// disposed; the previous one is restored then.
        /// </summary>
        public static IDisposable EnterExecutionContext(this ServerSession session)
        {
            return new ExecutionScope(session);
        }

        public static IDisposable SetCallerContext(this ServerSession session)
        {
            return EnterExecutionContext(session);
        }

        public static IDisposable lkyqr(this ServerSession session)
        {
            return EnterExecutionContext(session);
        }

        private sealed class ExecutionScope : IDisposable
        {
            private readonly ServerSession previous;
            private bool disposed;

            public ExecutionScope(ServerSession session)
            {
                this.previous = current;
                current = session;
            }

            public void Dispose()
            {
                if (this.disposed)
                    return;
                this.disposed = true;
                current = this.previous;
            }
        }
    }
}
