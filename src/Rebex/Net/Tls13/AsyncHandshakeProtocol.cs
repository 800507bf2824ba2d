/*
 * Builds the send step that the TLS 1.3 handshake state machine uses to write protocol output to a
 * channel. Create checks its arguments and returns a wrapper that passes every call through
 * AsyncGuard.Track with the event's timeout and cancellation. The first call runs a selector
 * lambda that picks a sender once, builds the SendContext and rebinds the shared delegate
 * variable, so later calls go straight to the chosen sender. Both senders write
 * ProtocolOutputBuffer, log the sent record at debug level and return the next state result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Rebex.Net.Tls13
{
    internal static class AsyncHandshakeProtocol
    {
        public static Func<TlsEventArgs, SendContext, CancellationToken,
            Task<StateResult<SendContext, TlsMachineResponse>>> Create(
            DataChannel sendChannel, Log logger)
        {
            if (sendChannel == null)
            {
                throw new ArgumentNullException(nameof(sendChannel));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            // Assigned null first so the lambda below can refer to and overwrite it; the returned
            // wrapper captures the same variable, so the overwrite changes what every later call
            // runs.
            Func<TlsEventArgs, SendContext, CancellationToken, Task<StateResult<SendContext, TlsMachineResponse>>> handshakeProtocolAction = null;

            // The context argument is ignored on this first call; the lambda builds its own
            // SendContext from the channel and logger captured by Create.
            handshakeProtocolAction = (tlsEventArgs, unusedContext, token) =>
            {
                DestinationChannel asyncOperationResultChannel = null;

                // With async channels disabled the result channel stays null, which forces the
                // SendAsync path below.
                if (ChannelOptions.AsyncChannelsEnabled)
                {
                    // An AttachedChannel is asked for a DestinationChannel first; if it has none,
                    // or is not attached, sendChannel itself is tried as a DestinationChannel.
                    AttachedChannel attachedChannel = sendChannel as AttachedChannel;

                    if (attachedChannel != null)
                    {
                        asyncOperationResultChannel = attachedChannel.GetChannel<DestinationChannel>();
                    }

                    if (asyncOperationResultChannel == null)
                    {
                        asyncOperationResultChannel = sendChannel as DestinationChannel;
                    }
                }

                if (asyncOperationResultChannel != null)
                {
                    handshakeProtocolAction = HandshakeProtocolSendActionWriteAsync;
                }
                else
                {
                    handshakeProtocolAction = HandshakeProtocolSendActionAsync;
                }

                // The constructor rejects a null logger or channel but accepts a null result
                // channel, which is the SendAsync case.
                SendContext context = new SendContext(logger, sendChannel, asyncOperationResultChannel);

                return handshakeProtocolAction(tlsEventArgs, context, token);
            };

            // The wrapper reads handshakeProtocolAction on each call, so only the first call goes
            // through the selector and every later call reaches the selected sender directly.
            return (tlsEventArgs, context, token) =>
                AsyncGuard.Track(handshakeProtocolAction(tlsEventArgs, context, token), tlsEventArgs.Timeout, tlsEventArgs.Cancellation);
        }

        private static async Task<StateResult<SendContext, TlsMachineResponse>> HandshakeProtocolSendActionAsync(
            TlsEventArgs tlsEventArgs,
            SendContext context,
            CancellationToken token)
        {
            ArraySlice<byte> sendBytes = tlsEventArgs.ProtocolOutputBuffer;

            if (sendBytes.IsEmpty)
            {
                StateResults.Next<TlsMachineResponse, SendContext>(context, tlsEventArgs);
            }

            // ConfigureAwait(false) lets the continuation that logs and returns run without
            // resuming on the captured synchronization context.
            await AsyncExtensions.ConfigureAwait(ChannelExtensions.SendAsync(context.SendChannel, sendBytes), false);

            LogProcessed(context.Log, tlsEventArgs);

            return StateResults.Next<TlsMachineResponse, SendContext>(context, tlsEventArgs);
        }

        private static async Task<StateResult<SendContext, TlsMachineResponse>>
            HandshakeProtocolSendActionWriteAsync(TlsEventArgs tlsEventArgs, SendContext context,
                CancellationToken token)
        {
            ArraySlice<byte> sendBytes = tlsEventArgs.ProtocolOutputBuffer;

            if (sendBytes.IsEmpty)
            {
                StateResults.Next<TlsMachineResponse, SendContext>(context, tlsEventArgs);
            }

            DestinationChannel asyncOperationResultChannel = context.AsyncOperationResultChannel;

            // WriteAsync returns how many bytes it accepted, which can be fewer than offered.
            int sent = await asyncOperationResultChannel.WriteAsync((ArraySegment<byte>) sendBytes);

            // Repeats until the running total reaches the buffer length; for 100 bytes with a
            // first write of 60, one more pass writes Slice(60), the remaining 40.
            while (sent < sendBytes.Count)
            {
                // The offset is the running total into the original buffer, so each pass writes
                // only the bytes that have not been sent yet.
                sent += await asyncOperationResultChannel.WriteAsync((ArraySegment<byte>) sendBytes.Slice(sent));
            }

            LogProcessed(context.Log, tlsEventArgs);

            return StateResults.Next<TlsMachineResponse, SendContext>(context, tlsEventArgs);
        }

        /// <summary>
        /// Does nothing unless debug logging is on; otherwise writes one line naming the record
        /// type and, when State holds a matching object, the alert text or handshake message type;
        /// other payload types log nothing.
        /// </summary>
        private static void LogProcessed(Log logger,
            TlsEventArgs tlsEventArgs)
        {
            if (!LogExtensions.IsEnabled(logger, LogLevel.Debug))
            {
                return;
            }

            switch (tlsEventArgs.PayloadType)
            {
                case RecordProtocolContentType.ChangeCipherSpec:
                    logger.Write(LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was sent.");
                    break;

                case RecordProtocolContentType.Alert:
                    // State may be empty or hold another type; the as-cast then yields null and a
                    // generic line is written instead.
                    Alert alert = tlsEventArgs.State.GetValueOrDefault(null) as Alert;

                    if (alert == null)
                    {
                        logger.Write(LogLevel.Debug, "TLS", "Alert:Alert was sent.");

                        break;
                    }

                    if (LogExtensions.IsEnabled(logger, LogLevel.Debug))
                    {
                        LogExtensions.Write(logger, LogLevel.Debug, "TLS", "Alert:{0} was sent.", alert.ToStringEx());
                    }

                    break;

                case RecordProtocolContentType.Handshake:
                    HandshakeMessage handshakeMessage = tlsEventArgs.State.GetValueOrDefault(null) as HandshakeMessage;

                    if (handshakeMessage == null)
                    {
                        logger.Write(LogLevel.Debug, "TLS", "HandshakeMessage:HandshakeMessage was sent.");

                        break;
                    }

                    if (LogExtensions.IsEnabled(logger, LogLevel.Debug))
                    {
                        LogExtensions.Write(logger, LogLevel.Debug, "TLS", "HandshakeMessage:{0} was sent.",
                            handshakeMessage.MessageType);
                    }

                    break;
            }
        }

        /// <summary>
        /// Bundles what a sender needs: the logger, the send channel and the optional
        /// DestinationChannel. Initialized is false in a default instance and true only after the
        /// constructor ran.
        /// </summary>
        internal struct SendContext
        {
            [NoFieldOrPropertyInitialization] public Log Log;

            [NoFieldOrPropertyInitialization] public DataChannel SendChannel;

            [NoFieldOrPropertyInitialization] public DestinationChannel AsyncOperationResultChannel;

            [NoFieldOrPropertyInitialization] public bool Initialized;

            public SendContext(Log log, DataChannel sendChannel, DestinationChannel asyncOperationResultChannel)
            {
                if (log == null)
                {
                    throw new ArgumentNullException(nameof(log));
                }

                if (sendChannel == null)
                {
                    throw new ArgumentNullException(nameof(sendChannel));
                }

                Log = log;
                SendChannel = sendChannel;
                AsyncOperationResultChannel = asyncOperationResultChannel;
                Initialized = true;
            }
        }
    }
}
