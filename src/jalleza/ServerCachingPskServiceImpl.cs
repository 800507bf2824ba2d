using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
    /// <summary>
    /// Wrapper of <see cref="IServerPskService"/> which keeps newly created tickets in a queue and,
    /// once the configured maximum number of tickets (plus tolerance) is exceeded,
    /// cleans up the cached tickets at a background thread.
    /// </summary>
    internal class ServerCachingPskServiceImpl : ServerPskServiceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServerCachingPskServiceImpl"/> class. 
        /// </summary>
        /// <param name="serverPskServiceImpl">The underlying <see cref="IServerPskService"/> implementation capable of creating and verifying 1.3 PSK session tickets.</param>
        /// <param name="maxItems">Maximum items in memory cache before clear/cleanup is performed.</param>
        /// <param name="maxItemsTolerance">Maximum item tolerance when storing cached session tickets in memory.</param>
        /// <exception cref="ArgumentNullException">If underlying <see cref="IServerPskService"/> is not provided. </exception>
        public ServerCachingPskServiceImpl(IServerPskService serverPskServiceImpl, int maxItems, int maxItemsTolerance)
            : base(serverPskServiceImpl)
        {
            // Zero is rejected because the cleanup loop trims the queue down to this count, and a
            // zero limit would empty the cache on every cleanup.
            if (maxItems <= 0)
                throw new ArgumentOutOfRangeException("maxItems");

            // Zero tolerance is allowed; cleanup then starts as soon as the queue holds one more
            // ticket than maxItems.
            if (maxItemsTolerance < 0)
                throw new ArgumentOutOfRangeException("maxItemsTolerance");

            m_maxItemsInMemory = maxItems;
            m_maxToleranceItemsInMemory = maxItemsTolerance;
            // The threshold is maxItems plus tolerance. With 100 and 20, cleanup starts at the
            // 121st queued ticket and trims back to 100, so cleanup does not run on every ticket
            // once the limit is reached.
            m_maxToleranceAddedToMaxItemsToDecideWhetherMemoryCleanupShouldBePerformed = m_maxItemsInMemory + m_maxToleranceItemsInMemory;
            m_aMemorySessionTickets = new EnumerableConcurrentQueue<PskSessionTicket>();
            // Starting with a completed task lets Dispose wait on it even if cleanup never ran.
            m_memoryCleanupTask = TaskHelpers.CompletedTask;
            // This lock lets only one background cleanup run at a time; the cleanup task releases
            // it in its finally block.
            m_lock = new PrioritylessLock();
            m_cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Gets the queue of session tickets created and kept in memory.
        /// </summary>
        public EnumerableConcurrentQueue<PskSessionTicket> MemorySessionTickets
        {
            get
            {
                return m_aMemorySessionTickets;
            }
        }

        /// <inheritdoc cref="ServerPskServiceBase.CreatePskTicketDataOrNull(TlsOriginalSessionData, KeySchedule)"/>
        public override PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule)
        {
            return CreatePskTicketDataOrNull(tlsOriginalSessionData, keySchedule, OuterServiceRequest.Default);
        }

        /// <inheritdoc cref="ServerPskServiceBase.CreatePskTicketDataOrNull(TlsOriginalSessionData, KeySchedule, OuterServiceRequest)" />
        public override PskSessionTicket CreatePskTicketDataOrNull(TlsOriginalSessionData tlsOriginalSessionData, KeySchedule keySchedule, OuterServiceRequest outerServiceRequest)
        {
            // The base call may return null (hence "OrNull"). Enqueuing happens only when caching
            // is requested, so a null is queued only in that case.
            var returnValue = base.CreatePskTicketDataOrNull(tlsOriginalSessionData, keySchedule, outerServiceRequest);

            // The same flag decides whether the inner service puts the ticket in its dictionary,
            // so the queue and the dictionary track the same tickets.
            if (outerServiceRequest.IsMemoryCacheRequested())
                m_aMemorySessionTickets.Enqueue(returnValue);

            // The count is checked after every creation, including uncached ones, so a creation
            // without caching can still start a cleanup.
            if (m_aMemorySessionTickets.Count > m_maxToleranceAddedToMaxItemsToDecideWhetherMemoryCleanupShouldBePerformed)
            {
                // perform memory cleanup here
                PerformMemoryCacheCleanup();
            }

            return returnValue;
        }

        /// <inheritdoc cref="ServerPskServiceBase.TryTakePskSessionTicket(ImmutableArray{byte})"/>
        public override IrreversibleModificationResult<PskSessionTicket> TryTakePskSessionTicket(ImmutableArray<byte> ticket)
        {
            // The ticket is removed from the dictionary first and from the queue only if it was
            // found, so queue entries for unknown ticket bytes are left alone.
            var returnValue = base.TryTakePskSessionTicket(ticket);
            if (returnValue.HasValue)
                m_aMemorySessionTickets.Remove(returnValue.GetItem());

            return returnValue;
        }

        /// <inheritdoc cref="ServerPskServiceBase.Dispose(bool)"/>
        protected override void Dispose(bool v)
        {
            base.Dispose(v);

            // Cancelling before waiting makes a running cleanup stop at its next token check, so
            // the wait below does not take a full pass over the cache.
            m_cts.Cancel(); // first cancel then wait.

            // wait for cleanup task to finish.
            ThreadHelpers.RunSync(GetMemoryCleanupTask).Wait();

            // The queue is cleared only after the cleanup task has finished, so the background
            // task cannot dequeue from it at the same time.
            m_aMemorySessionTickets.Clear();
        }

        #region Memory Cleanup
        private void PerformMemoryCacheCleanup()
        {
            // If a cleanup is already running, this call returns at once; the tickets it would
            // have trimmed are handled by the running pass or by a later one.
            if (m_lock.TryLock() == false)
                return;

            // The static delegate and the state argument avoid creating a closure on each cleanup.
            m_memoryCleanupTask = TaskHelpers.
                Run(s_cleanupMemoryCacheFunc, this);
        }

        private static AwaitableValue CleanupMemoryCache(object state)
        {
            var service = (ServerCachingPskServiceImpl)state;
            try
            {
                var memorySessionTickets = service.m_aMemorySessionTickets;
                var memoryCacheOfCreatedTickets = service.ServerSessionTicketsInMemoryCache;

                var ct = service.m_cts.Token;
                // This exits early if Dispose has already cancelled; the
                // OperationCanceledException is caught below and the lock is still released.
                ct.ThrowIfCancellationRequested();

                // do a single iteration - remove expired or consumed tickets, keep relevant.
                foreach (var serverSessionTicketEntry in memoryCacheOfCreatedTickets.Values)
                {
                    // Only tickets that are expired or already consumed are dropped in this pass;
                    // live tickets stay in place.
                    if (serverSessionTicketEntry.IsNotValid == false && serverSessionTicketEntry.IsDestroyed == false)
                        continue;

                    // not valid anymore
                    PskSessionTicket psk;
                    // The dictionary key is rebuilt from the 16-byte ticket identifier, the same
                    // bytes the ticket was created from.
                    memoryCacheOfCreatedTickets.TryRemove(new Guid(serverSessionTicketEntry.Ticket.Ticket.RawBytes), out psk);
                    memorySessionTickets.Remove(serverSessionTicketEntry);
                }

                // remove the oldest tickets until the maximum number of items in memory is reached.
                while (memorySessionTickets.Count > service.m_maxItemsInMemory)
                {
                    ct.ThrowIfCancellationRequested();
                    // The Count check just above keeps the queue non-empty here unless another
                    // thread takes items at the same time.
                    var ticket = memorySessionTickets.TryTake().GetItem();

                    PskSessionTicket removed;
                    memoryCacheOfCreatedTickets.TryRemove(new Guid(ticket.Ticket.Ticket.RawBytes), out removed);
                }
            }
            catch (OperationCanceledException)
            {
                // OK, we are called from Dispose and background task should be finished.
            }
            catch (Exception)
            {
                // no need to do anything, the next cleanup removes the remaining tickets.
            }
            finally
            {
                // Releasing in finally keeps a failed or cancelled pass from blocking every later
                // cleanup.
                service.m_lock.Release();
            }

            return AwaitableValue.CompletedValue;
        }

        private static readonly Func<object, AwaitableValue> s_cleanupMemoryCacheFunc = CleanupMemoryCache;
        #endregion

        private readonly int m_maxItemsInMemory;
        private readonly int m_maxToleranceItemsInMemory;
        private readonly EnumerableConcurrentQueue<PskSessionTicket> m_aMemorySessionTickets;
        private Task m_memoryCleanupTask;
        private readonly PrioritylessLock m_lock;
        private readonly CancellationTokenSource m_cts;
        private readonly int m_maxToleranceAddedToMaxItemsToDecideWhetherMemoryCleanupShouldBePerformed;

        private Task GetMemoryCleanupTask()
        {
            return m_memoryCleanupTask;
        }
    }
}
