/*
 * Bundles four references (a wajqj channel, an ISocket, an existing TlsSocket and an eimhb
 * factory) so they can be passed together as one object. The constructor requires all four to be
 * non-null, and the setters are private, so the values stay fixed for the life of the object.
 */
using Rebex.Security.Certificates;
using System;

namespace jalleza
{
    /// <summary>
    /// Each property below simply returns the reference given to the constructor.
    /// </summary>
    internal class TlsSocketSwitchContext
    {
        private wajqj lowerLayerChannel;
        private Rebex.Net.ISocket socket;
        private Rebex.Net.TlsSocket oldTlsSocket;
        private eimhb entryNodesFactory;

        public TlsSocketSwitchContext(wajqj lowerLayerChannel, Rebex.Net.ISocket socket, Rebex.Net.TlsSocket oldTlsSocket, eimhb entryNodesFactory)
        {
            // All four checks run before any property is set, so a null argument throws before
            // anything is stored.
            if (lowerLayerChannel == null)
            {
                throw new ArgumentNullException("lowerLayerChannel");
            }

            if (socket == null)
            {
                throw new ArgumentNullException("socket");
            }

            if (oldTlsSocket == null)
            {
                throw new ArgumentNullException("oldTlsSocket");
            }

            if (entryNodesFactory == null)
            {
                throw new ArgumentNullException("entryNodesFactory");
            }

            this.LowerLayerChannel = lowerLayerChannel;
            this.Socket = socket;
            this.OldTlsSocket = oldTlsSocket;
            this.EntryNodesFactory = entryNodesFactory;
            return;
        }

        public wajqj LowerLayerChannel
        {
            get
            {
                return this.lowerLayerChannel;
            }
            private set
            {
                this.lowerLayerChannel = value;
                return;
            }
        }

        public Rebex.Net.ISocket Socket
        {
            get
            {
                return this.socket;
            }
            private set
            {
                this.socket = value;
                return;
            }
        }

        public Rebex.Net.TlsSocket OldTlsSocket
        {
            get
            {
                return this.oldTlsSocket;
            }
            private set
            {
                this.oldTlsSocket = value;
                return;
            }
        }

        public eimhb EntryNodesFactory
        {
            get
            {
                return this.entryNodesFactory;
            }
            private set
            {
                this.entryNodesFactory = value;
                return;
            }
        }

    }
}
