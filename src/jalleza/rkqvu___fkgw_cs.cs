using Rebex;

namespace jalleza
{
	internal struct PskBinder : System.IEquatable<PskBinder>
	{
		public const int MaxLength = 255;

		public const int MinLength = 32;

		[hzafr]
		private bool isValid;

		[hzafr]
		private holxl<byte> data;

		public holxl<byte> Data
		{
			get
			{
				return data;
			}
		}

		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		public PskBinder(holxl<byte> value)
		{
			// The 255 cap guarantees the length fits the single prefix byte that Write emits.
			if (value.ljzfm || value.enwcm < 32 || value.enwcm > 255)
			{
				throw new System.ArgumentException("value");
			}
			data = value;
			isValid = true;
		}

		public bool Equals(PskBinder other)
		{
			return Data.Equals(other.Data);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is PskBinder))
			{
				return false;
			}
			return Equals((PskBinder)obj);
		}

		public override int GetHashCode()
		{
			return Data.GetHashCode();
		}

		public int GetSize()
		{
			EnsureValid();
			// One length byte plus the data; a 32-byte binder takes 33 bytes.
			return 1 + Data.enwcm;
		}

		public void Write(SshBuffer stream)
		{
			if (stream == null)
			{
				throw new System.ArgumentNullException("packetStream");
			}
			EnsureValid();
			stream.zpmsz((byte)data.enwcm);
			ofmxc.bsnqn(stream, data);
		}

		public static PskBinder Read(yqgfp reader)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException("bigEndianDataReader");
			}
			byte length = reader.ihzvt();
			// A length under 32 read here is rejected by the constructor with ArgumentException,
			// not a parse exception.
			return new PskBinder(reader.yvfzs(length));
		}

		private void EnsureValid()
		{
			if (!IsValid)
			{
				yvseu.utmgo<PskBinder>();
			}
		}

		[hzafr]
		public static System.Func<yqgfp, PskBinder> Reader = new System.Func<yqgfp, PskBinder>(Read);
	}

	internal struct PskIdentity : System.IEquatable<PskIdentity>
	{
		public const int MaxIdentityLength = 65535;

		public const int MinIdentityLength = 1;

		[hzafr]
		private bool isValid;

		[hzafr]
		private holxl<byte> identity;

		[hzafr]
		private uint obfuscatedTicketAge;

		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		public holxl<byte> Identity
		{
			get
			{
				return identity;
			}
		}

		public uint ObfuscatedTicketAge
		{
			get
			{
				return obfuscatedTicketAge;
			}
		}

		public PskIdentity(holxl<byte> identity, uint obfuscatedTicketAge)
		{
			// The 65535 cap matches the 16-bit length prefix; an empty identity is rejected
			// separately below.
			if (identity.ljzfm || identity.enwcm > 65535)
			{
				throw new System.ArgumentException("identity");
			}
			if (identity.enwcm < 1)
			{
				throw new System.ArgumentException("identity");
			}
			this.identity = identity;
			this.obfuscatedTicketAge = obfuscatedTicketAge;
			isValid = true;
		}

		public bool Equals(PskIdentity other)
		{
			return Identity.Equals(other.Identity) && ObfuscatedTicketAge == other.ObfuscatedTicketAge;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is PskIdentity))
			{
				return false;
			}
			return Equals((PskIdentity)obj);
		}

		public override int GetHashCode()
		{
			return Identity.GetHashCode() * 397 ^ (int)ObfuscatedTicketAge;
		}

		public int GetSize()
		{
			EnsureValid();
			// Two length bytes, the identity, and four bytes of ticket age: a 10-byte identity
			// takes 16 bytes.
			return 2 + identity.enwcm + 4;
		}

		public static PskIdentity Read(yqgfp reader)
		{
			if (reader == null)
			{
				throw new System.ArgumentNullException("bigEndianDataReader");
			}
			// Fields are read in the order Write emits them: length, identity bytes, then the
			// 32-bit age through tzbby.
			ushort length = reader.xopel();
			holxl<byte> identity = reader.yvfzs(length);
			uint obfuscatedTicketAge = reader.tzbby();
			return new PskIdentity(identity, obfuscatedTicketAge);
		}

		public void Write(SshBuffer stream)
		{
			if (stream == null)
			{
				throw new System.ArgumentNullException("stream");
			}
			EnsureValid();
			stream.xgiaf((ushort)identity.enwcm);
			ofmxc.bsnqn(stream, identity);
			stream.xdiih(obfuscatedTicketAge);
		}

		private void EnsureValid()
		{
			if (!IsValid)
			{
				yvseu.utmgo<PskIdentity>();
			}
		}

		[hzafr]
		public static System.Func<yqgfp, PskIdentity> Reader = new System.Func<yqgfp, PskIdentity>(Read);
	}
}
