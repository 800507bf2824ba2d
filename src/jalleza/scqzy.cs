using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
    /// <summary>
    /// Represents the SSH_MSG_NEWKEYS packet.
    /// </summary>
    /// <remarks><note type="implementnotes">Implements <see href="https://tools.ietf.org/html/rfc4253#section-7.3">RFC 4253 SSH Transport Layer Protocol, Key Exchange Initiation</see>.</note></remarks>
    internal class scqzy : SshPacket
    {
        /// <summary>
        /// Serializes the packet.
        /// </summary>
        protected override void rjvay(SshBuffer writer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the scqzy class from the given stream.
        /// </summary>
        public scqzy(SshBuffer reader)
            : base(fpsfw.fzdlk)
        {
        }

        /// <summary>
        /// Initializes a new instance of the scqzy class.
        /// </summary>
        public scqzy()
            : base(fpsfw.fzdlk)
        {
        }
    }
}
