/*
 * Error carried by skwur results, holding an optional alert, an optional exception, a message,
 * custom data and a handled flag. Every constructor chains into the five-argument one, which marks
 * the error handled when propagation is requested or the alert's hiouj returns true. Static
 * factories and implicit conversions build common errors with level jminv and a chosen
 * description, and because every property has a private setter, vitdx derives a new instance
 * instead of changing this one.
 */
namespace jalleza {
    using Rebex.Net.Tls13;

    using dvupr = Rebex.Net.Tls13.AlertProtocol.AlertDescription;

    /// <summary>
    /// Better version of result. It handles alerts and exceptions.
    /// </summary>
    /// <remarks>
    /// The '～Alert()' methods is based on the assumption that it is possible only for fatal errors.
    /// </remarks>
    internal class zmviz : System.IEquatable<zmviz> {

        /// <summary>
        /// Created per instance; the constructor and ljniz call duoss on it, and hcvbf reads its
        /// izeap.
        /// </summary>
        private readonly iugju handledFlag;

        private fgfsd<vrbsy> currentAlert;

        private fgfsd<System.Exception> currentException;

        private string currentMessage;

        /// <summary>
        /// Opaque data from callers; repeated vitdx calls turn it into nested two-element object
        /// arrays.
        /// </summary>
        private object currentCustomData;

        public zmviz(vrbsy alert) : this(alert, fgfsd<System.Exception>.qpudl) {
        }

        public zmviz(vrbsy alert, string message) : this(alert, fgfsd<System.Exception>.qpudl, message) {
        }

        public zmviz(vrbsy alert, fgfsd<System.Exception> exception, string message)
            : this(alert, exception, message, isErrorPropagated: false) {
        }

        public zmviz(vrbsy alert, fgfsd<System.Exception> exception) : this(alert, exception, isErrorPropagated: false) {
        }

        public zmviz(fgfsd<vrbsy> alert, fgfsd<System.Exception> exception, string message, bool isErrorPropagated)
            : this(alert, exception, message, isErrorPropagated, customData: null) {
        }

        public zmviz(
            fgfsd<vrbsy> alert,
            fgfsd<System.Exception> exception,
            string message,
            bool isErrorPropagated,
            object customData) {
            handledFlag = new iugju();

            // With no alert the fallback lambda yields false, so only isErrorPropagated can mark
            // the error handled; a present alert decides through hiouj.
            if (isErrorPropagated || alert.mrduh(value => value.hiouj(), () => false)) {
                handledFlag.duoss();
            }

            pnxth = alert;
            xbnnj = exception;
            // rsuyq is only set here, so it is never null afterwards and Equals and ToString need
            // no null-message case.
            rsuyq = message ?? System.String.Empty;
            rffso = customData;
        }

        public zmviz(fgfsd<vrbsy> alert, fgfsd<System.Exception> exception, bool isErrorPropagated)
            : this(alert, exception, System.String.Empty, isErrorPropagated) {
        }

        /// <summary>
        /// Gets already handled error.
        /// </summary>
        public bool hcvbf {
            get { return this.handledFlag.izeap; }
        }

        public fgfsd<vrbsy> pnxth {
            get { return this.currentAlert; }
            private set { this.currentAlert = value; }
        }

        public fgfsd<System.Exception> xbnnj {
            get { return this.currentException; }
            private set { this.currentException = value; }
        }

        public string rsuyq {
            get { return this.currentMessage; }
            private set { this.currentMessage = value; }
        }

        public object rffso {
            get { return this.currentCustomData; }
            private set { this.currentCustomData = value; }
        }

        public bool Equals(zmviz other) {
            if (other == null)
                return false;

            // zmviz defines no == operator, so this is a reference check that returns true for the
            // same instance before any field is compared.
            if (this == other)
                return true;

            // Two errors with identical alert and message still differ when only one of them has
            // been marked handled.
            if (hcvbf != other.hcvbf)
                return false;

            if (!System.Object.Equals(pnxth, other.pnxth))
                return false;

            if (!System.Object.Equals(xbnnj, other.xbnnj))
                return false;

            if (!System.Object.Equals(rsuyq, other.rsuyq))
                return false;

            // Custom data uses its own Equals, so once vitdx has packed data into an object array,
            // two otherwise identical results are unequal unless they share that array.
            return System.Object.Equals(rffso, other.rffso);
        }

        public bool ljniz() {
            // Marks this error handled through the same flag the constructor sets for propagated
            // errors, returning whatever duoss reports.
            return this.handledFlag.duoss();
        }

        public zmviz vitdx(object data) {
            // Copies alert, exception, message and handled state into a new instance; existing
            // data is paired with the new data, so rffso "a" plus "b" gives { "a", "b" } and a
            // further "c" gives { { "a", "b" }, "c" }.
            return new zmviz(pnxth, xbnnj, rsuyq, hcvbf, rffso == null ? data : new object[] { rffso, data });
        }

        #region System.Object members

