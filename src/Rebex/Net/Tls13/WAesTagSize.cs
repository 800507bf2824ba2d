using System;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Structure <c>WAesTagSize</c>.
    /// </summary>
    internal struct WAesTagSize : IEquatable<WAesTagSize>
    {
        private int internalTagSize;

        public WAesTagSize(int value)
        {
            // Assigning a default this lets the private setter run from the struct constructor
            // before the field has been set.
            this = new WAesTagSize();
            TagSize = value;
        }

        public int TagSize
        {
            get => internalTagSize;
            private set
            {
                internalTagSize = value;
            }
        }

        public static implicit operator int(WAesTagSize @this)
        {
            return @this.TagSize;
        }

        /// <inheritdoc />
        public bool Equals(WAesTagSize other)
        {
            return TagSize == other.TagSize;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && obj is WAesTagSize size && Equals(size);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The tag size itself serves as the hash, so equal sizes hash equally. No range check
            // is made here; zero and negative sizes are kept as given.
            return TagSize;
        }
    }
}
