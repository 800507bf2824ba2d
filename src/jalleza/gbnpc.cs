/*
 * A size in bytes that must be positive, compared by value and convertible to int. default(gbnpc)
 * holds zero, which the constructor would reject, and it equals any other default value.
 */
using Rebex;
using System;

namespace jalleza {
	internal struct gbnpc : IEquatable<gbnpc> {

		public gbnpc(int sizeInBytes) {
			this = default(gbnpc);

            // Zero and negative sizes are refused, so new gbnpc(0) throws
            // ArgumentOutOfRangeException.
            if (sizeInBytes <= 0) {
				throw new ArgumentOutOfRangeException("sizeInBytes");
			}
			wwdnk = sizeInBytes;
		}

		public int wwdnk { get; private set; }

		public static implicit operator int(gbnpc @this) {
			return @this.wwdnk;
		}

		public bool Equals(gbnpc other) {
			return wwdnk == other.wwdnk;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}
			return obj is gbnpc && Equals((gbnpc)obj);
		}

		public override int GetHashCode() {
			return wwdnk;
		}

		public static bool operator ==(gbnpc left, gbnpc right) {
			return left.Equals(right);
		}

		public static bool operator !=(gbnpc left, gbnpc right) {
			return !left.Equals(right);
		}

		
	}
}
