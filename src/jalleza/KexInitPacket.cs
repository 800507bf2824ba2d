using Rebex.Net.Protocols.Ssh;
using Rebex.Security.Cryptography;
using System;

namespace jalleza
{
    /// <summary>
    /// Represents the SSH_MSG_KEXINIT packet.
    /// </summary>
    /// <remarks><note type="implementnotes">Implements <see href="https://tools.ietf.org/html/rfc4253#section-7.1">RFC 4253 SSH Transport Layer Protocol, Key Exchange Initiation</see>.</note></remarks>
    internal class KexInitPacket : SshPacket
    {
        private readonly byte[] cookie;
        private readonly string[] kexAlgorithms;
        private readonly string[] serverHostKeyAlgorithms;
        private readonly string[] encryptionAlgorithmsClientToServer;
        private readonly string[] encryptionAlgorithmsServerToClient;
        private readonly string[] macAlgorithmsClientToServer;
        private readonly string[] macAlgorithmsServerToClient;
        private readonly string[] compressionAlgorithmsClientToServer;
        private readonly string[] compressionAlgorithmsServerToClient;
        private readonly string[] languagesClientToServer;
        private readonly string[] languagesServerToClient;
        private readonly bool firstKexPacketFollows;

        /// <summary>
        /// Serializes the packet.
        /// </summary>
        protected override void rjvay(SshBuffer writer)
        {
            // The 16-byte cookie goes first and raw, with no length prefix, because the peer reads
            // a fixed 16 bytes before the first name-list.
            writer.cdsyd(cookie, 0, cookie.Length);
            // The ten name-lists must stay in this exact order; the peer parses them positionally,
            // and the raw payload feeds the exchange hash.
            writer.pzkmn(kexAlgorithms);
            writer.pzkmn(serverHostKeyAlgorithms);
            writer.pzkmn(encryptionAlgorithmsClientToServer);
            writer.pzkmn(encryptionAlgorithmsServerToClient);
            writer.pzkmn(macAlgorithmsClientToServer);
            writer.pzkmn(macAlgorithmsServerToClient);
            writer.pzkmn(compressionAlgorithmsClientToServer);
            writer.pzkmn(compressionAlgorithmsServerToClient);
            writer.pzkmn(languagesClientToServer);
            writer.pzkmn(languagesServerToClient);
            // The first_kex_packet_follows flag is written as a single boolean.
            writer.xhxwt(firstKexPacketFollows);
            // The reserved uint32 is always written as 0.
            writer.ywunq(0);
        }

