/*
 * A non-negative int that records whether it was built through the constructor. ejrta becomes true
 * only in the constructor. default(jatwy) therefore holds zero with ejrta false, and vsnnz raises
 * through yvseu.utmgo for such a value.
 */
using System;

namespace jalleza {
	internal struct jatwy : IEquatable<jatwy> {
		public jatwy(int value) {
			this = default(jatwy);
			if (value < 0) {
				throw new ArgumentException("value");
			}
			kmgdx = value;
			ejrta = true;
		}

	    public bool ejrta { get; private set; }

	    public int kmgdx { get; private set; }

		public static implicit operator int(jatwy @this) {
			return @this.kmgdx;
		}

		/// <summary>
		/// Equality ignores ejrta, so default(jatwy) equals new jatwy(0) even though only the
		/// second passes vsnnz.
		/// </summary>
		public bool Equals(jatwy other) {
			return kmgdx == other.kmgdx;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			return obj is jatwy && Equals((jatwy)obj);
		}

		public override int GetHashCode() {
			return kmgdx;
		}

		public void vsnnz() {
			if (!ejrta) {
				yvseu.utmgo<jatwy>();
			}
		}

		public static bool operator ==(jatwy left, jatwy right) {
			return left.Equals(right);
		}

		public static bool operator !=(jatwy left, jatwy right) {
			return !left.Equals(right);
		}

		public override string ToString() {
			return apdrl.kmceu("Value: {0}", (object)kmgdx);
		}
	}
}
