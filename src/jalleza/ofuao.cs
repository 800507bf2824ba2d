/*
 * Holds the single outcome of an asynchronous operation, whether a value, an exception or a
 * cancellation, and runs a registered continuation when that outcome arrives. The continuation
 * field moves from the gydql.itcld marker to a registered action and then to completedSentinel;
 * whichever of registration and completion comes second runs the action. The first completion call
 * wins and later ones return false, and flxnw resets all fields for reuse.
 */
using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
  internal class ofuao<T0> : dqtcb
  {
    private static readonly Action completedSentinel = () => { };
    private const string ResultNotAvailableMessage = "AsyncOperationResult is not available.";
    private Action continuation;
    private Exception exception;
    private bool hasResult;
    private T0 result;

    public ofuao() => this.flxnw();

    public bool dwzcq => this.continuation == ofuao<T0>.completedSentinel;

    /// <summary>
    /// Throws if no outcome has been set yet; a stored exception, including the cancellation one,
    /// is passed to pfrsd.ubmax instead of returning the value.
    /// </summary>
    public T0 iabgn()
    {
      if (!this.hasResult)
        throw new InvalidOperationException(ResultNotAvailableMessage);
      if (this.exception != null)
        pfrsd.ubmax(this.exception);
      return this.result;
    }

    public ofuao<T0> tukip() => this;

    public void aovce(Action p0) => this.RegisterContinuation(p0);

    [SecurityCritical]
    public void mvjpm(Action p0) => this.RegisterContinuation(p0);

    public bool poqcs(T0 p0)
    {
      if (this.hasResult)
        return false;
      this.result = p0;
      this.hasResult = true;
      this.SignalCompletion();
      return true;
    }

    public bool huqvh(Exception p0)
    {
      if (this.hasResult)
        return false;
      this.exception = p0;
      this.hasResult = true;
      this.SignalCompletion();
      return true;
    }

    public bool hbepz()
    {
      if (this.hasResult)
        return false;
      this.exception = new TaskCanceledException();
      this.hasResult = true;
      this.SignalCompletion();
      return true;
    }

    public void flxnw()
    {
      this.exception = null;
      this.continuation = gydql.itcld;
      this.result = default (T0);
      this.hasResult = false;
    }

    private void RegisterContinuation(Action action)
    {
      // If completion has already swapped in the sentinel, the compare-exchange returns it and the
      // action runs at once here.
      if (this.continuation == ofuao<T0>.completedSentinel || Interlocked.CompareExchange<Action>(ref this.continuation, action, gydql.itcld) == ofuao<T0>.completedSentinel)
        action();
    }

    private void SignalCompletion()
    {
      if (this.continuation == ofuao<T0>.completedSentinel)
        return;
      // Exchange claims the registered continuation so it runs once; getting the itcld marker back
      // means none was registered.
      Action previous = Interlocked.Exchange<Action>(ref this.continuation, ofuao<T0>.completedSentinel);
      if (previous != gydql.itcld)
        previous();
    }
  }
}
