/*
 * Handles the client's Certificate message on the server side of the TLS 1.3 handshake by chaining
 * GetPipeline, a format check and a choice of next state in a LINQ query over Pipeline. The format
 * check raises an illegal-parameter alert when the certificate request context is not empty. It
 * raises a certificate-required alert when the certificate list is empty but the stored server
 * configuration requires a client certificate. An empty list moves on to waiting for Finished, and
 * a non-empty one moves on to waiting for CertificateVerify.
 */
using System.Linq;

namespace welvador.tls13
{
    class ServerWaitForCertificateState : HandshakeConnectionState
    {
        private const string badContextMessage = "CertificateMessage.CertificateRequestContext should be empty.";
        private const string badCertMessage = "Client certificate is required, but Certificate.CertificateList is empty.";

        public ServerWaitForCertificateState(TlsHandshakeConnectionStateFactory handshakeConnectionStateFactory,
            TlsMessageSerializer messageSerializer, HandshakeConnectionState previousState)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, TlsHandshakeTransitionState.ServerWaitForCertificate)
        {
        }

        protected override Pipeline<StateTransition> ProcessMessage(TlsCertificateMessage p0)
        {
            return from accepted in GetPipeline(p0)
                   from message in ValidateMessageFormat(p0)
                   from nextState in SelectNextState(p0)
                   select new StateTransition(nextState);
        }

        private Pipeline<TlsCertificateMessage> ValidateMessageFormat(TlsCertificateMessage p0)
        {
            if (!p0.CertificateRequestContext.IsEmpty)
            {
                return TlsAlert.IllegalParameter("ServerWaitForCertificateState/validateMessageFormat - " + badContextMessage);
            }

            // certificate is required but not attached
            if (p0.CertificateList.IsEmpty
                && FindMessage<TlsServerConfigurationMessage>(TlsHandshakeType.ServerConfiguration).GetValue().IsClientCertificateRequired())
            {
                return TlsAlert.CertificateRequired("ServerWaitForCertificateState/validateMessageFormat - " + badCertMessage);
            }

            // The message itself is returned, through an implicit conversion to the pipeline type,
            // when neither check fails.
            return p0;
        }

        private Pipeline<IHandshakeConnectionState> SelectNextState(TlsCertificateMessage p0)
        {
            // An empty list means the client sent no certificate, so there is no CertificateVerify
            // to wait for.
            var nextKind = p0.CertificateList.IsEmpty
                ? TlsHandshakeTransitionState.ServerWaitForFinished
                : TlsHandshakeTransitionState.ServerWaitForCertificateVerify;
            return Pipeline.Of(HandshakeConnectionStates.Create(this, nextKind, HandshakeConnectionStateFactory));
        }
    }
}
