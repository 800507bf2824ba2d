/*
 * Writes single TLS extensions straight into an SshBuffer: each method builds the extension object
 * and lets it serialize itself with cnjie.
 */
using System;
using Rebex;
using jalleza;

namespace jalleza
{
    internal static class ExtensionWriter
    {
        public static void WriteApplicationProtocols(SshBuffer packetStream, holxl<string> protocols)
        {
            if (packetStream == null)
            {
                throw new ArgumentNullException("packetStream");
            }

            // A list of protocols is written with mode (bqrsw)1, while the single-protocol method
            // below uses (bqrsw)2.
            xexfo extension = new xexfo((ilkok<string>)protocols, (bqrsw)1);
            extension.cnjie(packetStream);
        }


        public static void WriteApplicationProtocol(SshBuffer packetStream, string protocol)
        {
            if (packetStream == null)
            {
                throw new ArgumentNullException("packetStream");
            }

            xexfo extension = new xexfo((ilkok<string>)protocol, (bqrsw)2);
            extension.cnjie(packetStream);
        }

        public static void WriteUInt16Extension(SshBuffer packetStream, int value)
        {
            if (packetStream == null)
            {
                throw new ArgumentNullException("packetStream");
            }

            // Outside a checked context the cast keeps only the low 16 bits of value, so 65537
            // would be written as 1.
            kpjiz extension = new kpjiz((ushort)value, (bqrsw)1);
            extension.cnjie(packetStream);
        }
    }
}
