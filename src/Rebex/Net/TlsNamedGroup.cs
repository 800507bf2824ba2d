/*
 * Describes the key-exchange groups a TLS handshake can offer and works out which of them this
 * machine can actually use. Each group carries a name, an internal id and a flag saying whether
 * ClientHello should include a generated key share. Ten predefined static instances exist. Each
 * instance caches its availability in a nullable field the first time IsAvailable is read.
 * GetAvailableGroups first rechecks the groups last seen as unavailable through
 * RefreshUnavailable, then yields the usable ones in a fixed order with x25519 first.
 */
using jalleza;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rebex.Net
{
	internal sealed class TlsNamedGroup : IEquatable<TlsNamedGroup>
	{
		/// <summary>
		/// Gets the id from sfwow.ndbdg(name) and hands it to the internal constructor. That
		/// constructor throws ArgumentException when the id is 0, so a name that yields 0 is
		/// rejected.
		/// </summary>
		public TlsNamedGroup(string name, bool generateKeyShareInClientHello = true)
			: this(name, sfwow.ndbdg(name), generateKeyShareInClientHello)
		{
		}

		internal TlsNamedGroup(string name, hbjdx namedGroup, bool generateKeyShareInClientHello = true)
		{
			if (namedGroup == 0)
				throw new ArgumentException("name");

			Name = name;
			NamedGroupId = namedGroup;
			GenerateKeyShareInClientHello = generateKeyShareInClientHello;
			// Null means "not checked yet". The first read of IsAvailable fills it in, so
			// construction never runs the platform check.
			isAvailable = null;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is available on this machine.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is available; otherwise, <c>false</c>.
		/// </value>
		public bool IsAvailable
		{
			get {
				if (isAvailable != null)
					return isAvailable.Value;

				// Stores the result before returning it, so later reads reuse the cached value
				// until Refresh overwrites it.
				return (bool)(isAvailable = CheckAvailability());
			}
		}

		public string Name
		{
			get => name;
			private set => name = value;
		}

		/// <summary>
		/// Determines if ClientHello should contain <c>key_share</c> extension with generated ephemeral key.
		/// </summary>
		public bool GenerateKeyShareInClientHello
		{
			get => generateKeyShareInClientHello;
			private set => generateKeyShareInClientHello = value;
		}

		internal hbjdx NamedGroupId
		{
			get => namedGroupId;
			private set => namedGroupId = value;
		}

		/// <summary>
		/// secp256r1 group (aka prime256v1, aka NIST P-256)
		/// https://tools.ietf.org/html/rfc4492
		/// </summary>
		public static TlsNamedGroup Secp256r1 => secp256r1;
		/// <summary> 
		/// secp384r1 group (aka NIST P-384)
		/// https://tools.ietf.org/html/rfc4492
		/// </summary>
		public static TlsNamedGroup Secp384r1 => secp384r1;

		/// <summary>
		/// secp521r1 group (aka NIST P-521)
		/// https://tools.ietf.org/html/rfc4492
		/// </summary>
		public static TlsNamedGroup Secp521r1 => secp521r1;

		/// <summary>
		/// x25519 function
		/// https://tools.ietf.org/html/rfc7748
		/// </summary>
		public static TlsNamedGroup X25519 => x25519;

		/// <summary>
		/// x448 function
		/// https://tools.ietf.org/html/rfc7748
		/// </summary>
		internal static TlsNamedGroup X448 => x448;

		/// <summary>
		/// 2048-bit MODP Group
		/// </summary>
		public static TlsNamedGroup Ffdhe2048 => ffdhe2048;

		/// <summary>
		/// 3072-bit MODP Group
		/// </summary>
		public static TlsNamedGroup Ffdhe3072 => ffdhe3072;

		/// <summary>
		/// 4096-bit MODP Group
		/// </summary>
		public static TlsNamedGroup Ffdhe4096 => ffdhe4096;

		/// <summary>
		/// 6144-bit MODP Group
		/// </summary>
		internal static TlsNamedGroup Ffdhe6144 => ffdhe6144;

		/// <summary>
		/// 8192-bit MODP Group
		/// </summary>
		internal static TlsNamedGroup Ffdhe8192 => ffdhe8192;


		/// <summary>
		/// Compares the name case-insensitively and compares the key-share flag; NamedGroupId is
		/// not compared. For example, a group named "SECP256R1" with the flag true equals
		/// secp256r1.
		/// </summary>
		public bool Equals(TlsNamedGroup other)
		{
			if (other is null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return
				string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) &&
				GenerateKeyShareInClientHello == other.GenerateKeyShareInClientHello;
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			if (obj.GetType() != GetType())
				return false;

			return Equals((TlsNamedGroup)obj);
		}

		public override int GetHashCode()
		{
			// Multiplication binds tighter than XOR, so this is (nameHash * 397) ^ flagHash. It
			// uses the same case-insensitive comparer as Equals, so groups that compare equal
			// always hash alike.
			return StringComparer.OrdinalIgnoreCase.GetHashCode(Name) * 397 ^
				GenerateKeyShareInClientHello.GetHashCode();
		}

		public override string ToString()
		{
			return jalleza.apdrl.esukn("Name: {0}, GenerateKeyShareInClientHello: {1}", Name, GenerateKeyShareInClientHello);
		}

		/// <summary>
		/// The key exchange gets this group's id and key-share flag; the name is not passed on.
		/// </summary>
		internal ceavk CreateKeyExchange()
		{
			return new ceavk(NamedGroupId, GenerateKeyShareInClientHello);
		}

		/// <summary>
		/// Checks only the four elliptic-curve groups; x448 and the ffdhe groups do not count here.
		/// Reading IsAvailable may run and cache the check for each of them.
		/// </summary>
		internal static bool IsAnyEllipticCurveAvailable()
		{
			if (x25519.IsAvailable ||
				secp256r1.IsAvailable ||
				secp384r1.IsAvailable ||
				secp521r1.IsAvailable)
				return true;

			return false;
		}

		/// <summary>
		/// Unlike IsAvailable, this always runs the check again and replaces any cached value,
		/// whether it was true or false.
		/// </summary>
		internal void Refresh()
		{
			// reset cached availability value
			isAvailable = CheckAvailability();
		}

#pragma warning disable 612, 618
		private static TlsNamedGroup secp256r1 = new TlsNamedGroup("secp256r1", hbjdx.orawa);
		private static TlsNamedGroup secp384r1 = new TlsNamedGroup("secp384r1", hbjdx.deuhx);
		private static TlsNamedGroup secp521r1 = new TlsNamedGroup("secp521r1", hbjdx.uazho);

		private static TlsNamedGroup x25519 = new TlsNamedGroup("x25519", hbjdx.brekj);
		private static TlsNamedGroup x448 = new TlsNamedGroup("x448", hbjdx.mgtbq);

		private static TlsNamedGroup ffdhe2048 = new TlsNamedGroup("ffdhe2048", hbjdx.uroei);
		private static TlsNamedGroup ffdhe3072 = new TlsNamedGroup("ffdhe3072", hbjdx.qrpju);
		private static TlsNamedGroup ffdhe4096 = new TlsNamedGroup("ffdhe4096", hbjdx.apmbh);
		private static TlsNamedGroup ffdhe6144 = new TlsNamedGroup("ffdhe6144", hbjdx.jzlyd);
		private static TlsNamedGroup ffdhe8192 = new TlsNamedGroup("ffdhe8192", hbjdx.hvplm);
#pragma warning restore 612, 618

		private bool? isAvailable;
		private string name;
		private bool generateKeyShareInClientHello;
		private hbjdx namedGroupId;

		/// <summary>
		/// key_share and (EC)DHE groups
		/// </summary>
		internal static IEnumerable<TlsNamedGroup> GetAvailableGroups()
		{
			// Runs each time enumeration starts, because iterators are deferred. Groups that
			// failed before get another chance; groups already found available keep their cached
			// true.
			RefreshUnavailable();

			// key_share extension
			if (x25519.IsAvailable)
				yield return x25519;

			// (EC)DHE groups
			if (secp256r1.IsAvailable)
				yield return secp256r1;
			if (secp384r1.IsAvailable)
				yield return secp384r1;
			if (secp521r1.IsAvailable)
				yield return secp521r1;
			if (x448.IsAvailable)
				yield return x448;
			if (ffdhe2048.IsAvailable)
				yield return ffdhe2048;
			if (ffdhe3072.IsAvailable)
				yield return ffdhe3072;
			if (ffdhe4096.IsAvailable)
				yield return ffdhe4096;
			if (ffdhe6144.IsAvailable)
				yield return ffdhe6144;
			if (ffdhe8192.IsAvailable)
				yield return ffdhe8192;
		}

		/// <summary>
		/// Rechecks only groups that are not available, so a group found available once stays
		/// available until Refresh is called on it.
		/// </summary>
		internal static void RefreshUnavailable()
		{
			// For a group never checked, IsAvailable runs the check first. If that returns false,
			// Refresh runs it a second time.
			if (!x25519.IsAvailable)
				x25519.Refresh();
			if (!secp256r1.IsAvailable)
				secp256r1.Refresh();
			if (!secp384r1.IsAvailable)
				secp384r1.Refresh();
			if (!secp521r1.IsAvailable)
				secp521r1.Refresh();
			if (!x448.IsAvailable)
				x448.Refresh();
			if (!ffdhe2048.IsAvailable)
				ffdhe2048.Refresh();
			if (!ffdhe3072.IsAvailable)
				ffdhe3072.Refresh();
			if (!ffdhe4096.IsAvailable)
				ffdhe4096.Refresh();
			if (!ffdhe6144.IsAvailable)
				ffdhe6144.Refresh();
			if (!ffdhe8192.IsAvailable)
				ffdhe8192.Refresh();
		}

		/// <summary>
		/// Maps the group id to a platform capability query. Any exception thrown while checking
		/// makes the group count as unavailable.
		/// </summary>
		private bool CheckAvailability()
		{
			// handling exception from native .NET crypto code
			try
			{
				switch (NamedGroupId)
				{
					case hbjdx.orawa: return frpst.savsf(TlsProtocol.TLS13, vdzqe.bhxop);
					case hbjdx.deuhx: return frpst.savsf(TlsProtocol.TLS13, vdzqe.lgnft);
					case hbjdx.uazho: return frpst.savsf(TlsProtocol.TLS13, vdzqe.cewlm);
					case hbjdx.brekj: return frpst.savsf(TlsProtocol.TLS13, vdzqe.ghwgi);
					// x448, ffdhe6144 and ffdhe8192 return false here, so GetAvailableGroups never
					// yields them.
					case hbjdx.mgtbq: return false;
					// A finite-field group needs bcodt.rowpx to be true and Diffie-Hellman support
					// at its key size; for this group that size is 2048 bits.
					case hbjdx.uroei: return bcodt.rowpx && Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, null, 2048);
					case hbjdx.qrpju: return bcodt.rowpx && Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, null, 3072);
					case hbjdx.apmbh: return bcodt.rowpx && Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Security.Cryptography.AsymmetricKeyAlgorithmId.DiffieHellman, null, 4096);
					case hbjdx.jzlyd: return false;
					case hbjdx.hvplm: return false;
					// Any id not listed here, such as one a caller supplies through the public
					// constructor, counts as unavailable.
					default: return false;
				}
			}
			catch
			{
				return false;
			}
		}
	}
}
