/*
 * Maps the public TlsConnectionEnd enum to the internal aktmr role used by the handshake code, one
 * role for each defined member.
 */
using Rebex.Net;
using Rebex.Security.Certificates;
using System;

namespace jalleza
{
    internal static class TlsConnectionEndExtensions
    {
        public static aktmr ToEndPointRole(this TlsConnectionEnd connectionEnd)
        {
            switch (connectionEnd)
            {
                case Rebex.Net.TlsConnectionEnd.None:
                    {
                        return aktmr.yvvgz;
                    }
                case Rebex.Net.TlsConnectionEnd.Server:
                    {
                        return aktmr.eckpp;
                    }
                case Rebex.Net.TlsConnectionEnd.Client:
                    {
                        return aktmr.nlzsv;
                    }
                // Any value outside the three members, such as a cast integer, throws with the
                // parameter name "tlsConnectionEnd".
                default:
                    {
                        throw new ArgumentOutOfRangeException("tlsConnectionEnd", connectionEnd.ToString());
                    }
            }
        }

    }
}
