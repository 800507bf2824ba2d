/*
 * Abstract base whose subclasses supply a string property and channel information, plus handlers
 * for a session, a typed packet with its length, and a parameterless step.
 */
namespace jalleza
{
    internal abstract class SshSessionService
    {
        protected SshSessionService()
        {
        }
        public abstract string yzpsi
        {
            get;
        }
        public abstract IChannelInformation[] ozyrm();
        protected internal abstract void lyzln(SshSession session);
        protected internal abstract void fivnu(fpsfw packetType, SshBuffer packet, int packetLength);
        protected internal abstract void ywrnu();
    }
}