        /// <summary>
        /// Initializes a new instance of the KexInitPacket class from the given stream.
        /// </summary>
        public KexInitPacket(SshBuffer reader)
            : base(fpsfw.iaeog)
        {
            // Any read failure, such as a truncated payload or a malformed list, is rethrown as an
            // SshException so the caller sees one protocol error type.
            try
            {
                cookie = reader.fchvu(16);
                kexAlgorithms = reader.kpmew();
                serverHostKeyAlgorithms = reader.kpmew();
                encryptionAlgorithmsClientToServer = reader.kpmew();
                encryptionAlgorithmsServerToClient = reader.kpmew();
                macAlgorithmsClientToServer = reader.kpmew();
                macAlgorithmsServerToClient = reader.kpmew();
                compressionAlgorithmsClientToServer = reader.kpmew();
                compressionAlgorithmsServerToClient = reader.kpmew();
                languagesClientToServer = reader.kpmew();
                languagesServerToClient = reader.kpmew();
                firstKexPacketFollows = reader.qjcwy();
                // This reads the trailing reserved uint32 and discards its value; only its
                // presence is required.
                reader.tzbby();
            }
            catch (Exception ex)
            {
                throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the KexInitPacket class.
        /// </summary>
        public KexInitPacket(string[] kexAlgorithms, string[] serverHostKeyAlgorithms, string[] encryptionAlgorithms, string[] macAlgorithms, string[] compressionAlgorithms)
            : base(fpsfw.iaeog)
        {
            // A fresh random cookie per packet gives each key exchange a different exchange hash,
            // even when the algorithm lists do not change.
            cookie = CryptoHelper.GetRandomBytes(16);
            this.kexAlgorithms = kexAlgorithms;
            this.serverHostKeyAlgorithms = serverHostKeyAlgorithms;
            // The same list is offered for both directions, so a locally built packet never
            // prefers different ciphers, MACs or compression per direction.
            encryptionAlgorithmsClientToServer = encryptionAlgorithms;
            encryptionAlgorithmsServerToClient = encryptionAlgorithms;
            macAlgorithmsClientToServer = macAlgorithms;
            macAlgorithmsServerToClient = macAlgorithms;
            compressionAlgorithmsClientToServer = compressionAlgorithms;
            compressionAlgorithmsServerToClient = compressionAlgorithms;
            // No languages are offered; both directions share one empty array, which is never
            // modified.
            languagesClientToServer = new string[0];
            languagesServerToClient = languagesClientToServer;
        }

        /// <summary>
        /// Gets value that indicates whether a KEX packet follows.
        /// </summary>
        public bool apkzg
        {
            get { return firstKexPacketFollows; }
        }

        /// <summary>
        /// Gets the first KEX algorithm.
        /// </summary>
        public string emzju
        {
            // Returns null for an empty list rather than throwing; the peer's first entry is its
            // guess when first_kex_packet_follows is set.
            get { return kexAlgorithms.Length == 0 ? null : kexAlgorithms[0]; }
        }

        /// <summary>
        /// Gets the first server host key algorithm.
        /// </summary>
        public string seueg
        {
            get { return serverHostKeyAlgorithms.Length == 0 ? null : serverHostKeyAlgorithms[0]; }
        }

        /// <summary>
        /// The first entry of preferred that also appears in supported wins, so the order of
        /// preferred decides the result. For example, preferred {a,b} and supported {b,a} gives a.
        /// Returns null when nothing is common or preferred is empty.
        /// </summary>
        private static string Negotiate(string[] preferred, string[] supported)
        {
            for (int i = 0; i < preferred.Length; i++)
            {
                string algorithm = preferred[i];
                if (Array.IndexOf<string>(supported, algorithm) >= 0)
                {
                    return algorithm;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets a value that indicates that RFC 8308 extension negotiation should be performed.
        /// </summary>
        public bool rpqrz(KexInitPacket other)
        {
            // This instance must advertise ext-info-s and the peer must advertise ext-info-c, so
            // call it on the server's packet with the client's packet as the argument.
            return Array.IndexOf<string>(kexAlgorithms, "ext-info-s") >= 0 && Array.IndexOf<string>(other.kexAlgorithms, "ext-info-c") >= 0;
        }

        /// <summary>
        /// Gets a value that indicates that "strict KEX" negotiation should be performed.
        /// </summary>
        public bool ewynq(KexInitPacket other)
        {
            // Both markers must be present. This is the server's packet, and other is the
            // client's.
            return Array.IndexOf<string>(kexAlgorithms, "kex-strict-s-v00@openssh.com") >= 0 && Array.IndexOf<string>(other.kexAlgorithms, "kex-strict-c-v00@openssh.com") >= 0;
        }

        /// <summary>
        /// Gets a value that indicates whether the client supports "strict KEX" negotiation.
        /// </summary>
        public bool agviu()
        {
            // Only meaningful when called on the client's packet.
            return Array.IndexOf<string>(kexAlgorithms, "kex-strict-c-v00@openssh.com") >= 0;
        }

        #region KEX
        /// <summary>
        /// Negotiates the most preferred common key exchange algorithm with the other party according to rules defined in RFC 4253.
        /// </summary>
        public string gyubo(KexInitPacket other)
        {
            // The client's list is passed as preferred, so the client's preference order wins, as
            // in RFC 4253. The same holds for every negotiation below.
            return KexInitPacket.Negotiate(other.kexAlgorithms, this.kexAlgorithms);
        }

        /// <summary>
        /// Negotiates the most preferred common server host key algorithm with the other party according to rules defined in RFC 4253.
        /// </summary>
        public string qvwfy(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.serverHostKeyAlgorithms, this.serverHostKeyAlgorithms);
        }

        /// <summary>
        /// Negotiates the most preferred common client-to-server encryption algorithm with the other party according to rules defined in RFC 4253.
        /// </summary>
        public string yiehw(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.encryptionAlgorithmsClientToServer, this.encryptionAlgorithmsClientToServer);
        }

        /// <summary>
        /// Negotiates the most preferred common server-to-client encryption algorithm with the other party according to rules defined in RFC 4253.
        /// </summary>
        public string vemym(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.encryptionAlgorithmsServerToClient, this.encryptionAlgorithmsServerToClient);
        }

        /// <summary>
        /// Negotiates a client-to-server MAC algorithm in accordance with the settings of both parties using SshMessageKexInit parameters.
        /// </summary>
        public string agbiq(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.macAlgorithmsClientToServer, this.macAlgorithmsClientToServer);
        }

        /// <summary>
        /// Negotiates a server-to-client MAC algorithm in accordance with the settings of both parties using SshMessageKexInit parameters.
        /// </summary>
        public string qfdtv(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.macAlgorithmsServerToClient, this.macAlgorithmsServerToClient);
        }

        /// <summary>
        /// Negotiates a client-to-server compression algorithm in accordance with the settings of both parties using SshMessageKexInit parameters.
        /// </summary>
        public string zllba(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.compressionAlgorithmsClientToServer, this.compressionAlgorithmsClientToServer);
        }

        /// <summary>
        /// Negotiates a server-to-client compression algorithm in accordance with the settings of both parties using SshMessageKexInit parameters.
        /// </summary>
        public string qbdlc(KexInitPacket other)
        {
            return KexInitPacket.Negotiate(other.compressionAlgorithmsServerToClient, this.compressionAlgorithmsServerToClient);
        }
        #endregion
    }
}
