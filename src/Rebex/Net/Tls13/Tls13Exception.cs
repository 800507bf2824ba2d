namespace Rebex.Net.Tls13 {

    using System;
    using System.Runtime.Serialization;

    using jalleza;

    /// <summary>
    /// The generic exception for all TLS 1.3 exceptions.
    /// </summary>
    internal class Tls13Exception : TlsException {
        private fgfsd<vrbsy> tls13Alert;

        /// <inheritdoc cref="TlsException(string,fgfsd{vrbsy})"/>
        public Tls13Exception() : this(fgfsd<vrbsy>.qpudl) { }

        /// <inheritdoc cref="TlsException(string,fgfsd{vrbsy})"/>
        public Tls13Exception(fgfsd<vrbsy> alert) : this(string.Empty, null, alert) { }

        /// <inheritdoc cref="TlsException(string,fgfsd{vrbsy})"/>
        public Tls13Exception(string message) : this(message, fgfsd<vrbsy>.qpudl) { }

        /// <inheritdoc cref="TlsException(string,fgfsd{vrbsy})"/>
        public Tls13Exception(string message, fgfsd<vrbsy> alert) : this(message, null, alert) { }

        /// <inheritdoc cref="TlsException(string,fgfsd{vrbsy})"/>
        public Tls13Exception(string message, Exception innerException)
            : this(message, innerException, fgfsd<vrbsy>.qpudl) { }

        /// <summary>
        /// Constructor with <see cref="Tls13Alert"/> parameter.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">Inner exception.</param>
        /// <param name="alert">TLS 1.3 alert.</param>
        public Tls13Exception(
            string message,
            Exception innerException,
            fgfsd<vrbsy> alert) : base(message, innerException) {
            // The alert is stored even when it is empty; the status fields below are set only when
            // an alert is present.
            Tls13Alert = alert;

            if (alert.hzeyb) {
                // Reading the value here is valid only because hzeyb was checked on the line
                // above.
                var alertValue = alert.iwipu();

                // ReSharper disable once PossibleInvalidOperationException
                efgdc = new jalleza.woowf(
                    (byte)alertValue.iyehp,
                    (byte)alertValue.dcsla);
                // koztl takes the result of the alert's hiouj() check.
                koztl = alertValue.hiouj();
                // Only exceptions that carry an alert get the OperationFailure status.
                Status = NetworkSessionExceptionStatus.OperationFailure;
            }
        }

        protected Tls13Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public virtual bznbn Type {
            get { return bznbn.foyxl; }
        }

        /// <summary>
        /// Gets the alert when connection was closed due to an error.
        /// </summary>
        public fgfsd<vrbsy> Tls13Alert {
            get { return this.tls13Alert; }
            private set { this.tls13Alert = value; }
        }

        public static Tls13Exception CreateTimeoutTls13Exception(Exception currentException) {
            // Gets no alert and has the status Timeout instead of OperationFailure.
            return new Tls13Exception(
                "The operation was not completed within the specified time limit.",
                currentException) { Status = NetworkSessionExceptionStatus.Timeout };
        }

        /// <summary>
        /// Creates an instance of <see cref="Tls13Exception"/>.
        /// </summary>
        /// <param name="message">Error info.</param>
        /// <param name="currentException">
        /// Wrapped exception which will be returned as <see cref="Exception.InnerException"/>.
        /// </param>
        /// <returns></returns>
        public static Tls13Exception CreateGeneralTls13Exception(string message, Exception currentException) {
            return CreateGeneralTls13Exception(message, currentException, fgfsd<vrbsy>.qpudl);
        }

        public static Tls13Exception CreateGeneralTls13Exception(
            string message,
            Exception currentException,
            fgfsd<vrbsy> alert) {
            // A null or empty message is replaced by the generic unexpected-error text, followed
            // by the inner exception's message when there is one.
            return new Tls13Exception(
                string.IsNullOrEmpty(message) ? GetUnexpectedErrorMessage(currentException) : message,
                currentException,
                alert);
        }

        public static Tls13Exception CreateGeneralTls13Exception(Exception innerException) {
            return CreateGeneralTls13Exception(GetUnexpectedErrorMessage(innerException), innerException);
        }

        private static string GetUnexpectedErrorMessage(Exception exception) {
            // With no inner exception, only the generic text is used.
            return (exception == null)
                ? yjvjr.rtjse
                : apdrl.esukn("{0} {1}", yjvjr.rtjse, exception.Message);
        }

        /// <summary>
        /// Converts any exception to TLS 13 exception type, without re-wrapping.
        /// </summary>
        /// <param name="innerException"></param>
        /// <returns></returns>
        public static Tls13Exception WrapAsTls13Exception(Exception innerException) {
            // An exception that is already a Tls13Exception, or any subclass, is returned as it
            // is, so it is never wrapped twice.
            return (innerException as Tls13Exception) ?? CreateGeneralTls13Exception(innerException);
        }
    }
}
