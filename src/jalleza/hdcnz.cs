/*
 * Holds an IV together with its declared size, and construction throws if the byte length differs
 * from that size. The initialized flag tells a constructed value from a default one whose
 * constructor never ran; rqbwb reports a default one, but only in DEBUG builds. Equality and
 * hashing cover both bytes and size.
 */
using System;

namespace jalleza
{
	internal struct hdcnz : IEquatable<hdcnz>
	{
		[hzafr]
		private holxl<byte> value;

		[hzafr]
		private readonly gbnpc size;

		[hzafr]
		private bool initialized;

		public hdcnz(holxl<byte> ivValue, gbnpc size)
		{
			if (ivValue.enwcm != size.wwdnk)
			{
				throw new ArgumentException("key");
			}
			this.value = ivValue;
			this.size = size;
			this.initialized = true;
		}

		public bool hetgt
		{
			get
			{
				return this.initialized;
			}
		}

		public holxl<byte> sqvit
		{
			get
			{
				return this.value;
			}
		}

		public gbnpc eqpsd
		{
			get
			{
				return this.size;
			}
		}

		[System.Diagnostics.Conditional("DEBUG")]
		public void rqbwb()
		{
			if (!this.hetgt)
			{
				yvseu.utmgo<hdcnz>();
			}
		}

		/// <summary>
		/// The conversion does not call rqbwb, so a default instance hands out its default value
		/// field.
		/// </summary>
		public static implicit operator holxl<byte>(hdcnz iv)
		{
			return iv.sqvit;
		}

		public bool Equals(hdcnz other)
		{
			return this.value.Equals(other.value) && this.size.Equals(other.size);
		}

		public override bool Equals(object obj)
		{
			return obj != null && obj is hdcnz && this.Equals((hdcnz)obj);
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode() * 397 ^ this.size.GetHashCode();
		}
	}
}
