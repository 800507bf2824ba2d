/*
 * Supplies handshake transition functions and a completion check. Each factory returns a delegate
 * that takes an input, the current state and the context, and moves back to HandshakeState.Initial
 * with zero or one outgoing result. The discard flags decide whether pending outgoing data in the
 * context is dropped first.
 */
using System;
using System.Linq;

namespace TlsCore
{
    internal static class HandshakeSteps
    {
        /// <summary>
        /// The discard flag is captured by the delegate, so one factory call fixes the behaviour
        /// for every later invocation.
        /// </summary>
        public static Func<TlsAlert, HandshakeState, TlsContext, Transition<HandshakeState, Result<TlsOutgoingMessage>>> SendAlert(bool discard)
        {
            return delegate(TlsAlert alert, HandshakeState state, TlsContext context)
            {
                // Wrapping the alert as a failure sends it down the error path instead of
                // producing a message to send.
                TlsFailure failure = new TlsFailure(alert);
                if (discard)
                {
                    context.DiscardOutgoingData();
                }
                return Transition.Single<Result<TlsOutgoingMessage>, HandshakeState>(HandshakeState.Initial, Result.Failure<TlsOutgoingMessage>(failure));
            };
        }

        public static Func<TlsRequest, HandshakeState, TlsContext, Transition<HandshakeState, Result<TlsOutgoingMessage>>> CollectRequest()
        {
            return delegate(TlsRequest request, HandshakeState state, TlsContext context)
            {
                HandshakeSession session = context.Session as HandshakeSession;
                RequestBatchMessage batch = session as RequestBatchMessage;
                // The request is added to the batch before the attempt check, so it stays in the
                // batch even when the session is then aborted.
                batch.Requests.Add(request);
                // For example, with AttemptCount 2 the session is aborted and nothing is emitted;
                // with 0 or 1 the whole batch goes out as one successful message.
                if (session.AttemptCount > 1)
                {
                    session.Abort();
                    return Transition.Many<Result<TlsOutgoingMessage>, HandshakeState>(HandshakeState.Initial, Enumerable.Empty<Result<TlsOutgoingMessage>>());
                }
                return Transition.Single<Result<TlsOutgoingMessage>, HandshakeState>(HandshakeState.Initial, Result.Success<TlsOutgoingMessage>(batch));
            };
        }

        public static Func<TlsMessage, HandshakeState, TlsContext, Transition<HandshakeState, Result<TlsOutgoingMessage>>> SendSessionMessage(bool discard)
        {
            return delegate(TlsMessage response, HandshakeState state, TlsContext context)
            {
                // The session itself becomes the outgoing message, and the incoming response is
                // not read.
                ServerResponseMessage sessionMessage = context.Session as ServerResponseMessage;
                TlsOutgoingMessage outgoing = sessionMessage;
                if (discard)
                {
                    context.DiscardOutgoingData();
                }
                return Transition.Single<Result<TlsOutgoingMessage>, HandshakeState>(HandshakeState.Initial, Result.Success<TlsOutgoingMessage>(outgoing));
            };
        }

        public static bool IsResponseComplete(Result<TlsMessage> response, TlsContext context)
        {
            // For a failure, the error's WaitToRead flag decides whether the response counts as
            // complete.
            if (response.IsError)
            {
                return response.Error.WaitToRead;
            }
            TlsMessage value = response.Value;
            // Only a TLS 1.3 ServerHello completes the response here, unlike IsFinalResponse,
            // which accepts TLS 1.2. Other versions and message types return false.
            if (value.MessageType == TlsMessageType.ServerHello)
            {
                return value.Version == TlsVersion.Tls1_3;
            }
            return false;
        }
    }
}
