/*
 * Produces the same two handshake messages as aejef but leaves more to the reflected message
 * types. The opening message keeps its default flags and adds npayi's NegotiateNtlm2Key member.
 * The reply is built straight from the parsed challenge object. The m_message state, the out flag
 * and GetBytes serialization follow the same pattern.
 */
#pragma warning disable 1591


namespace jalleza
{
    internal class zabsl : odsth
    {
        private const int NegotiateMessageType = 1;

        private object m_message;

        public zabsl(string userName, string password, string userDomain, System.Type flagsType, System.Type type1MessageType, System.Type type2MessageType, System.Type type3MessageType)
            : base(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType)
        {
        }


        #region "GSSAPI base class routines"

        protected override byte[] whbvx(byte[] p0, out bool p1)
        {
            if (m_message == null)
            {
                m_message = rfzva(booev, new object[0]);
                vyhud(m_message, "Domain", orjnv);

                int flags = (int)oylos(m_message, "Flags");
                // GetField finds the enum member by name, and GetValue ignores its argument for a
                // static field. npayi must define a public member with this name, or fi is null.
                System.Reflection.FieldInfo fi = npayi.GetField("NegotiateNtlm2Key");
                flags |= (int)(fi.GetValue(npayi));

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

                    // The parsed challenge is passed whole to rfzva with qyeat, so no nonce or
                    // flags are copied here as aejef does.
                    m_message = rfzva(wzhbz, new object[] { p0 });
                    m_message = rfzva(qyeat, new object[] { m_message });

                    vyhud(m_message, "Username", zuyui);
                    vyhud(m_message, "Password", nnjam);
                    vyhud(m_message, "Domain", orjnv);
                    p1 = true;
                }
                else if ((p0 == null) || (p0.Length == 0))
                {
                    // With no input after a non-opening message, a fresh opening message is built,
                    // but its flags are left at their defaults without the NegotiateNtlm2Key bit.
                    m_message = rfzva(booev, new object[0]);
                    vyhud(m_message, "Domain", orjnv);
                    p1 = false;
                }
                else
                    p1 = true;
            }

            return (byte[])m_message.GetType().GetMethod("GetBytes").Invoke(m_message, null);
        }

        #endregion
    }
}
