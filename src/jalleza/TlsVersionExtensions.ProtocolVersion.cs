/*
 * Converts a single TlsVersion flag into the matching qirzk protocol version; None maps to
 * qirzk.iryeu.
 */
using Rebex;
using Rebex.Net;
using Rebex.Security.Certificates;
using jalleza;

namespace jalleza
{	
	internal static partial class TlsVersionExtensions
    {
		public static qirzk ToProtocolVersion(this TlsVersion version)
        {
			switch (version)
            {
				case Rebex.Net.TlsVersion.None:
                    {
                        return qirzk.iryeu;
                    }
				case Rebex.Net.TlsVersion.TLS10:
                    {
                        return qirzk.wvuwn;
                    }
				case Rebex.Net.TlsVersion.TLS11:
                    {
                        return qirzk.gvall;
                    }
				// SSL30, SSL30 combined with TLS10, and any other combined or unknown value break
				// out to the exception below, because only the listed single flags have a mapping.
				case Rebex.Net.TlsVersion.SSL30:
				case Rebex.Net.TlsVersion.SSL30 | Rebex.Net.TlsVersion.TLS10:
                    {
                        break;
                    }
				case Rebex.Net.TlsVersion.TLS12:
                    {

                        return qirzk.ymvhp;
                    }

				case Rebex.Net.TlsVersion.TLS13:
                    {
                        return qirzk.jzkaq;
                    }
				default:
                    {
                        break;
                    }
			}

            // The exception is built from the parameter name "tlsVersion" and the rejected value.
            throw gctfa.ucjix("tlsVersion", version, "Argument is out of range of valid values.");
		}

	}
}
