/*
 * Keeps the type and raw bytes of an extension that has no dedicated handler, as received. Such an
 * extension cannot be written back: both GetLength and SerializeValue throw
 * NotImplementedException naming the extension type.
 */
#region Using Directives

using System;

#endregion

namespace Org.Mentalis.TlsChibi.Handshaking.Extensions
{
    /// <summary>
    /// Represents Unsupported TLS extension.
    /// </summary>
    internal class UnsupportedExtension : HandshakingExtension
    {
        private const string unsupportedText = "Could not process unknown extension {0}.";

        public UnsupportedExtension(ExtensionType extensionType, HolArray<byte> extensionData, HandshakeType handshakeType)
            : base(extensionType, extensionData, handshakeType)
        {
        }

        protected override void SerializeValue(QuicByteWriter bw)
        {
            throw new NotImplementedException(StringUtil.Format(unsupportedText, (object)ExtensionType));
        }

        protected override ushort GetLength()
        {
            throw new NotImplementedException(StringUtil.Format(unsupportedText, (object)ExtensionType));
        }
    }
}