        /// <inheritdoc/>
        public override bool Equals(object obj) {
            if (obj == null)
                return false;

            if (this == obj)
                return true;

            // The exact type check means an instance of a derived type never equals a plain zmviz,
            // even with equal fields.
            return obj.GetType() == GetType() && Equals((zmviz)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode() {
            // Combines flag, alert, exception and message with multiply-by-397 and XOR; rffso is
            // left out, which still keeps equal instances hashing alike because each hashed field
            // is also compared in Equals.
            return ((((hcvbf.GetHashCode() * 397)
                ^ ((pnxth != null) ? pnxth.GetHashCode() : 0)) * 397)
                ^ ((xbnnj != null) ? xbnnj.GetHashCode() : 0)) * 397
                ^ ((rsuyq != null) ? rsuyq.GetHashCode() : 0);
        }

        /// <inheritdoc/>
        public override string ToString() {
            // A missing exception prints as <None> through mrduh's fallback.
            return apdrl.xrqkm(
                "Alert: {0}, Exception: {1}, IsErrorPropagated: {2} Message:{3}",
                new object[] {
                    pnxth,
                    xbnnj.mrduh(exception => exception.Message, () => "<None>"),
                    hcvbf,
                    rsuyq
                });
        }

        #endregion

        /// <summary>
        /// Solves the following code:
        /// from result resultPl = new Result(
        ///     alert: new Alert(AlertLevel.Fatal, AlertDescription.UnrecognizedName)
        /// )
        /// result resultCl = resultPl;
        /// </summary>
        /// <param name="alert">the alert</param>
        /// <returns>
        /// The new instance of _result_.
        /// The <see cref="zmviz.hcvbf"/> property is set to false.
        /// </returns>
        public static implicit operator zmviz(vrbsy alert) {
            // Lets code pass a bare vrbsy where a zmviz is expected; no exception or message is
            // attached.
            return new zmviz(alert);
        }

        /// <summary>
        /// Solves the following code:
        /// from result resultPl = ArgumentException("argumentName")
        /// result resultCl = resultPl
        /// </summary>
        /// <param name="exception">the exception</param>
        /// <returns>
        /// The new instance of _result_.
        /// The <see cref="zmviz.hcvbf"/> property is set to false.
        /// The <see cref="zmviz.pnxth"/> property is set to 'Alert(AlertLevel.Fatal, AlertDescription.InternalError)' .
        /// </returns>
        public static implicit operator zmviz(System.Exception exception) {
            // Every exception, whatever its type, is mapped to level jminv with description vkldl.
            return new zmviz(
                new vrbsy(fpscm.jminv, dvupr.vkldl),
                exception);
        }

        public static zmviz pkrhh(fgfsd<System.Exception> exception) {
            // Same mapping as the conversion, but takes an optional exception so callers can pass
            // qpudl.
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.vkldl), exception);
        }

        /// <summary>
        /// This and the other parameterless factories below forward to their message variant with
        /// an empty string, so each differs from it only in the message.
        /// </summary>
        public static zmviz yyhxi() {
            return tgdpt(System.String.Empty);
        }

        public static zmviz cjcpe() {
            return kdgzv(System.String.Empty);
        }

        public static zmviz bpmoy() {
            return vcyfj(System.String.Empty);
        }

        public static zmviz ixwxa() {
            return imlvk(System.String.Empty);
        }

        public static zmviz imlvk(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.uegyb), fgfsd<System.Exception>.qpudl, message);
        }

        public static zmviz vgqsk() {
            return nrqta(System.String.Empty);
        }

        public static zmviz nrqta(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.ueeun), fgfsd<System.Exception>.qpudl, message);
        }

        public static zmviz wbmuh() {
            return nnlyj(System.String.Empty);
        }

        public static zmviz nnlyj(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.ueofy), fgfsd<System.Exception>.qpudl, message);
        }

        /// <summary>
        /// Uses description ovmbe and keeps the exception for inner detail; hzkhc calls it with
        /// qpudl.
        /// </summary>
        public static zmviz elxir(fgfsd<System.Exception> exception) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.ovmbe), exception);
        }

        public static zmviz hzkhc() {
            return elxir(fgfsd<System.Exception>.qpudl);
        }

        /// <summary>
        /// The three factories here keep the level fixed at jminv and let the caller choose the
        /// description, adding a message and then an exception in turn.
        /// </summary>
        public static zmviz ndeeg(dvupr description) {
            return new zmviz(new vrbsy(fpscm.jminv, description), fgfsd<System.Exception>.qpudl);
        }

        public static zmviz hsvdj(string message, dvupr description) {
            return new zmviz(new vrbsy(fpscm.jminv, description), fgfsd<System.Exception>.qpudl, message);
        }

        public static zmviz azqcn(string message, dvupr description, fgfsd<System.Exception> exception) {
            return new zmviz(new vrbsy(fpscm.jminv, description), exception, message);
        }

        public static zmviz tgdpt(string message) {
            // Goes through the two-argument alert-and-message constructor, which supplies qpudl as
            // the exception, so the result matches the three-argument form used by imlvk.
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.xjybe), message);
        }

        internal static zmviz kdgzv(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.dcwkf), fgfsd<System.Exception>.qpudl, message);
        }

        public static zmviz vcyfj(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.vbjiz), fgfsd<System.Exception>.qpudl, message);
        }

        public static zmviz tygjn() {
            return phgez(System.String.Empty);
        }

        public static zmviz phgez(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.ccsbg), message);
        }

        public static zmviz phxgt() {
            return fmkis(System.String.Empty);
        }

        public static zmviz fmkis(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.eqsqb), message);
        }

        public static zmviz wlrvv() {
            return zhtum(System.String.Empty);
        }

        public static zmviz zhtum(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.devdu), message);
        }

        public static zmviz firpf() {
            return abxcm(System.String.Empty);
        }

        public static zmviz abxcm(string message) {
            return new zmviz(new vrbsy(fpscm.jminv, dvupr.wvitu), message);
        }

        public static zmviz igciw(string message, dvupr description, string exceptionMessage = null) {
            // One alert instance feeds both the result and the embedded Tls13Exception, so that
            // exception's Tls13Alert matches pnxth; exceptionMessage falls back to message when
            // null, and the exception is stored, not thrown.
            var alert = new vrbsy(fpscm.jminv, description);
            return new zmviz(
                alert,
                new Tls13Exception(exceptionMessage ?? message, alert),
                message);
        }
    }
}
