using Rebex.Net.Protocols.Ssh;
using System;
using System.Collections.Generic;
using System.Text;

namespace jalleza
{
    /// <summary>
    /// Represents an SshMessageExtInfo structure.
    /// </summary>
    /// <remarks><note type="implementnotes">Implements <see href="https://tools.ietf.org/html/rfc8308">RFC 8308 Extension Negotiation in SSH</see>.</note></remarks>
    internal class hpodb : SshPacket
    {
        /// <summary>
        /// Name of the extension that lists the signature algorithms accepted by the server.
        /// </summary>
        private const string ServerSigAlgsExtension = "server-sig-algs";

        /// <summary>
        /// Replaces any earlier value. The list is sent comma-separated as ASCII, so {a,b} becomes
        /// "a,b". An empty array yields an empty value, not a missing entry.
        /// </summary>
        public void btmjn(string[] algorithms)
        {
            extensions[ServerSigAlgsExtension] = Encoding.ASCII.GetBytes(string.Join(",", algorithms));
        }

        protected override void rjvay(SshBuffer writer)
        {
            // The count precedes the pairs and must match the number written, so the dictionary
            // must not change during serialization.
            writer.ywunq(extensions.Count);
            foreach (KeyValuePair<string, byte[]> pair in extensions)
            {
                writer.gufjw(pair.Key);
                writer.wevyj(pair.Value);
            }
        }

        private readonly wnorh<string, byte[]> extensions = new wnorh<string, byte[]>();
        public hpodb()
            : base(fpsfw.dwsqu)
        {
        }
    }
}
