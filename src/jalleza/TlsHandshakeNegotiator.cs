/*
 * Abstract base for per-role handshake negotiation state: it fixes the endpoint role, keeps a
 * local and a remote optional scqns value, and tracks whether negotiation is finished. Create
 * picks the concrete subclass from the role. Subclasses take values through pxxny and compute the
 * outcome in ftjpv. Finish runs ftjpv, marks the object finished and clears both values.
 */
using Rebex.Net;
using System;
using Rebex;
using Rebex.Security.Certificates;
using jalleza;

namespace jalleza
{
    internal abstract class TlsHandshakeNegotiator
    {
        private aktmr endPointRole;
        private fgfsd<scqns> localValue;
        private fgfsd<scqns> remoteValue;
        private bool finished;
        public aktmr EndPointRole
        {
            get
            {
                return this.endPointRole;
            }
            private set
            {
                this.endPointRole = value;
                return;
            }
        }

        public fgfsd<scqns> LocalValue
        {
            get
            {
                return this.localValue;
            }
            set
            {
                this.localValue = value;
                return;
            }
        }

        public fgfsd<scqns> RemoteValue
        {
            get
            {
                return this.remoteValue;
            }
            set
            {
                this.remoteValue = value;
                return;
            }
        }

        /// <summary>
        /// After Finish this is false whatever ozsww holds; before Finish it tells whether ozsww
        /// has a value (hzeyb).
        /// </summary>
        public bool IsVersionKnown
        {
            get
            {
                if (this.IsFinished)
                {
                    return false;
                }
                fgfsd<qirzk> version = this.ozsww;
                return version.hzeyb;
            }
        }

        public abstract fgfsd<qirzk> ozsww
        {
            get;
        }

        public bool IsFinished
        {
            get
            {
                return this.finished;
            }
            private set
            {
                this.finished = value;
                return;
            }
        }
        protected TlsHandshakeNegotiator(aktmr endPointRole)
        {
            // Role 0 is rejected, so every instance has a role set; Reset then starts both values
            // empty.
            if (endPointRole == 0)
            {
                throw new ArgumentException("endPointRole");
            }

            this.EndPointRole = endPointRole;
            this.Reset();
            return;
        }

        public void Reset()
        {
            this.LocalValue = fgfsd<scqns>.qpudl;
            this.RemoteValue = fgfsd<scqns>.qpudl;
        }

        public zmviz Finish(ibywh message)
        {
            // ftjpv runs before Reset so it can still read LocalValue and RemoteValue; if it
            // throws, the object is not marked finished.
            zmviz result = this.ftjpv(message);
            this.IsFinished = true;
            this.Reset();
            return result;
        }

        public abstract void pxxny(scqns p0);

        protected abstract zmviz ftjpv(ibywh p0);

        public static TlsHandshakeNegotiator Create(aktmr endPointRole)
        {
            // Only the client role yields zcuqb; server, yvvgz and any other non-zero role yield
            // mpdmf.
            if (endPointRole != aktmr.nlzsv)
            {
                return new mpdmf();
            }
            return new zcuqb();
        }
    }
}
