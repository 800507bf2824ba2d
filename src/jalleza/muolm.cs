/*
 * Handles an ieowg message by passing it through the inherited xxarm and then asking the factory
 * idbww for the next state with id ppnel. The current id defaults to pqhzk, but subclasses such as
 * ctdoq pass their own.
 */
namespace jalleza
{
    using System.Runtime.CompilerServices;

    internal class muolm : ksfhz
    {
        public muolm(hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer, xhpwh currentStateId = xhpwh.pqhzk) : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, currentStateId)
        {
        }

        protected override skwur<vzbal> wjhuw(ieowg message)
        {
            return rgntq.tvmil<smfbf<scqns, eikrv>, vzbal>(
                rgntq.tvmil<scqns, smfbf<scqns, eikrv>>(this.xxarm(message), new nuenz<scqns, smfbf<scqns, eikrv>>(this.CreateTransition)),
                item => new vzbal(item.jfovp));
        }

        private smfbf<scqns, eikrv> CreateTransition(scqns state)
        {
            return new smfbf<scqns, eikrv>(state, this.idbww.vbcng(this, xhpwh.ppnel, this.shbqa));
        }
    }
}
