namespace jalleza
{
    /// <summary>
    /// Base for a session service with a name, handlers for starting, for incoming packets with
    /// their length, and for ending.
    /// </summary>
    internal abstract class bhwyw
    {
        protected bhwyw()
        {
        }
        public abstract string yzpsi
        {
            get;
        }
        public abstract viplz[] ozyrm();
        protected internal abstract void lyzln(aibqy session);
        protected internal abstract void fivnu(fpsfw packetType, fqejj packet, int packetLength);
        protected internal abstract void ywrnu();
    }
}
