using System;
using jalleza;

namespace Rebex.Net
{
	/// <summary>
	/// One TLS 1.3 symmetric cipher suite, identified only by its upper-cased name. Equality,
	/// hashing and ordering all work on that name.
	/// </summary>
	internal sealed class TlsSymmetricCipherSuite : IComparable, IEquatable<TlsSymmetricCipherSuite>
	{
		#region static

		/// <summary>
		/// Shared instances for the three standard suites; other names can still be built through
		/// the public constructor.
		/// </summary>
		private static readonly TlsSymmetricCipherSuite s_TLS_AES_128_GCM_SHA256 = new TlsSymmetricCipherSuite(Aes128GcmSha256Name);
		private static readonly TlsSymmetricCipherSuite s_TLS_AES_256_GCM_SHA384 = new TlsSymmetricCipherSuite(Aes256GcmSha384Name);
		private static readonly TlsSymmetricCipherSuite s_TLS_CHACHA20_POLY1305_SHA256 = new TlsSymmetricCipherSuite(ChaCha20Poly1305Sha256Name);

		#region properties

		public static TlsSymmetricCipherSuite TLS_AES_128_GCM_SHA256
		{
			get
			{
				return s_TLS_AES_128_GCM_SHA256;
			}
		}

		public static TlsSymmetricCipherSuite TLS_AES_256_GCM_SHA384
		{
			get
			{
				return s_TLS_AES_256_GCM_SHA384;
			}
		}

		public static TlsSymmetricCipherSuite TLS_CHACHA20_POLY1305_SHA256
		{
			get
			{
				return s_TLS_CHACHA20_POLY1305_SHA256;
			}
		}

		#endregion

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="TlsSymmetricCipherSuite" /> class.
		/// </summary>
		/// <param name="name">The name of the cipher suite.</param>
		/// <exception cref="ArgumentNullException">if <paramref name="name"/> is null</exception>
		/// <exception cref="ArgumentException">if <paramref name="name"/> has zero length</exception>
		public TlsSymmetricCipherSuite(string name)
		{
			if (name == null) throw new ArgumentNullException("name");
			// Rejects a zero-length name so that a suite name is never empty.
			if (apdrl.mmatq(name)) throw new ArgumentException("String cannot have zero length.", "name");
			// Upper-casing here makes ToStandard, GetHashCode and CompareTo match names
			// case-insensitively, so "tls_aes_128_gcm_sha256" finds the AES-128 suite.
			this.Name = name.ToUpperInvariant();
		}

		#region constants

		internal const string Aes128GcmSha256Name = "TLS_AES_128_GCM_SHA256";
		internal const string Aes256GcmSha384Name = "TLS_AES_256_GCM_SHA384";
		internal const string ChaCha20Poly1305Sha256Name = "TLS_CHACHA20_POLY1305_SHA256";
		#endregion

		#region properties

		/// <summary>
		/// Gets the name of the cipher suite
		/// </summary>
		/// <value>the string representing the cipher suite name</value>
		public string Name { get; private set; }

		#endregion

		#region methods

		/// <summary>
		/// Maps to the standard suite code. Any unknown name returns the empty result instead of
		/// throwing.
		/// </summary>
		internal fgfsd<Tls13.StandardCipherSuite> ToStandard()
		{
			switch (Name)
			{
				case Aes128GcmSha256Name: return Tls13.StandardCipherSuite.TLS_AES_128_GCM_SHA256;
				case Aes256GcmSha384Name: return Tls13.StandardCipherSuite.TLS_AES_256_GCM_SHA384;
				case ChaCha20Poly1305Sha256Name: return Tls13.StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256;
				default: return fgfsd<Tls13.StandardCipherSuite>.qpudl;
			}
		}

		/// <summary>
		/// Gets the hash code for this instance.
		/// </summary>
		/// <returns>The hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// Name is always upper case, so names that Equals treats as equal give the same hash.
			return Name.GetHashCode();
		}

		/// <summary>
		/// Converts the value of this instance to its equivalent human readable string representation.
		/// </summary>
		/// <returns>A string that represents this instance.</returns>
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an
		/// integer that indicates whether the current instance precedes, follows, or occurs
		/// in the same position in the sort order as the other object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>A value that indicates the relative order of the objects being compared.</returns>
		public int CompareTo(object obj)
		{
			var other = obj as TlsSymmetricCipherSuite;
			if (other != null)
			{
				// Ordinal order of the upper-cased names, so "TLS_AES_128..." sorts before
				// "TLS_CHACHA20...".
				return string.Compare(this.Name, other.Name, StringComparison.Ordinal);
			}

			// Null or any other type sorts before this instance.
			return 1;
		}

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>True if the current object is equal to the <paramref name="other" /> parameter, False otherwise.</returns>
		public bool Equals(TlsSymmetricCipherSuite other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(this, other)) return true;
			// The ignore-case comparison gives the same result as an exact one here, since both
			// names are already upper case.
			return String.Equals(this.Name, other.Name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Determines whether the specified <see cref="object" /> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object" /> is equal to this instance otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			return obj is TlsSymmetricCipherSuite && Equals((TlsSymmetricCipherSuite)obj);
		}

		/// <summary>
		/// Determines whether the two specified instances are equal.
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="right">The right value.</param>
		/// <returns>True if the specified instances are equal, False otherwise.</returns>
		public static bool operator ==(TlsSymmetricCipherSuite left, TlsSymmetricCipherSuite right)
		{
			// object.Equals handles null on either side before calling the overridden Equals.
			return object.Equals(left, right);
		}

		/// <summary>
		/// Determines whether the two specified instances are different, i.e. they do not contain 
		/// the same member value(s).
		/// </summary>
		/// <param name="left">The left value.</param>
		/// <param name="right">The right value.</param>
		/// <returns>True if the specified instances are different, False otherwise.</returns>
		public static bool operator !=(TlsSymmetricCipherSuite left, TlsSymmetricCipherSuite right)
		{
			return !object.Equals(left, right);
		}

		#endregion
	}
}
