using System;

namespace Rebex.Net.Tls13
{
    /// <summary>
    /// Structure <c>WBlockSize</c>
    /// </summary>
    internal struct WBlockSize : IEquatable<WBlockSize>
    {
        public WBlockSize(int value)
        {
            // Assigning a default this clears the auto-property's backing field, so the private
            // setter can be used from the constructor.
            this = new WBlockSize();

            Value = value;
        }

        public int Value { get; private set; }

        public static implicit operator int(WBlockSize @this)
        {
            return @this.Value;
        }

        /// <inheritdoc />
        public bool Equals(WBlockSize other)
        {
            return Value == other.Value;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return !ReferenceEquals(null, obj) && obj is WBlockSize size && Equals(size);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The value serves as its own hash, and any int, zero or negative included, is
            // accepted unchecked.
            return Value;
        }
    }
}
