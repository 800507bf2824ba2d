/*
 * Tls13Exception subclass whose constructors forward unchanged to the matching base constructors;
 * it adds no default alert and no Type override, so Type stays foyxl.
 */
namespace jalleza {

    using System;
    using System.Runtime.Serialization;

    using Rebex.Net;
    using Rebex.Net.Tls13;

    internal class mzxgl : Tls13Exception {

        public mzxgl() : base() {
        }

        public mzxgl(fgfsd<vrbsy> alert) : base(alert) {
        }

        public mzxgl(string message) : base(message) {
        }

        public mzxgl(string message, fgfsd<vrbsy> alert) : base(message, alert) {
        }

        public mzxgl(string message, Exception innerException, fgfsd<vrbsy> alert) : base(message, innerException, alert) {
        }

        public mzxgl(string message, Exception innerException) : base(message, innerException) {
        }

        public mzxgl(string message, Exception innerException, NetworkSessionExceptionStatus status)
            : base(message, innerException) {
            // Assigned after the base constructor has run, so the caller's status replaces
            // whatever Status the base set from its arguments.
            Status = status;
        }

        protected mzxgl(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
