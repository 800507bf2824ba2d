/*
 * Turns any exception raised while handling a TLS request into a handled result returned as a
 * ResultPack. Each branch logs the error with the request, releases the request's cached payload
 * and returns. A Tls13Exception keeps its alert, a Tls13InternalException is wrapped as a
 * TlsInternalErrorException, and any other exception goes through the implicit conversion to
 * Tls13ExceptionHandled.
 */
using System;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Class <c>ExceptionHandler</c>.
    /// </summary>
    internal class ExceptionHandler
    {
        public const string ErrorPartialResult = "Request processed only partially by dataflow ({0}).";

        public const string ErrorProcessingRequest =
            "An error occurred during processing request: {0}\n{1}";

        public static ResultPack<TOutput> HandleExceptionHandshakeProtocol<TOutput>(Exception e,
            TlsRequest request,
            Log logger)
        {
            // Tls13Exception
            if (e is Tls13Exception tls13Exception)
            {
                // Logging comes before DisposeCachedPayload, so the request is written to the log
                // before its cached payload is released.
                LogProcessed(logger, e, request);

                Tls13ExceptionHandled exHandled = new Tls13ExceptionHandled(tls13Exception.Tls13Alert, tls13Exception, false);

                request.DisposeCachedPayload(tls13Exception);

                return exHandled;
            }

            // Tls13InternalException
            if (e is Tls13InternalException tls13InternalException)
            {
                LogProcessed(logger, tls13InternalException, request);

                Tls13ExceptionHandled exHandled = new TlsInternalErrorException(tls13InternalException.Message, tls13InternalException);

                request.DisposeCachedPayload(tls13InternalException);

                return exHandled;
            }

            LogProcessed(logger, e, request);

            // Relies on an implicit conversion from Exception to Tls13ExceptionHandled, and the
            // return relies on another to ResultPack<TOutput>.
            Tls13ExceptionHandled result = e;

            request.DisposeCachedPayload(e);

            return result;
        }

        public static void LogProcessed(Log logger, Exception ex,
            TlsRequest request)
        {
            // The request fills {0} of ErrorProcessingRequest and the exception fills {1} on the
            // next line.
            LogExtensions.Write(logger, LogLevel.Error, "TLS",
                ErrorProcessingRequest, request,
                ex);
        }
    }
}
