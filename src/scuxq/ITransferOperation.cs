/*
 * Asynchronous transfer contract. It carries a buffer, a position, and requested versus
 * transferred byte counts, plus a completion task, cancellation token, timeout and collected
 * errors, with members to complete, fail, cancel, advance and reset.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace scuxq
{
    internal interface ITransferOperation
    {
        Task<int> Completion { get; }

        xxntc<byte> Buffer { get; }

        long Position { get; }

        CancellationToken CancellationToken { get; }

        bool IsCompleted { get; }

        int BytesTransferred { get; }

        int BytesRequested { get; }

        pvxku Owner { get; }

        TimeSpan Timeout { get; }

        IEnumerable<Exception> Errors { get; }

        mzahw<Exception> LastError { get; }

        /// <summary>
        /// Installs a handler that maps an exception to an int.
        /// </summary>
        void SetErrorHandler(uoonh<Exception, int> handler);

        void Fail(Exception error);

        void Complete(int result);

        void Cancel();

        void AddError(Exception error);

        bool TryComplete();

        int Advance(int count);

        int GetRemaining();

        void Reset();
    }
}
