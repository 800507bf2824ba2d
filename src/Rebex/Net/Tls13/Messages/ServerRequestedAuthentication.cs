/*
 * Models the certificate_authorities extension as a list of distinguished names, built from names
 * for sending or parsed from raw extension data. Sending runs FillDataToBeSent first, which takes
 * each name's byte form and computes the two length prefixes. SerializeDataCore then writes those
 * cached values. Equality and hashing use only the names' text joined with semicolons.
 */
namespace Rebex.Net.Tls13.Messages
{
	using System;

	using Rebex.Security.Certificates;

	internal class ServerRequestedAuthentication : Extension, IEquatable<ServerRequestedAuthentication>
	{
		/// <summary>
		/// Bounds checked on parsing: the outer length must be 5..65535, the inner vector 3..65535,
		/// and each name 1..65535 bytes.
		/// </summary>
		public const int AuthoritiesLengthMin = 5;
		public const int AuthoritiesLengthMax = 65535;
		public const int AuthoritiesMinVectorLength = 3;
		public const int AuthoritiesMaxVectorLength = 65535;
		public const int MinAuthorityLength = 1;
		public const int MaxAuthorityLength = 65535;

		[NotNullOrDefault]
		private LowLevelArray<DistinguishedName> authorities;

		private byte[][] encodedAuthorities;
		private ushort authoritiesLength;
		private ushort requestedAuthenticationLength;

		public ServerRequestedAuthentication(LowLevelArray<byte> extensionData, HandshakeType handshakeType)
			: base(ExtensionType.CertificateAuthorities, extensionData, handshakeType)
		{
			this.DeserializeExtensionData();
		}

		public ServerRequestedAuthentication(
			LowLevelArray<DistinguishedName> authorities, HandshakeType handshakeMessageType)
			: base(ExtensionType.CertificateAuthorities, handshakeMessageType)
		{
			if (authorities.IsNull)
			{
				throw new ArgumentException(nameof(authorities));
			}

			this.authorities = authorities;
		}

		public LowLevelArray<DistinguishedName> Authorities => this.authorities;

		/// <summary>
		/// Two instances are equal when their semicolon-joined name text matches; the parent
		/// message type is not compared.
		/// </summary>
		public bool Equals(ServerRequestedAuthentication other)
		{
			return this.StringRepresentation().Equals(other.StringRepresentation());
		}

		public override string ToString()
		{
			return this.StringRepresentation();
		}

		protected override ushort FillDataToBeSent()
		{
			this.encodedAuthorities = new byte[this.Authorities.Total][];

			// total length of all authorities
			int authsLen = 0;

			int index;

			for (index = 0; index < this.authorities.Length; ++index)
			{
				var derValue = this.authorities[index].ToArray();
				this.encodedAuthorities[index] = derValue;
				this.authoritiesLength = 0;
				// Each name costs its byte length plus a two-byte length prefix. Example: names of
				// 50 and 70 bytes give 124 here, and the returned total adds 2 more for 126.
				authsLen += (derValue.Length + 2);
			}

			this.authoritiesLength = (ushort)authsLen;
			this.requestedAuthenticationLength = (ushort)(this.authoritiesLength + 2);

			return this.requestedAuthenticationLength;
		}

		protected override void SerializeDataCore(DataWriter writter)
		{
			// Layout is the total length, the authorities length, then each name as a two-byte
			// length and its bytes; it relies on encodedAuthorities set by FillDataToBeSent.
			writter.WriteUInt16(this.requestedAuthenticationLength);
			writter.WriteUInt16(this.authoritiesLength);
			foreach (byte[] data in this.encodedAuthorities)
			{
				writter.WriteUInt16((ushort)data.Length);
				writter.WriteArray(data);
			}
		}

		public override bool Equals(object obj) =>
			!ReferenceEquals(null, obj) &&
			(ReferenceEquals(this, obj) || obj is ServerRequestedAuthentication && this.Equals((ServerRequestedAuthentication)obj));

		public override int GetHashCode()
		{
			return this.StringRepresentation().GetHashCode();
		}

		private void DeserializeExtensionData()
		{
			using (DataReader dr = DataReaderFactory.Default.Create(this.ExtensionData))
			{
				// The outer length is only range-checked, not matched against the data; leftover
				// bytes are rejected by the IsFullyConsumed check.
				ushort len = dr.ReadUInt16();
				if (len < AuthoritiesLengthMin || len > AuthoritiesLengthMax)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}

				ushort authLen = dr.ReadUInt16();

				if (authLen < AuthoritiesMinVectorLength || authLen > AuthoritiesMaxVectorLength)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}

				this.authorities = DataReaderExtensions.ReadList<DistinguishedName>(
					dr,
					distinguishedNameReader,
					authLen);

				if (!DataReaderExtensions.IsFullyConsumed(dr))
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		private static DistinguishedName ReadDistinguishedNameReader(DataReader dr)
		{
			ushort dnLen = dr.ReadUInt16();
			if (dnLen < MinAuthorityLength || dnLen > MaxAuthorityLength)
			{
				throw new TlsException("Invalid raw (byte[]) data for extension.");
			}

			// Reads exactly dnLen bytes and hands them to the DistinguishedName constructor.
			return new DistinguishedName(dr.ReadBytes(dnLen));
		}

		private string StringRepresentation()
		{
			string authoritiesString = string.Empty;
			LowLevelArray<DistinguishedName> authorities = this.Authorities;
			foreach (var current in authorities)
			{
				// The first name is taken as is, and each later one is appended after a semicolon,
				// as in A;B;C. An empty list gives an empty string.
				authoritiesString = authoritiesString.Equals(string.Empty)
					? current.ToString()
					: (authoritiesString + ";" + current);
			}

			return authoritiesString;
		}

		/// <summary>
		/// Single delegate instance passed to ReadList for each parse.
		/// </summary>
		[NotNullOrDefault]
		private static Func<DataReader, DistinguishedName> distinguishedNameReader = ReadDistinguishedNameReader;
	}
}
