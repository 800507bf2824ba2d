/*
 * Counter contract with start, stop and reset, a TryAcquire whose bool can refuse an amount, and a
 * Changed event.
 */
namespace scuxq
{
    internal interface ICounter
    {
        int Count { get; }

        bool IsEnabled { get; }

        void Start();

        bool TryAcquire(int amount);

        void Stop();

        void Reset();

        event System.EventHandler Changed;
    }
}
