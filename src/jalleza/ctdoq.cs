/*
 * Handles a wucnn message in the state with id beuqe. It runs jbuwx.zajbq and then jbuwx.ibgdx on
 * the message, passes the message through the inherited xxarm, asks the factory idbww for the
 * state with id pqhzk, and returns a vzbal built from the combined result.
 */
namespace jalleza
{
    using System.Runtime.CompilerServices;

    internal class ctdoq : muolm
    {
        public ctdoq(hppih handshakeConnectionStateFactory, tzkix handshakeSerializer, ksfhz previousState) : base(handshakeConnectionStateFactory, previousState, handshakeSerializer, xhpwh.beuqe)
        {
        }

        protected override skwur<vzbal> xbjkq(wucnn message)
        {
            // The lambda ignores the zajbq value; nijzc chains on it only so that ibgdx runs after
            // zajbq, and both values are kept together as a pair.
            skwur<shpdu<vzkem, vzkem>> verified = rgntq.nijzc<vzkem, vzkem, shpdu<vzkem, vzkem>>(
                jbuwx.zajbq(message),
                first => jbuwx.ibgdx(message),
                (first, second) => new shpdu<vzkem, vzkem>(first, second));
            skwur<kildg<shpdu<vzkem, vzkem>, scqns>> withState = rgntq.nijzc<shpdu<vzkem, vzkem>, scqns, kildg<shpdu<vzkem, vzkem>, scqns>>(
                verified,
                pair => this.xxarm(message),
                (pair, state) => new kildg<shpdu<vzkem, vzkem>, scqns>(pair, state));
            skwur<unafs<kildg<shpdu<vzkem, vzkem>, scqns>, eikrv>> withNextState = rgntq.tvmil<kildg<shpdu<vzkem, vzkem>, scqns>, unafs<kildg<shpdu<vzkem, vzkem>, scqns>, eikrv>>(
                withState,
                item => new unafs<kildg<shpdu<vzkem, vzkem>, scqns>, eikrv>(item, this.idbww.vbcng(this, xhpwh.pqhzk, this.shbqa)));
            return rgntq.tvmil<unafs<kildg<shpdu<vzkem, vzkem>, scqns>, eikrv>, vzbal>(
                withNextState,
                item => new vzbal(item.evkkb));
        }
    }
}
