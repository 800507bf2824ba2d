/*
 * Exception type whose public constructors all pass the base class one shared default alert, built
 * once from level jminv and description xjybe, the same pair zmviz.tgdpt builds, so callers supply
 * only a message or an inner exception.
 */
namespace jalleza {

    using System.Runtime.Serialization;

    using dvupr = Rebex.Net.Tls13.AlertProtocol.AlertDescription;

    /// <summary>
    /// It is supplied when an error occurs during handshake protocol.
    /// </summary>
    internal class fymfq : Rebex.Net.Tls13.Tls13Exception {
        [hzafr]
        private static fgfsd<vrbsy> defaultAlert = new vrbsy(fpscm.jminv, dvupr.xjybe);

        public fymfq() : base(GetDefaultAlert()) {
        }

        public fymfq(string message) : base(message, GetDefaultAlert()) {
        }

        public fymfq(string message, System.Exception innerException) : base(message, innerException, GetDefaultAlert()) {
        }

        protected fymfq(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        /// <summary>
        /// Returns oagkv rather than the base foyxl, so handlers can branch on Type instead of on
        /// the class.
        /// </summary>
        public override bznbn Type {
            get { return bznbn.oagkv; }
        }

        private static fgfsd<vrbsy> GetDefaultAlert() {
            return defaultAlert;
        }
    }
}
