/*
 * A key size in bits that must be positive, readable in bits or in whole bytes, and convertible to
 * int. wjank is set only by the constructor. For default(sajys), both jgpxt and owlfy return -1,
 * the value of zcwzf.
 */
using System;

namespace jalleza {
	internal struct sajys : IEquatable<sajys> {
		public sajys(int keySizeInBits) {
			this = default(sajys);
			if (keySizeInBits <= 0) {
				throw new ArgumentOutOfRangeException("keySizeInBits");
			}
			sizeInBits = keySizeInBits;
			wjank = true;
		}

	    public bool wjank { get; private set; }

	    /// <summary>
	    /// Equality, hashing and the int conversion all go through jgpxt. Two default values
	    /// therefore compare equal, and a default value never equals a constructed size.
	    /// </summary>
	    public int jgpxt {
			get {
				return wjank ? sizeInBits : -1;
			}
		}

		public int owlfy {
			get {
				// Any remainder rounds up to a whole byte, so for example 2048 bits gives 256 bytes
				// and 521 bits gives 66 bytes.
				return wjank ? (sizeInBits / 8 + (sizeInBits % 8 != 0 ? 1 : 0)) : -1;
			}
		}

		public bool Equals(sajys other) {
			return jgpxt == other.jgpxt;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			return obj is sajys && Equals((sajys)obj);
		}

		public override int GetHashCode() {
			return jgpxt;
		}

		public static bool operator ==(sajys left, sajys right) {
			return left.Equals(right);
		}

		public static bool operator !=(sajys left, sajys right) {
			return !left.Equals(right);
		}

		/// <summary>
		/// new sajys(3072) converts to 3072, while a default value converts to -1.
		/// </summary>
		public static implicit operator int(sajys @this) {
			return @this.jgpxt;
		}

		public const int zcwzf = -1;

        [hzafr]
		private int sizeInBits;

	}
}
