/*
 * Declares a ksfhz state that adds no behavior and only passes xhpwh.wjcds to its base.
 */
using Rebex.Net.Tls13.States;

namespace jalleza
{
    class pjybi : ksfhz
    {
        public pjybi(hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer)
            : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.wjcds)
        {
        }
    }
}
