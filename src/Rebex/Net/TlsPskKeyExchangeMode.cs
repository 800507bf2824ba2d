/*
 * Wraps a named PSK key exchange mode together with the internal jalleza.iufdx value that the name
 * resolves to. The public constructor resolves the name through jalleza.sfwow.sjhyo, while the two
 * static instances supply their value directly. Equality and hashing look only at the name,
 * ignoring case, so the stored mode value plays no part in comparisons.
 */
using System;

namespace Rebex.Net
{
	internal sealed class TlsPskKeyExchangeMode : IEquatable<TlsPskKeyExchangeMode>
	{
		private string nameValue;
		private jalleza.iufdx modeValue;

		public TlsPskKeyExchangeMode(string name) : this(name, jalleza.sfwow.sjhyo(name)) { }

		internal TlsPskKeyExchangeMode(string name, jalleza.fgfsd<jalleza.iufdx> pskKeyExchangeMode)
		{
            // If the lookup result reports wvusl, the name is rejected before any field is set, so
            // no instance is left half-built.
            if (pskKeyExchangeMode.wvusl)
                throw new ArgumentException("name");
            Name = name;
            zxhbf = pskKeyExchangeMode.iwipu();
        }

        public string Name
		{
            get { return nameValue; }
            private set { nameValue = value; }
        }

		internal jalleza.iufdx zxhbf
		{
            get { return modeValue; }
            private set { modeValue = value; }
        }

        static readonly TlsPskKeyExchangeMode psk_ke = new TlsPskKeyExchangeMode("psk_ke", new jalleza.fgfsd<jalleza.iufdx>(jalleza.iufdx.hbiwx));
		public static TlsPskKeyExchangeMode Psk_ke { get { return psk_ke; } }

        static readonly TlsPskKeyExchangeMode psk_dhe_ke = new TlsPskKeyExchangeMode("psk_dhe_ke", new jalleza.fgfsd<jalleza.iufdx>(jalleza.iufdx.pambd));
		public static TlsPskKeyExchangeMode Psk_dhe_ke { get { return psk_dhe_ke; } }

		public bool Equals(TlsPskKeyExchangeMode other)
		{
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			// The mode value is ignored here, so "PSK_KE" and "psk_ke" compare equal.
			return string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// The exact-type check means instances of other types never compare equal, even when a
			// name matches.
			if (obj.GetType() != GetType()) return false;

			return Equals((TlsPskKeyExchangeMode) obj);
		}

		public override int GetHashCode()
		{
			// This uses the same case-insensitive comparer as Equals, so equal instances always
			// hash alike; a null name hashes to 0.
			return Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
		}

		public override string ToString()
		{
			return jalleza.apdrl.kmceu("Name: {0}", Name);
		}

        internal jalleza.iufdx zqbsv()
        {
            return zxhbf;
        }
    }
}
