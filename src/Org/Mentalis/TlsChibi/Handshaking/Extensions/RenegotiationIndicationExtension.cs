/*
 * Models a handshake extension, registered under ExtensionType.SupportedVersions, that carries a
 * list of QuicVersion values. It is either built from a ListOfVersions for sending or parsed from
 * raw extension bytes when received. Parsing and serialization each use one of two layouts, chosen
 * by the handshake type: a ServerHello form holding one version, and a ClientHello form with a
 * one-byte byte count followed by two-byte versions. GetLength stores the lengths that
 * SerializeValue then writes, so GetLength must run first.
 */
#region Using Directives

using System;

#endregion

namespace Org.Mentalis.TlsChibi.Handshaking.Extensions
{
    /// <summary>
    /// Represents supported versions TLS extension.
    /// </summary>
    internal class RenegotiationIndicationExtension : HandshakingExtension, IEquatable<RenegotiationIndicationExtension>
    {
        /// <summary>
        /// Bounds on the leading 16-bit length field, which both parse paths check before reading
        /// any version.
        /// </summary>
        private const int MinLength = 2;
        private const int MaxLength = 254;

        private ListOfVersions versions;
        private ushort length;
        /// <summary>
        /// Set only by GetLength and read by SerializeValue as the byte count of the version list.
        /// </summary>
        private int minLen;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenegotiationIndicationExtension"/> class.
        /// </summary>
        /// <param name="versions">Supported TLS versions.</param>
        /// <param name="handshakeType">Type of the handshake.</param>
        public RenegotiationIndicationExtension(ListOfVersions versions, HandshakeType handshakeType)
            : base(ExtensionType.SupportedVersions, handshakeType)
        {
            if (versions.IsNull)
                throw new ArgumentNullException("versions");

            this.versions = versions;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenegotiationIndicationExtension"/> class.
        /// </summary>
        /// <param name="extensionData">Extension data.</param>
        /// <param name="handshakeType">Type of the handshake.</param>
        public RenegotiationIndicationExtension(HolArray<byte> extensionData, HandshakeType handshakeType)
            : base(ExtensionType.SupportedVersions, extensionData, handshakeType)
        {
            // Parsing happens at once, so malformed data throws InvalidExtensionDataException from
            // this constructor.
            Parse();
        }

        public ListOfVersions SupportedVersions
        {
            get { return versions; }
        }

        public QuicVersion LatestVersion
        {
            get { return versions.FirstVersion; }
        }

        public bool IsClientHello
        {
            get { return handshakeType == HandshakeType.ClientHello; }
        }

        public bool IsServerHello
        {
            // A ServerHello whose list holds more than one version does not count here, and
            // GetLength and SerializeValue then fall back to the client layout.
            get { return handshakeType == HandshakeType.ServerHello && versions.HasOnlyOneVersion; }
        }

        public bool IsSupported()
        {
            // A single-version list is supported only if that version is QuicVersion.RFC; a longer
            // list needs RFC somewhere in it.
            if (versions.HasOnlyOneVersion)
                return versions.FirstVersion == QuicVersion.RFC;

            foreach (QuicVersion version in this.SupportedVersions)
                if (version == QuicVersion.RFC)
                    return true;

            return false;
        }

        public bool Equals(RenegotiationIndicationExtension other)
        {
            return this.SupportedVersions.Equals(other.SupportedVersions) &&
                this.LatestVersion == other.LatestVersion &&
                this.IsClientHello == other.IsClientHello &&
                this.IsServerHello == other.IsServerHello;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is RenegotiationIndicationExtension && Equals((RenegotiationIndicationExtension)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = versions.GetHashCode();
                // Hashes the same members that Equals compares, with the version folded in as its
                // ushort value.
                hashCode = (hashCode * 397) ^ (ushort)this.LatestVersion;
                hashCode = (hashCode * 397) ^ this.IsClientHello.GetHashCode();
                hashCode = (hashCode * 397) ^ this.IsServerHello.GetHashCode();
                return hashCode;
            }
        }

        protected override ushort GetLength()
        {
            if (IsServerHello)
            {
                length = 2;
                return length;
            }
            else
            {
                // Each version takes two bytes, plus one byte for the count prefix: three versions
                // give minLen 6 and length 7.
                minLen = versions.Count * 2;
                length = (ushort)(minLen + 1);
                return length;
            }
        }

        protected override void SerializeValue(QuicByteWriter bw)
        {
            if (IsServerHello)
            {
                // The server layout is the 16-bit length (2) followed by the single version as 16
                // bits.
                bw.WriteUInt16(length);
                bw.WriteUInt16((ushort)versions.FirstVersion);
            }
            else
            {
                bw.WriteUInt16(length);
                // The client layout is the 16-bit length, then the one-byte list size in bytes,
                // then each version as 16 bits in list order.
                bw.WriteByte((byte)minLen);
                foreach (QuicVersion version in versions)
                    bw.WriteUInt16((ushort)version);
            }
        }

        private void Parse()
        {
            if (handshakeType == HandshakeType.ServerHello)
                ParseServerHello();
            else
                ParseClientHello();
        }

        private void ParseClientHello()
        {
            using (QuicByteReader br = QuicByteReaderFactory.Instance.CreateNewReader(data))
            {
                short actualLen = br.ReadInt16();
                // A length field outside 2..254 rejects the whole extension before any version is
                // read.
                if (actualLen < MinLength || actualLen > MaxLength)
                    throw new InvalidExtensionDataException("Invalid raw (byte[]) data for extension.");

                byte len = br.ReadByte();

                // Each version is two bytes, so an odd byte count cannot be split into whole
                // versions.
                if (AreOddLength(len))
                    throw new InvalidExtensionDataException("Invalid raw (byte[]) data for extension.");

                int count = len / 2;
                // A count of 1 reads a single version and converts it to a list; any other count
                // goes through ReadEnumArray, so a len of 6 reads three versions.
                versions = (count == 1 ? (ListOfVersions)ReadListOfVersions(br) : (ListOfVersions)QuicByteReaderExtensions.ReadEnumArray<QuicVersion>(br, ReadListOfVersions, count));

                // Any bytes left after the declared list make the data invalid.
                if (!QuicByteReaderExtensions.EndOfBuffer(br))
                    throw new InvalidExtensionDataException("Invalid raw (byte[]) data for extension.");
            }
        }

        private void ParseServerHello()
        {
            using (QuicByteReader br = QuicByteReaderFactory.Instance.CreateNewReader(data))
            {
                short actualLen = br.ReadInt16();
                if (actualLen < MinLength || actualLen > MaxLength)
                    throw new InvalidExtensionDataException("Invalid raw (byte[]) data for extension.");

                // Reads exactly one version and converts it to a one-entry list; unlike the client
                // path, no end-of-buffer check follows.
                versions = (ListOfVersions)(QuicVersion)br.ReadEnum();
            }
        }

        private static QuicVersion ReadListOfVersions(QuicByteReader qbr)
        {
            return (QuicVersion)qbr.ReadEnum();
        }

        private static bool AreOddLength(byte len)
        {
            return (len % 2) != 0;
        }
    }
}
