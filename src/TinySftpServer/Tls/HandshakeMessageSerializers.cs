/*
 * Converts the ClientHello and Finished handshake message bodies between their wire form and
 * message objects. Each deserializer gets a big-endian reader positioned at the body, along with
 * the parsed header, and reads the fields in wire order. Each serializer writes the same fields in
 * the same order and computes length prefixes from collection counts. The extension lists are left
 * to the base classes' DeserializeExtensions and WriteEncodedHandshakeExtensions, so those calls
 * come last in both directions.
 */
namespace TinySftpServer.Tls
{
    using System;

    #region ExtensionTlsNewFormatClientHelloDeserializer.cs
    internal class ExtensionTlsNewFormatClientHelloDeserializer : HandshakeMessageEntityBodyDeserializer<ExtensionTlsNewFormatClientHello>
    {
        /// <summary>
        /// Created once in the static constructor and reused by ReadArray for every ClientHello
        /// parsed, one call per two-byte cipher suite.
        /// </summary>
        private static readonly Func<BigEndianReader, ushort> mvlcsUIntCipherSuiteDeserializationFunction;
        static ExtensionTlsNewFormatClientHelloDeserializer()
        {
            mvlcsUIntCipherSuiteDeserializationFunction = new Func<BigEndianReader, ushort>(ReadCipherSuite);
        }

        public ExtensionTlsNewFormatClientHelloDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        protected override ExtensionTlsNewFormatClientHello Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            // The order here is the wire order: a two-byte version, a 32-byte random, a session id
            // with a one-byte length, cipher suites with a two-byte length, and compression
            // methods with a one-byte length.
            var protocolVersion = (ProtocolVersion)reader.ReadUInt16();
            var random = reader.ReadByteArray(32);

            var sessionIdLength = reader.ReadByte();
            var sessionIdVector = reader.ReadBytes(sessionIdLength);

            // The prefix counts bytes and each suite takes two of them, so a prefix of 6 yields 3
            // suites. The division is integer division.
            var cipherSuitesVectorSize = reader.ReadUInt16() / 2;
            var cipherSuites = ReaderHelper.ReadArray<ushort>(reader, mvlcsUIntCipherSuiteDeserializationFunction, cipherSuitesVectorSize);

            var compressionMethodsVectorSize = reader.ReadByte();
            var compressionMethods = reader.ReadBytes(compressionMethodsVectorSize);

            // Extensions follow the compression methods on the wire, so they have to be read after
            // them.
            var extensions = DeserializeExtensions(reader, header);

            return new ExtensionTlsNewFormatClientHello(
                header,
                protocolVersion,
                (ReadOnlyCollection<byte>)random,
                sessionIdVector,
                (ReadOnlyCollection<ushort>)cipherSuites,
                compressionMethods,
                extensions);
        }

        private static ushort ReadCipherSuite(BigEndianReader reader)
        {
            return reader.ReadUInt16();
        }
    }
    #endregion
    #region ExtensionTlsNewFormatClientHelloSerializer.cs
    internal class ExtensionTlsNewFormatClientHelloSerializer : HandshakeMessageEntityBodySerializer<ExtensionTlsNewFormatClientHello>
    {
        protected override void Serialize(BigEndianWriter writer, ExtensionTlsNewFormatClientHello extensionTlsNewFormatClientHello)
        {
            // Mirrors the deserializer field for field. Every length prefix is derived from a
            // collection count and cast to the width of that prefix.
            writer.WriteUInt16((ushort)extensionTlsNewFormatClientHello.ClientVersion);
            WriterHelper.WriteBytes(writer, extensionTlsNewFormatClientHello.Random);
            writer.WriteByte((byte)extensionTlsNewFormatClientHello.LegacySessionId.Count);
            WriterHelper.WriteBytes(writer, extensionTlsNewFormatClientHello.LegacySessionId);
            // The prefix is a byte count, two per suite, so 3 suites are written as 6.
            writer.WriteUInt16((ushort)(extensionTlsNewFormatClientHello.CipherSuites.Count * 2));
            using (var cipherSuitesCounter = extensionTlsNewFormatClientHello.CipherSuites.GetEnumerator())
            {
                while (cipherSuitesCounter.MoveNext())
                writer.WriteUInt16(cipherSuitesCounter.Current);
            }
            writer.WriteByte((byte)extensionTlsNewFormatClientHello.LegacyCompressionMethods.Count);
            WriterHelper.WriteBytes(writer, extensionTlsNewFormatClientHello.LegacyCompressionMethods);
            WriteEncodedHandshakeExtensions(writer, extensionTlsNewFormatClientHello);
            // When a pre-shared key is present, the binders' length is cut off the end of what has
            // been written. The output then ends just before those trailing binder bytes.
            if (extensionTlsNewFormatClientHello.PreSharedKey.HasValue)
                writer.Length -= extensionTlsNewFormatClientHello.PreSharedKey.GetValue().GetBindersLength();
        }
    }
    #endregion
    #region HandshakeMessageFinishedDeserializer.cs
    internal class HandshakeMessageFinishedDeserializer : HandshakeMessageEntityBodyDeserializer<HandshakeMessageFinished>
    {
        public HandshakeMessageFinishedDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndianReaderPool) : base(extensionMessagesRules, bigEndianReaderPool)
        {
        }

        protected override HandshakeMessageFinished Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            // A Finished body has no inner length prefix. The verify data fills the whole body, so
            // its size comes from the header.
            var verifyData = reader.ReadBytes((int)header.Length);
            return new HandshakeMessageFinished(header, verifyData);
        }
    }
    #endregion
    #region HandshakeMessageFinishedSerializer.cs
    internal class HandshakeMessageFinishedSerializer : HandshakeMessageEntityBodySerializer<HandshakeMessageFinished>
    {
        protected override void Serialize(BigEndianWriter writer, HandshakeMessageFinished handshakeMessageFinished)
        {
            // Writes the verify data raw with no prefix, matching how the deserializer takes the
            // whole body.
            WriterHelper.WriteBytes(writer, handshakeMessageFinished.VerifyData);
        }
    }
    #endregion
}
