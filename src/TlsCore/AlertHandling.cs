/*
 * Builds a reader that turns a received message holding an alert into a failed result, plus a
 * check for whether a response ends the exchange. The reader reads the payload through a pooled
 * buffer reader, logs the alert, and always returns a failure carrying it.
 */
using System;
using Rebex;

namespace TlsCore
{
    internal static class AlertHandling
    {
        /// <summary>
        /// Both arguments are checked right away, so a null fails when the reader is created and
        /// not on its first use.
        /// </summary>
        public static Func<Result<TlsMessage>, Result<TlsAlert>> CreateAlertReader(IAlertDeserializer deserializer, ILogWriter log)
        {
            if (deserializer == null)
            {
                throw new ArgumentNullException("deserializer");
            }
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            return delegate(Result<TlsMessage> response)
            {
                TlsMessage message = response.Value;
                TlsAlert alert;
                // The pooled reader is disposed as soon as the alert is read, before logging.
                using (BufferReader reader = BufferReaderPool.Instance.Wrap(message.Payload))
                {
                    alert = deserializer.Deserialize(reader);
                }
                AlertHandling.LogAlert(log, alert);
                // Even an alert that was read successfully is reported as a failure, carrying the
                // alert and no exception.
                return Result.Failure<TlsAlert>(new TlsFailure((Optional<TlsAlert>)alert, Optional<Exception>.None, true));
            };
        }

        private static void LogAlert(ILogWriter log, TlsAlert alert)
        {
            // The description text is built only when Debug logging is enabled; the Verbose call
            // below is always made.
            if (LogHelper.IsEnabled(log, LogLevel.Debug))
            {
                LogHelper.Write(log, LogLevel.Debug, "TLS", "Alert:{0} was received.", alert.AlertDescription());
            }
            LogHelper.Write(log, LogLevel.Verbose, "TLS", "Received {0}.", alert);
        }

        public static bool IsFinalResponse(Result<TlsMessage> response, TlsContext context)
        {
            // Any failure counts as final; a success is final only when it is a TLS 1.2
            // ServerHello.
            return response.Match<bool>((TlsFailure x) => true, (TlsMessage x) => x.MessageType == TlsMessageType.ServerHello && x.Version == TlsVersion.Tls1_2);
        }
    }
}
