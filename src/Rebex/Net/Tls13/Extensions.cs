/*
 * Small value holders for TLS 1.3 record protection and certificate key details.
 * AeadAdditionalData wraps a slice that must be 5 bytes long, and AuthTag wraps a tag whose length
 * must match its declared size. Both structs have a Defined flag that is false in a default
 * instance, and a debug-only Dirty check that faults when it is false. Both convert implicitly to
 * their byte slice. CertificateCrypto records a key algorithm with either a key size or an
 * elliptic curve, with flags saying which one was set.
 */
using System;
using System.Diagnostics;
using Rebex.Security.Cryptography;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Structure <c>AeadAdditionalData</c>.
    /// </summary>
    internal struct AeadAdditionalData : IEquatable<AeadAdditionalData>
    {
        [NoFieldOrPropertyInitialization] private ArraySlice<byte> internalValue;

        [NoFieldOrPropertyInitialization] private bool internalDefined;

        /// <summary>
        /// Initializes a new instance of the <see cref="AeadAdditionalData"/> structure.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <exception cref="ArgumentException">Thrown when supplied parameter is invalid.</exception>
        public AeadAdditionalData(ArraySlice<byte> value)
        {
            // Any other length throws, so a defined instance always holds exactly 5 bytes; the
            // slice is stored as given, not cloned.
            if (value.Length != 5)
            {
                throw new ArgumentException(nameof(value));
            }

            internalValue = value;
            internalDefined = true;
        }

        public bool Defined => internalDefined;

        public ArraySlice<byte> Value => internalValue;

        /// <summary>
        /// Because of Conditional("DEBUG"), calls to Dirty are removed from release builds, so an
        /// undefined value is caught only in debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        public void Dirty()
        {
            if (!Defined)
            {
                TypeExtensions.NotAvailableFault<AeadAdditionalData>();
            }
        }

        /// <summary>
        /// A default instance converts to a default slice, since nothing checks Defined here.
        /// </summary>
        public static implicit operator ArraySlice<byte>(AeadAdditionalData aeadAdditionalData)
        {
            return aeadAdditionalData.Value;
        }

        /// <inheritdoc />
        public bool Equals(AeadAdditionalData other)
        {
            // Equality depends only on ArraySlice's own Equals; the Defined flag is not compared.
            return internalValue.Equals(other.internalValue);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && obj is AeadAdditionalData data && Equals(data);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash is built from the slice alone, matching Equals, which also looks only at
            // the slice.
            return internalValue.GetHashCode() * 397;
        }
    }

    /// <summary>
    /// Class <c>CertificateCrypto</c>.
    /// </summary>
    internal class CertificateCrypto
    {
        private bool isEllipticCurve;

        private AsymmetricKeyAlgorithmId internalKeyAlgorithm;

        private EllipticCurve internalNistCurve;

        private AsymmetricKeySize internalSize;

        private bool sizeSet;

        /// <summary>
        /// In the key-size form, IsKeySizeDefined is true and NistCurve keeps its default value.
        /// </summary>
        public CertificateCrypto(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, AsymmetricKeySize keySize)
        {
            KeyAlgorithm = asymmetricKeyAlgorithmId;
            Size = keySize;

            sizeSet = true;
            IsEllipticCurve = false;
        }

        /// <summary>
        /// In the curve form, Size keeps its default value and IsKeySizeDefined is false, so
        /// callers should check that flag or IsEllipticCurve before reading Size.
        /// </summary>
        public CertificateCrypto(AsymmetricKeyAlgorithmId asymmetricKeyAlgorithmId, EllipticCurve ellipticCurve)
        {
            KeyAlgorithm = asymmetricKeyAlgorithmId;
            NistCurve = ellipticCurve;

            IsEllipticCurve = true;
            sizeSet = false;
        }

        public bool IsEllipticCurve
        {
            get => isEllipticCurve;
            private set => isEllipticCurve = value;
        }

        public AsymmetricKeyAlgorithmId KeyAlgorithm
        {
            get => internalKeyAlgorithm;
            private set => internalKeyAlgorithm = value;
        }

        public EllipticCurve NistCurve
        {
            get => internalNistCurve;
            private set => internalNistCurve = value;
        }

        public AsymmetricKeySize Size
        {
            get => internalSize;
            private set => internalSize = value;
        }

        public bool IsKeySizeDefined
        {
            get => sizeSet;
            private set => sizeSet = value;
        }
    }

    /// <summary>
    /// Structure <c>AuthTag</c>.
    /// </summary>
    internal struct AuthTag : IEquatable<AuthTag>
    {
        [NoFieldOrPropertyInitialization] private ArraySlice<byte> internalBytes;

        [NoFieldOrPropertyInitialization] private readonly WAesTagSize infoSize;

        [NoFieldOrPropertyInitialization] private bool tagDefined;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">Bytes</param>
        /// <param name="size">Size</param>
        /// <exception cref="ArgumentException">Thrown when supplied parameter is invalid.</exception>
        public AuthTag(ArraySlice<byte> value, WAesTagSize size)
        {
            // The slice length is compared with the declared size, so a 16-byte tag declared with
            // a different size throws.
            if (value.Length != size)
            {
                throw new ArgumentException(nameof(value));
            }

            // Unlike AeadAdditionalData, the tag keeps value.Clone() rather than the slice it was
            // given.
            internalBytes = value.Clone();
            infoSize = size;

            tagDefined = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">Bytes</param>
        public AuthTag(ArraySlice<byte> value) : this(value, new WAesTagSize(value.Length))
        {
        }

        public bool Defined => tagDefined;

        public ArraySlice<byte> Value => internalBytes;

        public WAesTagSize Size => infoSize;

        [Conditional("DEBUG")]
        public void Dirty()
        {
            if (!Defined)
            {
                TypeExtensions.NotAvailableFault<AuthTag>();
            }
        }

        public static implicit operator ArraySlice<byte>(AuthTag authTag)
        {
            return authTag.Value;
        }

        /// <inheritdoc />
        public bool Equals(AuthTag other)
        {
            // Two tags are equal only when both their bytes and their declared sizes are equal.
            return internalBytes.Equals(other.internalBytes) && infoSize.Equals(other.infoSize);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && obj is AuthTag tag && Equals(tag);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (bytes hash * 397) ^ size hash,
            // and it covers both fields that Equals compares.
            return internalBytes.GetHashCode() * 397 ^ infoSize.GetHashCode();
        }
    }
}
