using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
    /// <summary>
    /// Base for packets that have a fixed type set at construction and write their own content.
    /// </summary>
    internal abstract class utydw
    {
        /// <summary>
        /// Writes packet content'.
        /// </summary>
        /// <param name="writer">Writer.</param>
        public abstract void ofrex(SshBuffer writer);

        /// <summary>
        /// Readonly, so the type cannot change after construction.
        /// </summary>
        private readonly fpsfw packetType;

        /// <summary>
        /// Gets packet type.
        /// </summary>
        public fpsfw lpawa { get { return this.packetType; } }



        public utydw ( fpsfw packetType )
        {
            this.packetType = packetType;
        }

    }
}
