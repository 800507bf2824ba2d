/*
 * Defines the handshake state with id wjcds, adding nothing to the inherited ksfhz behaviour.
 */
namespace jalleza
{
    internal class jezkg : ksfhz
    {
        public jezkg(hppih handshakeConnectionStateFactory, ksfhz previousState, tzkix handshakeSerializer) : base(handshakeConnectionStateFactory, handshakeSerializer, previousState, xhpwh.wjcds)
        {
        }
    }
}
