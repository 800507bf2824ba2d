namespace jalleza {

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// This structure represents a result of the operation that can be either a value or an error (or more).
    /// All fields are in file-private.
    /// </summary>
    /// <typeparam name="T0"> The type of the result the same as in<see cref="dexdl{TL,TR}" />. </typeparam>
    [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", "SA1642:ConstructorSummaryDocumentationMustBeginWithStandardText", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1602:EnumerationItemsMustBeDocumented", Justification = "Reviewed.")]
    internal struct skwur<T0> : IEquatable<skwur<T0>> {

        /// <summary>
        /// A default(skwur) has hasError set to false, so it reads as holding a value equal to
        /// default(T0), not as an error.
        /// </summary>
        [hzafr]
        private T0 storedValue;
        [hzafr]
        private zmviz storedError;
        [hzafr]
        private bool hasError;
        private const string ErrorFormat = "Error - {0}";
        private const string ValueFormat = "Value - {0}";
        private const string UninitializedMessage = "Detected use of the uninitialized instance of the Tls13result.";
        private const string NoValueMessage = "Tls13Result does not have value.";
        private const string NoErrorMessage = "Tls13Result does not have error.";

        public skwur(zmviz error) : this() {
            // A null error is rejected, so an error result always holds a non-null error.
            if (ReferenceEquals(error, null))
                throw new ArgumentNullException("error");

            this.storedError = error;
            this.hasError = true;
        }

        /// <summary>
        /// A null value is allowed; only the error must be non-null.
        /// </summary>
        public skwur(T0 value) : this() {
            this.storedValue = value;
            this.hasError = false;
        }

        /// <summary>
        /// Gets the value of the <see cref="skwur{T}"/> or throws exception.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown if the instance of the <see cref="skwur{T}"/> contains error.
        /// </exception>
        public T0 sxdnw {
            get {
                if (!vyrhx)
                    throw new InvalidOperationException(NoValueMessage);
                return this.storedValue;
            }
        }

        /// <summary>
        /// Gets the error of the <see cref="skwur{T}"/> or throws exception.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// THrown if the instance of the <see cref="skwur{T}"/> contains result.
        /// </exception>
        public zmviz hplii {
            get {
                if (!pjqil)
                    throw new InvalidOperationException(NoErrorMessage);
                return storedError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance of <see cref="skwur{T}"/> has error. 
        /// </summary>
        public bool pjqil {
            get { return hasError; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance of <see cref="skwur{T}"/> has value. 
        /// </summary>
        public bool vyrhx {
            get { return !hasError; }
        }

        /// <inheritdoc cref="dexdl{TL,TR}.iuhbj{TRResult}(nuenz{TL,TRResult},nuenz{TR,TRResult})" />
        public TR gfthy<TR>(nuenz<zmviz, TR> onError, nuenz<T0, TR> onValue) {
            // Exactly one callback runs, chosen by hasError.
            return pjqil ? onError(hplii) : onValue(sxdnw);
        }

        /// <inheritdoc cref="dexdl{TL,TR}.nwlep(System.Action{TL},System.Action{TR})" />
        public void cqvtb(Action<zmviz> onError, Action<T0> onValue) {
            // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression
            if (pjqil) {
                onError(hplii);
            }
            else {
                onValue(sxdnw);
            }
        }

        /// <summary>
        /// Creates an instance of the <see cref="skwur"/> from the '<see cref="zmviz">Rebex.Net.Tls13.result</see>'.
        /// </summary>
        /// <param name="error"></param>
        /// <returns>An instance of the '<see cref="skwur"/>'.</returns>
        public static implicit operator skwur<T0>(zmviz error) {
            return new skwur<T0>(error);
        }

        /// <summary>
        /// Creates an instance of the <see cref="skwur"/> from the '<see cref="T0"/>'.
        /// </summary>
        /// <param name="result"></param>
        /// <returns>An instance of the '<see cref="skwur"/>'.</returns>
        public static implicit operator skwur<T0>(T0 result) {
            return new skwur<T0>(result);
        }

        /// <summary>
        /// Creates an instance of the <see cref="skwur"/> from the '<see cref="dexdl{TL,TR}">Either{Result, T0}</see>'.
        /// </summary>
        /// <param name="either"></param>
        /// <returns>An instance of the '<see cref="skwur"/>'.</returns>
        public static implicit operator skwur<T0>(dexdl<zmviz, T0> either) {
            // dexdl is a reference type, so a null argument has to be checked here.
            if (either == null)
                throw new ArgumentNullException("either");

            return either.apzme(error => new skwur<T0>(error), value => value);
        }

        /// <summary>
        /// Converts an instance of the <see cref="skwur"/> to the '<see cref="dexdl{TL,TR}">Either{Result, T0}</see>'.
        /// </summary>
        /// <param name="tls13Result">An instance of the <see cref="skwur"/>.</param>
        /// <returns>An instance of the '<see cref="skwur"/>'.</returns>
        public static implicit operator dexdl<zmviz, T0>(skwur<T0> tls13Result) {
            // The value branch relies on an implicit conversion from T0 to dexdl.
            return tls13Result.gfthy<dexdl<zmviz, T0>>(error => new dexdl<zmviz, T0>(error), value => value);
        }

        /// <inheritdoc cref="object.Equals(object)" />
        public override bool Equals(object obj) {
            // ReSharper disable once PossibleInvalidOperationException
            return obj != null && (obj.GetType() == GetType()) && Equals((skwur<T0>)obj);
        }

        /// <inheritdoc cref="IEquatable{T}.Equals(T)" />
        public bool Equals(skwur<T0> other) {
            // The error flags are compared first, so an error result never equals a value result.
            return hasError == other.hasError && (hasError
                ? Equals(storedError, other.storedError)
                : EqualityComparer<T0>.Default.Equals(storedValue, other.storedValue));
        }

        /// <inheritdoc cref="object.GetHashCode()" />
        public override int GetHashCode() {
            // Both fields go into the hash, even though Equals compares only one of them.
            return (EqualityComparer<T0>.Default.GetHashCode(storedValue) * 397)
                ^ ((storedError != null) ? storedError.GetHashCode() : 0);
        }

        public static bool operator ==(skwur<T0> left, skwur<T0> right) {
            // Calls the static object.Equals, which boxes both sides and then uses the typed
            // Equals.
            return Equals(left, right);
        }

        public static bool operator !=(skwur<T0> left, skwur<T0> right) {
            return !Equals(left, right);
        }

        /// <inheritdoc cref="object.ToString()" />
        public override string ToString() {
            return gfthy(error => apdrl.kmceu(ErrorFormat, error), value => apdrl.kmceu(ValueFormat, (object)value));
        }
    }
}
