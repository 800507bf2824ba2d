namespace jalleza {

    using System.Runtime.Serialization;

    /// <summary>
    /// Exception is being returned when the system socket read operation returns zero length.
    /// </summary>
    internal class pjvab : Rebex.Net.Tls13.Tls13Exception {

        /// <summary>
        /// Has no alert, so the base class leaves the status unchanged.
        /// </summary>
        public pjvab() : base(yjvjr.fzeyj, fgfsd<vrbsy>.qpudl) {
        }

        public pjvab(string message) : base(message, fgfsd<vrbsy>.qpudl) {
        }

        public pjvab(string message, System.Exception innerException)
            : base(message, innerException, fgfsd<vrbsy>.qpudl) {
        }

        protected pjvab(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        /// <summary>
        /// The type value lets callers tell a closed receive channel apart from other TLS errors.
        /// </summary>
        public override bznbn Type {
            get { return bznbn.ofxmq; }
        }
    }
}
