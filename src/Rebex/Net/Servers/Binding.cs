/*
 * Pairs an endpoint with the server module bound to it. Both are fixed at construction because the
 * setters are private. It also exposes the endpoint's IP address and port for BindingCollection's
 * filters.
 */
using System.Net;
using Rebex.Net.Servers.Core;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents a server binding.
    /// </summary>
    public class Binding
    {
        private EndPoint endPoint;
        /// <summary>
        /// Gets the bound endpoint.
        /// </summary>
        public EndPoint EndPoint
        {
            get { return endPoint; }
            private set { endPoint = value; }
        }

        private ServerModule module;
        /// <summary>
        /// Gets the module bound to <see cref="EndPoint"/>.
        /// </summary>
        public ServerModule Module
        {
            get { return module; }
            private set { module = value; }
        }

        internal Binding(EndPoint ep, ServerModule module)
        {
            this.EndPoint = ep;
            this.Module = module;
        }

        /// <summary>
        /// This is null when the endpoint is not an IPEndPoint, so such a binding never matches an
        /// address filter in BindingCollection.
        /// </summary>
        internal IPAddress cyxcp
        {
            get
            {
                var ipEndPoint = this.EndPoint as IPEndPoint;
                return ipEndPoint == null ? null : ipEndPoint.Address;
            }
        }

        /// <summary>
        /// This is zero for a non-IP endpoint. The public port filter rejects 0 before searching,
        /// so such bindings never match by port.
        /// </summary>
        internal int jvrqz
        {
            get
            {
                var ipEndPoint = this.EndPoint as IPEndPoint;
                return ipEndPoint == null ? 0 : ipEndPoint.Port;
            }
        }
    }
}
