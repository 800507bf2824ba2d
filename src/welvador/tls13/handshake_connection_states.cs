/*
 * Defines two server-side handshake states. ServerStartState stores the server configuration
 * message and stays in the same state, then moves to the ServerReceivedClientHello state on
 * ClientHello, reusing one from ExistingStates when it exists. ServerNegotiatedState lets the base
 * class handle the server flight message and then looks at the flight's outgoing messages. If any
 * of them is a CertificateRequest, the next state waits for the client certificate; otherwise it
 * waits for Finished. The outgoing messages from the base transition are kept in the new
 * transition.
 */
using System;
using System.Linq;

namespace welvador.tls13
{
    class ServerStartState : HandshakeConnectionState
    {
        public ServerStartState(TlsHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            TlsMessageSerializer messageSerializer, int tlsConnectionId)
            : base(handshakeConnectionStateFactory, messageSerializer, TlsRole.Server, TlsHandshakeTransitionState.ServerStart, tlsConnectionId, Option<TlsConnectionErrorReason>.None)
        {
        }

        protected override Pipeline<StateTransition> ProcessMessage(TlsServerConfigurationMessage p0)
        {
            return from accepted in GetPipeline(p0)
                   from stored in StoreConfiguration(p0.Configuration)
                   select new StateTransition(this);
        }

        private Pipeline<Unit> StoreConfiguration(TlsServerConfiguration configuration)
        {
            ServerConfiguration = configuration;
            return Unit.Value;
        }

        protected override Pipeline<StateTransition> ProcessMessage(TlsClientHelloMessage p0)
        {
            return from accepted in GetPipeline(p0)
                   let existingState = ExistingStates.SingleOrDefault(s => s.Kind == TlsHandshakeTransitionState.ServerReceivedClientHello)
                   let nextState = existingState ?? HandshakeConnectionStates.Create(this, TlsHandshakeTransitionState.ServerReceivedClientHello, HandshakeConnectionStateFactory)
                   select new StateTransition(nextState);
        }

        public void SetParameters(int keySize, int? ivSize)
        {
            _keySize = keySize;
            _ivSize = ivSize;
        }
    }

    class ServerNegotiatedState : HandshakeConnectionState
    {
        public ServerNegotiatedState(TlsHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            TlsMessageSerializer messageSerializer, HandshakeConnectionState previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, TlsHandshakeTransitionState.ServerNegotiated)
        {
        }

        protected override Pipeline<StateTransition> ProcessMessage(TlsServerFlightMessage p0)
        {
            return from transition in base.ProcessMessage(p0)
                   from nextState in SelectNextState(p0)
                   select new StateTransition(nextState, transition.OutgoingMessages);
        }

        private Pipeline<IHandshakeConnectionState> SelectNextState(TlsServerFlightMessage p0)
        {
            // The outgoing messages come either as a single item or as a collection, checked
            // through IsSingle and IsMany below. If neither holds, no request is found.
            var messages = p0.Result.GetValue().OutgoingMessages;

            // wait for the client certificate only when a certificate request was sent
            bool certificateRequested =
                (messages.IsSingle && messages.Single.Record.Header.HandshakeType == TlsHandshakeType.CertificateRequest)
                || (messages.IsMany && messages.Many.Exists(m => m.Record.Header.HandshakeType == TlsHandshakeType.CertificateRequest));

            IHandshakeConnectionState nextState;
            if (certificateRequested)
            {
                nextState = HandshakeConnectionStates.Create(this, TlsHandshakeTransitionState.ServerWaitForCertificate, HandshakeConnectionStateFactory);
            }
            else
            {
                nextState = HandshakeConnectionStates.Create(this, TlsHandshakeTransitionState.ServerWaitForFinished, HandshakeConnectionStateFactory);
            }

            // Both branches build the next state from this state, so it is created from the
            // current one.
            return Pipeline.Of(nextState);
        }
    }
}
