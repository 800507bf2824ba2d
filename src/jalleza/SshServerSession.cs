/*
 * Supplies the server side of an SSH session. It picks the key exchange object for a negotiated
 * algorithm, using the host key from the provider's algorithm catalog, and builds the user
 * authentication object. It accepts only the "ssh-connection" service. Server settings come from
 * the ISessionStarter given to the constructor, and cchpp must be set before sfwck runs for its
 * value to reach authentication.
 */
using System.Security.Cryptography;
using Rebex.Net.Protocols.Ssh;

using System;
using System.Net.NetworkInformation;
using Rebex;

using System.Net.Sockets;

namespace jalleza
{
    internal class SshServerSession : SshSession
    {
        private readonly ISessionStarter provider;

        private int numberValue;
        private string textValue;
        public int sheal { get { return numberValue; } set { numberValue = value; } }
        public string cchpp { get { return textValue;  } set { textValue = value;  } }

        internal SshServerSession(Socket socket, Type loggingType, int loggingId, int id, ISessionStarter provider)
            : base(socket, loggingType, loggingId, id, uhoth.riwkk)
        {
            if (socket == null)
                throw new ArgumentNullException("socket");
            if (provider == null)
                throw new ArgumentNullException("provider");

            this.provider = provider;
        }

        internal override bool fqmyk
        {
            // Read from the provider on every access rather than stored.
            get { return this.provider.mzofy; }
        }

        internal override SshKeyExchange fxxcv(string name, bool flag)
        {
            return new SshKeyExchange(this.provider.jvcrf(), this, uhoth.riwkk, name, flag);
        }

        internal override wsrtt srrmr(string keyExchangeAlgorithm, string hostKeyAlgorithm)
        {
            SshAlgorithmCatalog server = this.provider.jvcrf();
            var sk = server.waxap(hostKeyAlgorithm);
            // The host key is looked up before the algorithm name is matched, so a missing key
            // throws even for a name that would otherwise yield null.
            if (sk == null)
                throw new SshException(false, jwrva.nvufm, "Server key not found.");

            // Names are matched exactly and case-sensitively. Group-exchange names use the
            // constructor without a number, and fixed-group names pass one that need not equal the
            // digit in the name: group1 passes 2.
            switch (keyExchangeAlgorithm)
            {
                case "diffie-hellman-group-exchange-sha256":
                case "diffie-hellman-group-exchange-sha1":
                    return new ggnun(this, server, sk);
                case "diffie-hellman-group1-sha1":
                    return new ggnun(this, server, sk, 2);
                case "diffie-hellman-group14-sha1":
                case "diffie-hellman-group14-sha256":
                    return new ggnun(this, server, sk, 14);
                case "diffie-hellman-group15-sha512":
                    return new ggnun(this, server, sk, 15);
                case "diffie-hellman-group16-sha512":
                    return new ggnun(this, server, sk, 16);
                case "diffie-hellman-group17-sha512":
                    return new ggnun(this, server, sk, 17);
                case "diffie-hellman-group18-sha512":
                    return new ggnun(this, server, sk, 18);
                // ECC
                case "ecdh-sha2-nistp256":
                    // Each ECDH entry passes a curve identifier string and a bit size, and both
                    // curve25519 names share one entry.
                    return new EcdhServerKeyExchange(this, server, sk, "1.2.840.10045.3.1.7", 256);
                case "ecdh-sha2-nistp384":
                    return new EcdhServerKeyExchange(this, server, sk, "1.3.132.0.34", 384);
                case "ecdh-sha2-nistp521":
                    return new EcdhServerKeyExchange(this, server, sk, "1.3.132.0.35", 521);
                case "ecdh-sha2-1.3.132.0.10":
                    return new EcdhServerKeyExchange(this, server, sk, "1.3.132.0.10", 256);
                case "curve25519-sha256":
                case "curve25519-sha256@libssh.org":
                    return new EcdhServerKeyExchange(this, server, sk, "1.3.101.110", 256);
                // An unlisted name yields null rather than an exception.
                default:
                    return null;
            }
        }

        internal override UserAuthentication sfwck()
        {
            var s = new vtbnd(this, this.provider, null);
            // Passes whatever was set through cchpp, which is null if nothing was set.
            s.qlwhv(this.textValue);
            return s;
        }

        internal SshSessionService zsaiu(string serviceName, umcaf context)
        {
            // Any other name fails with an exception created with isPublic true, unlike the other
            // throw in this class.
            if (serviceName != "ssh-connection")
                throw new SshException(true, jwrva.nvlho, "Service not supported by the server.");
            return new cimkg(context);
        }
    }
}
