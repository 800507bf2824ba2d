/*
 * Holds a pair of byte arrays, Hash and Fixed32Will, as a value with equality and hashing over
 * both arrays and a flag. Only the two-argument constructor fills them and sets FixedValues, so a
 * default instance reports FixedValues false.
 */
#region Using Directives

using System;

#endregion

namespace Org.Mentalis.TlsChibi.Handshaking.Extensions
{
    internal struct ClientConnectionHash : IEquatable<ClientConnectionHash>
    {
        /// <summary>
        /// False in a default(ClientConnectionHash) value and true once the constructor has run,
        /// which tells a filled value from an empty one.
        /// </summary>
        private bool fixedValues;
        private HolArray<byte> hash;
        private HolArray<byte> fixed32will;


        public ClientConnectionHash(HolArray<byte> x, HolArray<byte> y)
            : this()
        {
            if (x.IsNull)
                throw new ArgumentNullException("x");

            if (y.IsNull)
                throw new ArgumentNullException("y");

            Hash = x;
            Fixed32Will = y;
            FixedValues = true;
        }

        public bool FixedValues
        {
            get { return fixedValues; }
            private set { fixedValues = value; }
        }

        public byte Group
        {
            // Constant, so every instance reports 4 whatever it holds.
            get { return 4; }
        }

        public HolArray<byte> Hash
        {
            get { return hash; }
            private set { hash = value; }
        }

        public HolArray<byte> Fixed32Will
        {
            get { return fixed32will; }
            private set { fixed32will = value; }
        }

        public bool Equals(ClientConnectionHash other)
        {
            // The flag and both arrays must all match, using HolArray's own Equals, so a filled
            // value and a default value never compare equal.
            return other.FixedValues == FixedValues && hash.Equals(other.Hash) && fixed32will.Equals(other.Fixed32Will);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is ClientConnectionHash && Equals((ClientConnectionHash)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Folds in the same three parts that Equals compares, so equal values hash alike;
                // the unchecked block lets the multiplications by 397 wrap instead of throwing.
                int hashCode = FixedValues.GetHashCode();
                hashCode = (hashCode * 397) ^ hash.GetHashCode();
                hashCode = (hashCode * 397) ^ fixed32will.GetHashCode();
                return hashCode;
            }
        }
    }
}
