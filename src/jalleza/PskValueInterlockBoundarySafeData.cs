using System;

namespace jalleza
{
    /// <summary>
    /// Contains a value of pre-shared-key secret and tracks whether it was properly constructed.
    /// </summary>
    internal struct PskValueInterlockBoundarySafeData
    {
        [SensitiveData]
        private ImmutableArray<byte> m_pskValue;
        [SensitiveData]
        private bool m_constructed;

        /// <summary>
        /// Initializes a new instance of the <see cref="PskValueInterlockBoundarySafeData"/> struct.
        /// </summary>
        /// <param name="pskValue">The PSK value.</param>
        public PskValueInterlockBoundarySafeData(ImmutableArray<byte> pskValue)
        {
            // An empty PSK is rejected, so any instance marked constructed holds a non-empty
            // secret.
            if (pskValue.IsEmpty)
                throw new ArgumentException("pskValue");

            // Assigning default first sets every field before the property setter runs, which a
            // struct constructor requires.
            this = default(PskValueInterlockBoundarySafeData);
            PskValue = pskValue;
            // default(PskValueInterlockBoundarySafeData) leaves this false, which is how the
            // conversions below tell a real PSK from an uninitialized struct.
            m_constructed = true;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="PskValueInterlockBoundarySafeData"/> is constructed.
        /// </summary>
        /// <value>
        /// <c>true</c> if constructed; otherwise, <c>false</c>.
        /// </value>
        public bool IsConstructed
        {
            get
            {
                return m_constructed;
            }

            // This setter is public, so IsConstructed can be changed from outside after
            // construction.
            set
            {
                m_constructed = value;
            }
        }

        /// <summary>
        /// Gets the psk raw binary value.
        /// </summary>
        public ImmutableArray<byte> PskValue
        {
            get
            {
                return m_pskValue;
            }

            private set
            {
                m_pskValue = value;
            }
        }

        /// <summary>
        /// Converts this instance to <see cref="PskKeyEntity"/>
        /// </summary>
        public static implicit operator PskKeyEntity(PskValueInterlockBoundarySafeData psk)
        {
            // This stops a default struct, with no PSK value, from being turned into key material.
            if (psk.IsConstructed == false)
            {
                ThrowHelper.ThrowNotInitialized<PskValueInterlockBoundarySafeData>();
            }

            return new PskKeyEntity(psk.PskValue);
        }

        /// <summary>
        /// Converts this instance to <see cref="VolatileByteArray"/>
        /// </summary>
        public static implicit operator VolatileByteArray(PskValueInterlockBoundarySafeData psk)
        {
            // This applies the same guard as the conversion to PskKeyEntity.
            if (psk.IsConstructed == false)
            {
                ThrowHelper.ThrowNotInitialized<PskValueInterlockBoundarySafeData>();
            }

            return new VolatileByteArray(psk.PskValue);
        }
    }
}
