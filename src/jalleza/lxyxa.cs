/*
 * Exception type whose public constructors all pass the base class one shared default alert of
 * level jminv and description ueeun, the pair zmviz.nrqta also builds for results, so a thrown
 * lxyxa and a returned nrqta result report the same alert.
 */
namespace jalleza {

    using System.Runtime.Serialization;

    using dvupr = Rebex.Net.Tls13.AlertProtocol.AlertDescription;

    /// <summary>
    /// The exception reporting that the received message is not valid (fails a cryptogram verification).
    /// </summary>
    internal class lxyxa : Rebex.Net.Tls13.Tls13Exception {
        [hzafr]
        private static fgfsd<vrbsy> defaultAlert = new vrbsy(fpscm.jminv, dvupr.ueeun);

        public lxyxa() : base(GetDefaultAlert()) {
        }

        public lxyxa(string message) : base(message, GetDefaultAlert()) {
        }

        public lxyxa(string message, System.Exception innerException) : base(message, innerException, GetDefaultAlert()) {
        }

        protected lxyxa(SerializationInfo info, StreamingContext context) : base(info, context) {
        }

        /// <summary>
        /// Overrides the base foyxl with anxna so handlers can tell this case apart by Type.
        /// </summary>
        public override bznbn Type {
            get { return bznbn.anxna; }
        }

        private static fgfsd<vrbsy> GetDefaultAlert() {
            return defaultAlert;
        }
    }
}
