/*
 * Pairs key bytes with a key size, and construction throws on a length mismatch. Unlike the IV
 * struct, jsfee is not limited to DEBUG builds, and the implicit conversion calls it. A default
 * instance is therefore reported in every build before its bytes are handed out. Equality and
 * hashing cover both key and size.
 */
using System;

namespace jalleza
{
	internal struct jajxj : IEquatable<jajxj>
	{
		[hzafr]
		private holxl<byte> key;

		[hzafr]
		private readonly sajys keySize;

		[hzafr]
		private bool initialized;

		public jajxj(holxl<byte> key, sajys keySize)
		{
			if (key.enwcm != keySize.owlfy)
			{
				throw new ArgumentException("key");
			}
			this.key = key;
			this.keySize = keySize;
			this.initialized = true;
		}

		public bool hrgkc
		{
			get
			{
				return this.initialized;
			}
		}

		public holxl<byte> dbirw
		{
			get
			{
				return this.key;
			}
		}

		public sajys bqtsr
		{
			get
			{
				return this.keySize;
			}
		}

		public void jsfee()
		{
			if (!this.hrgkc)
			{
				yvseu.utmgo<jajxj>();
			}
		}

		public static implicit operator holxl<byte>(jajxj key)
		{
			key.jsfee();
			return key.dbirw;
		}

		public bool Equals(jajxj other)
		{
			return this.key.Equals(other.key) && this.keySize.Equals(other.keySize);
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj is jajxj && this.Equals((jajxj)obj);
		}

		public override int GetHashCode()
		{
			return this.key.GetHashCode() * 397 ^ this.keySize.GetHashCode();
		}
	}
}
