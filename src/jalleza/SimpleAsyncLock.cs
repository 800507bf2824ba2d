/*
 * Implements a non-blocking flag lock whose state moves between 0 and 1 only through atomic
 * compare-and-swap. Callers learn from the return value whether they succeeded, and nothing ever
 * waits.
 */
using System.Threading;

namespace jalleza
{
    internal sealed class SimpleAsyncLock
    {
        #region Constants

        private const int c_locked = 1;
        private const int c_unlocked = 0;

        private const int c_unusable_value = -1;

        #endregion

        #region Fields

        private int m_state;

        #endregion

        #region Constructor

        public SimpleAsyncLock()
        {
            this.m_state = SimpleAsyncLock.c_unlocked;
        }

        #endregion

        #region Properties

        public bool IsLocked
        {
            get
            {
                // Comparing and exchanging -1 with -1 never writes, because the state only holds 0
                // or 1, so this is an atomic read.
                return Interlocked.CompareExchange(ref this.m_state, c_unusable_value, c_unusable_value) == SimpleAsyncLock.c_locked;
            }
        }

        public bool IsUnlocked
        {
            get { return !this.IsLocked; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true only for the caller that moved the state from 0 to 1. If the lock is
        /// already held, it returns false at once.
        /// </summary>
        public bool LockAsync()
        {
            return Interlocked.CompareExchange(ref this.m_state, SimpleAsyncLock.c_locked, SimpleAsyncLock.c_unlocked) == SimpleAsyncLock.c_unlocked;
        }

        /// <summary>
        /// Returns false when the state was already 0, so a second unlock changes nothing.
        /// </summary>
        public bool TryUnlock()
        {
            return Interlocked.CompareExchange(ref this.m_state, SimpleAsyncLock.c_unlocked, SimpleAsyncLock.c_locked) == SimpleAsyncLock.c_locked;
        }

        #endregion
    }
}
