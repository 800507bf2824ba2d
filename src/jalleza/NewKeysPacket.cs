using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
    /// <summary>
    /// Represents the SSH_MSG_NEWKEYS packet.
    /// </summary>
    /// <remarks><note type="implementnotes">Implements <see href="https://tools.ietf.org/html/rfc4253#section-7.3">RFC 4253 SSH Transport Layer Protocol, Key Exchange Initiation</see>.</note></remarks>
    internal class NewKeysPacket : SshPacket
    {
        /// <summary>
        /// Serializes the packet.
        /// </summary>
        protected override void rjvay(SshBuffer writer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NewKeysPacket class from the given stream.
        /// </summary>
        public NewKeysPacket(SshBuffer reader)
            : base(fpsfw.fzdlk)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NewKeysPacket class.
        /// </summary>
        public NewKeysPacket()
            : base(fpsfw.fzdlk)
        {
        }
    }
}
