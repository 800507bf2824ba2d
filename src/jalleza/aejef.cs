/*
 * Produces the two messages of a challenge-response handshake by reflection on message types
 * handed to the base class. Each call to whbvx checks m_message to choose what to build: an
 * opening message first, then a reply to the server's challenge. The result is serialized through
 * the message's GetBytes method. The out flag is false after an opening message and true once the
 * reply exists.
 */
#pragma warning disable 1591


namespace jalleza
{
    internal class aejef : odsth
    {
        private const int NegotiateMessageType = 1;

        private const int NegotiateUnicode = 0x00000001;
        private const int NegotiateOem = 0x00000002;
        private const int NegotiateNtlm = 0x00000200;
        private const int NegotiateDomainSupplied = 0x00001000;
        private const int NegotiateWorkstationSupplied = 0x00002000;
        private const int NegotiateAlwaysSign = 0x00008000;
        private const int NegotiateNtlm2Key = 0x00080000;

        private object m_message;

        public aejef(string userName, string password, string userDomain, System.Type flagsType, System.Type type1MessageType, System.Type type2MessageType, System.Type type3MessageType)
            : base(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType)
        {
        }


        #region "GSSAPI base class routines"

        protected override byte[] whbvx(byte[] p0, out bool p1)
        {
            // A null m_message marks the first call, so the input bytes are ignored and an opening
            // message is built.
            if (m_message == null)
            {
                m_message = rfzva(booev, new object[0]);
                vyhud(m_message, "Domain", orjnv);
                vyhud(m_message, "Host", System.Environment.MachineName);

                // Worked example: clearing the workstation bit turns 0xB203 into 0x9203, which
                // keeps 0x1000 when orjnv is non-empty and becomes 0x8203 when it is null or
                // empty.
                int flags = 0x0000B203;
                flags &= ~NegotiateWorkstationSupplied;

                if ((orjnv != null) && (orjnv != ""))
                    flags |= NegotiateDomainSupplied;
                else
                    flags &= ~NegotiateDomainSupplied;

                // Enum.ToObject converts the integer into a value of npayi, so npayi must be an
                // enum type or the call throws.
                vyhud(m_message, "Flags", System.Enum.ToObject(npayi, flags));
                p1 = false;
            }
            else
            {
                int type = (int)oylos(m_message, "Type");

                if (type == NegotiateMessageType)
                {
                    if (p0 == null)
                        throw new System.InvalidOperationException("Missing challenge.");

                    // Only Nonce and Flags are read from the parsed challenge; the reply object
                    // built next replaces m_message.
                    object challengeMessage = rfzva(wzhbz, new object[] { p0 });

                    byte[] challenge = (byte[])oylos(challengeMessage, "Nonce");

                    m_message = rfzva(qyeat, new object[0]);

                    // Example: 0x8200 becomes 0x8201 for a Unicode challenge or 0x8202 otherwise,
                    // and 0x88201 when the challenge also carries 0x80000.
                    int flags = NegotiateAlwaysSign | NegotiateNtlm;

                    int challengeFlags = (int)oylos(challengeMessage, "Flags");

                    if ((challengeFlags & NegotiateUnicode) != 0)
                        flags |= NegotiateUnicode;
                    else
                        flags |= NegotiateOem;

                    if ((challengeFlags & NegotiateNtlm2Key) != 0)
                    {
                        flags |= NegotiateNtlm2Key;
                    }

                    vyhud(m_message, "Flags", System.Enum.ToObject(npayi, flags));
                    vyhud(m_message, "Challenge", challenge);
                    vyhud(m_message, "Username", zuyui);

                    vyhud(m_message, "Password", nnjam);
                    vyhud(m_message, "Domain", orjnv);

                    p1 = true;
                }
                else if ((p0 == null) || (p0.Length == 0))
                {
                    // Reached when the stored message is not the opening one and no input arrived:
                    // a fresh opening message is built with an empty Host, ending as 0x9207 with a
                    // domain or 0x8207 without.
                    m_message = rfzva(booev, new object[0]);
                    vyhud(m_message, "Domain", orjnv);
                    vyhud(m_message, "Host", "");

                    int flags = 0xB207;
                    flags &= ~NegotiateWorkstationSupplied;

                    if ((orjnv != null) && (orjnv != ""))
                        flags |= NegotiateDomainSupplied;
                    else
                        flags &= ~NegotiateDomainSupplied;

                    vyhud(m_message, "Flags", System.Enum.ToObject(npayi, flags));

                    p1 = false;
                }
                else
                {
                    // Non-empty input here leaves m_message unchanged, so the same bytes are
                    // returned again.
                    p1 = true;
                }
            }

            // GetBytes is looked up by name on the runtime type and invoked without arguments; its
            // result must be a byte array.
            return (byte[])m_message.GetType().GetMethod("GetBytes").Invoke(m_message, null);
        }

        #endregion
    }
}
