using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using jalleza;
using Rebex.Net.Servers.Core;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Represents a collection of Rebex server <see cref="Binding"/> objects.
    /// </summary>
    public class BindingCollection : ICollection<Binding>, IEnumerable<Binding>, IEnumerable
    {

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="BindingCollection"/> class.
        /// </summary>
        internal BindingCollection()
        {
            bindings = new List<Binding>();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Duplicates are not rejected; the same endpoint and module can be added more than once.
        /// </summary>
        internal void AddInternal(EndPoint endPoint, ServerModule module)
        {
            this.bindings.Add(new Binding(endPoint, module));
        }



        internal bool Remove(Binding binding)
        {
            return this.bindings.Remove(binding);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of bindings contained in the collection.
        /// </summary>
        public int Count
        {
            get { return this.bindings.Count; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can iterate through the collection.
        /// </returns>
        public IEnumerator<Binding> GetEnumerator()
        {
            return this.bindings.GetEnumerator();
        }

        /// <summary>
        /// Filters a collection to return only bindings of a given endpoint.
        /// </summary>
        /// <param name="endPoint">Endpoint to get bindings for.</param>
        public BindingCollection GetBindings(EndPoint endPoint)
        {
            if (endPoint == null)
            {
                throw new ArgumentNullException("endPoint");
            }
            IPEndPoint ipEndPoint = endPoint as IPEndPoint;
            if (ipEndPoint == null)
            {
                // Non-IP endpoints yield an empty result instead of matching by address or port.
                return new BindingCollection();
            }
            return GetBindings(ipEndPoint.Address, ipEndPoint.Port, null);
        }

        /// <summary>
        /// Filters a collection to return only bindings of a given port number.
        /// </summary>
        /// <param name="port">Port number to get bindings for.</param>
        public BindingCollection GetBindings(int port)
        {
            // Port 0 is rejected, so a filter for port 0 cannot be expressed here.
            if (port <= IPEndPoint.MinPort || port > IPEndPoint.MaxPort)
            {
                throw ExceptionHelper.CreateArgumentException("port", port, "Invalid port.");
            }
            return GetBindings(null, port, null);
        }

        /// <summary>
        /// Filters a collection to return only bindings of a given IP address.
        /// </summary>
        /// <param name="address">IP address to get bindings for.</param>
        public BindingCollection GetBindings(IPAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            return GetBindings(address, -1, null);
        }

        /// <summary>
        /// Filters a collection to return only bindings to a given module.
        /// </summary>
        /// <param name="module">Module to get bindings for.</param>
        public BindingCollection GetBindings(ServerModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            return GetBindings(null, -1, module);
        }
        /// <summary>
        /// Makes a snapshot copy. It shares the Binding objects, but later Add or Remove calls do
        /// not affect it.
        /// </summary>
        internal BindingCollection GetAllBindings()
        {
            var result = new BindingCollection();
            foreach (var item in this.bindings)
            {
                result.bindings.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Null address, negative port or null module means the criterion is not applied. The
        /// criteria are combined with AND.
        /// </summary>
        private BindingCollection GetBindings(IPAddress address, int port, ServerModule module)
        {
            var result = new BindingCollection();
            foreach (var item in this.bindings)
            {
                if (module == null || item.Module == module)
                {
                    // Equals is called on the filter address, so a binding whose address is null
                    // never matches it.
                    if (address == null || address.Equals(item.cyxcp))
                    {
                        if (port < 0 || item.jvrqz == port)
                        {
                            result.bindings.Add(item);
                        }
                    }
                }
            }
            return result;
        }
        private void ThrowReadOnly()
        {
            throw new NotSupportedException("The Bindings collection is read-only. Use Server object's Bind and Unbind methods to modify server bindings.");
        }

        // explicit implementation to allow access only using read-only interface
        void ICollection<Binding>.Add(Binding item)
        {
            ThrowReadOnly();
        }
        void ICollection<Binding>.Clear()
        {
            ThrowReadOnly();
        }
        bool ICollection<Binding>.Contains(Binding item)
        {
            return this.bindings.Contains(item);
        }
        /// <summary>
        /// Copying is read-only, so it stays available even though the collection rejects changes.
        /// </summary>
        void ICollection<Binding>.CopyTo(Binding[] array, int arrayIndex)
        {
            this.bindings.CopyTo(array, arrayIndex);
        }
        bool ICollection<Binding>.IsReadOnly
        {
            get { return true; }
        }
        bool ICollection<Binding>.Remove(Binding item)
        {
            ThrowReadOnly();
            return false;
        }
        #endregion

        #region IEnumerable implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        private readonly List<Binding> bindings;
    }
}
