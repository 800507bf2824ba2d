/*
 * Provides one shared mcfqt implementation in which every property accessor and method throws
 * InvalidOperationException instead of returning or storing anything. The message asks for an
 * ITlsConnectionInfo implementation to be registered in the TLS connection scoped services, so any
 * use of this object fails at the first member touched.
 */
using System;
using Rebex.Net;

namespace jalleza
{
    internal class ygcci : mcfqt
    {
        /// <summary>
        /// The only instance, since the constructor is private; it holds no state, so one object
        /// serves every use.
        /// </summary>
        public static readonly ygcci cexvb = new ygcci();

        private const string cjouz = "You should register ITlsConnectionInfo implementation in the TLS connection scoped services.";

        private ygcci() { }

        public fgfsd<hppll> zuwpn
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public fgfsd<TlsCipher> ripfa
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public eqwrb<rhysd> fgvov
        {
            get
            {
                throw yrawz();
            }
        }

        public rhysd leqea
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public bool tevaq
        {
            get
            {
                throw yrawz();
            }
        }

        public string yphue
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public holxl<byte> talue
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public int iczoi
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public int? prqmx
        {
            get
            {
                throw yrawz();
            }

            set
            {
                throw yrawz();
            }
        }

        public bool rqmyf()
        {
            throw yrawz();
        }

        public bool mofqw()
        {
            throw yrawz();
        }

        /// <summary>
        /// Builds a fresh exception on each call and leaves throwing to the caller, so the stack
        /// trace starts in whichever accessor or method was used.
        /// </summary>
        private static InvalidOperationException yrawz()
        {
            return new InvalidOperationException(cjouz);
        }
    }
}
