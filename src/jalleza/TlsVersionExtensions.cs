/*
 * Maps numeric qirzk version codes to Rebex TlsVersion and TlsProtocol through two tables filled
 * once in the static constructor, and normalizes unrecognized codes in ToKnownVersion.
 */
using Rebex.Net;
using System.Collections.Generic;

namespace jalleza
{
	internal static partial class TlsVersionExtensions
	{
		private static readonly Dictionary<qirzk, TlsVersion> versions;

		private static readonly Dictionary<qirzk, TlsProtocol> protocols;

		
		static TlsVersionExtensions()
		{
			qirzk key = (qirzk)0;
			versions = new Dictionary<qirzk, TlsVersion>
			{
				{
					key,
					TlsVersion.None
				},
				{
					(qirzk)768,
					TlsVersion.SSL30
				},
				{
					(qirzk)769,
					TlsVersion.TLS10
				},
				{
					(qirzk)770,
					TlsVersion.TLS11
				},
				{
					(qirzk)771,
					TlsVersion.TLS12
				}
			};
			key = (qirzk)0;
			protocols = new Dictionary<qirzk, TlsProtocol>
			{
				{
					key,
					TlsProtocol.None
				},
				{
					(qirzk)768,
					TlsProtocol.SSL30
				},
				{
					(qirzk)769,
					TlsProtocol.TLS10
				},
				{
					(qirzk)770,
					TlsProtocol.TLS11
				},
				{
					(qirzk)771,
					TlsProtocol.TLS12
				}
			};
		}

		
		/// <summary>
		/// The indexer means any code outside the five mapped ones throws KeyNotFoundException.
		/// </summary>
		public static TlsVersion ToTlsVersion(this qirzk version)
		{
			return versions[version];
		}

		
		public static TlsProtocol ToTlsProtocol(this qirzk version)
		{
			return protocols[version];
		}

		
		public static qirzk ToKnownVersion(this qirzk version)
		{
			if (sfwow.occmj(version))
			{
				return version;
			}
			// For example, 32530 & 32512 equals 32512, so 32530 becomes qirzk.ymvhp. Codes
			// accepted by sfwow.occmj and codes failing the mask come back unchanged.
			if ((version & (qirzk)32512) == (qirzk)32512)
			{
				return qirzk.ymvhp;
			}
			return version;
		}
	}
}
