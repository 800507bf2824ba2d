using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Resources;
using System.Linq;
using Rebex;
using Rebex.Net;
using Rebex.Net.Protocols;
using Rebex.Net.Protocols.Ssh;
using Rebex.Net.Protocols.Ssh.Packets;
using Rebex.Security;
using Rebex.Security.Authentication;
using Rebex.Security.Cryptography;

namespace jalleza
{
    internal class lueyc : ggnun
    {
        private byte[] clientExchangeValue;

        private byte[] serverExchangeValue;

        private byte[] hostKeyBlob;

        private SspiAuthentication sspi;

        /// <summary>
        /// Both constructors obtain the SSPI context up front, so every packet of this exchange
        /// uses the same context.
        /// </summary>
        public lueyc(SshServerSession session, bjsmv context, SshAlgorithmCatalog algorithmProvider, SshHostKey serverKey, int group)
            : base(session, algorithmProvider, serverKey, group)
        {
            sspi = context.wvmsc();
        }

        public lueyc(SshServerSession session, bjsmv context, SshAlgorithmCatalog algorithmProvider, SshHostKey serverKey)
            : base(session, algorithmProvider, serverKey)
        {
            sspi = context.wvmsc();
        }

        public override bool nqawx(fpsfw messageType, SshBuffer packet)
        {
            bool result;
            try
            {
                bool complete;
                byte[] token;
                if (messageType == fpsfw.uubbr)
                {
                    // The init packet may arrive only once; a second one after exchange values
                    // exist is a protocol error.
                    if (clientExchangeValue != null || serverExchangeValue != null)
                    {
                        throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                    }
                    // This variant hashes an empty host key blob in place of a server host key;
                    // its non-null value also marks that the init packet was handled.
                    hostKeyBlob = new byte[0];
                    KexGssInitPacket init = new KexGssInitPacket(packet);
                    qoysp(init, out clientExchangeValue, out serverExchangeValue);
                    token = sspi.GetNextMessage(init.xdaxn, out complete);
                }
                else if (messageType == fpsfw.cawjw)
                {
                    // A continuation token is accepted only after the init packet has set up the
                    // exchange values.
                    if (clientExchangeValue == null || serverExchangeValue == null || hostKeyBlob == null)
                    {
                        throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                    }
                    KexGssContinuePacket continuation = new KexGssContinuePacket(packet);
                    token = sspi.GetNextMessage(continuation.psuix, out complete);
                }
                else if (messageType == fpsfw.jbqrh)
                {
                    // This packet type is handed to the base group-exchange logic unchanged.
                    return base.nqawx(messageType, packet);
                }
                else
                {
                    throw new SshException(true, jwrva.yypzu, "Unexpected packet received.");
                }

                SshPacket message;
                // Only when SSPI reports completion is the exchange hash computed and signed with
                // the SSPI context; until then the next token goes back as a continuation.
                if (complete)
                {
                    qvilk(hostKeyBlob, clientExchangeValue, serverExchangeValue);
                    byte[] messageParameter = sspi.MakeSignature(lsjdu);
                    message = new KexGssCompletePacket(serverExchangeValue, messageParameter, token);
                }
                else
                {
                    message = new KexGssContinuePacket(token);
                }
                imkfs.mamst(message, null);
                // Returns true while SSPI still needs more tokens, false once the final reply was
                // sent.
                result = !complete;
            }
            catch (SspiException ex)
            {
                string text = "Error during SSPI key exchange. ";
                imkfs.sggmq(LogLevel.Error, "{0} Exception: {1}", text, ex);
                // The peer is sent an error message before the fatal exception ends the session.
                imkfs.mamst(new KexGssErrorPacket(0, 0, text), null);
                throw new SshException(true, jwrva.nvufm, text);
            }
            return result;
        }
    }
}
