using System;
using Rebex;
using Rebex.Security.Authentication;

namespace jalleza
{
	// Represents channel binding specification (prefix and binary data).
	internal sealed class fyjwg : IEquatable<fyjwg>
	{
		private const string TlsUniquePrefix = "tls-unique:";

		private const string TlsServerEndPointPrefix = "tls-server-end-point:";

		private static readonly byte[] tlsUniquePrefixBytes = EncodingTools.ASCII.GetBytes(TlsUniquePrefix);

		private static readonly byte[] tlsServerEndPointPrefixBytes = EncodingTools.ASCII.GetBytes(TlsServerEndPointPrefix);

		/// <summary>
		/// Static fields initialize in textual order. These instances must follow the prefix byte
		/// arrays, or their ifbtd would be null.
		/// </summary>
		private static readonly fyjwg tlsUnique = new fyjwg(ChannelBindingType.TlsUnique);

		private static readonly fyjwg tlsServerEndPoint = new fyjwg(ChannelBindingType.TlsServerEndPoint);

		private ChannelBindingType bindingType;

		private string uniquePrefix;

		private byte[] prefixBytes;

		// Type of the channel binding.
		public ChannelBindingType riqtw { get => bindingType; private set => bindingType = value; }

		// Specifies the unique prefix for the channel binding type.
		public string cvtxr { get => uniquePrefix; private set => uniquePrefix = value; }

		/// <summary>
		/// Returns the shared static array, so writing to it changes the prefix for every binding
		/// of that type.
		/// </summary>
		internal byte[] ifbtd { get => prefixBytes; private set => prefixBytes = value; }

		public fyjwg(ChannelBindingType type)
		{
			// Only values 1 and 2 are accepted. Checking here lets both prefix lookups below
			// assume a known type.
			if ((int)type < 1 || (int)type > 2)
			{
				throw new ArgumentException("type");
			}
			riqtw = type;
			cvtxr = GetUniquePrefix(type);
			ifbtd = GetPrefixBytes(type);
		}

		public bool Equals(fyjwg other)
		{
			if (other == null)
			{
				return false;
			}
			if (this == other)
			{
				return true;
			}
			if (riqtw == other.riqtw)
			{
				// The prefix follows from the type, so matching types always have matching
				// prefixes.
				return cvtxr == other.cvtxr;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			if (obj is fyjwg)
			{
				return Equals((fyjwg)obj);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Mixes the same two fields Equals compares, so equal instances hash alike.
			return (int)riqtw * 397 ^ cvtxr.GetHashCode();
		}

		//
		// Summary:
		//     Returns a string that represents the current object.
		//
		//
		// Returns:
		//     A string that represents the current object.
		public override string ToString()
		{
			return apdrl.esukn("Type: {0}, UniquePrefix: {1}", riqtw, cvtxr);
		}

		//
		// Summary:
		//     Readonly instance of RFC 5929 specification for 'tls-unique' channel binding.
		public static fyjwg ertvu => tlsUnique;

		//
		// Summary:
		//     Readonly instance of RFC 5929 specification for 'tls-server-end-point' channel
		//     binding.
		public static fyjwg rwrpn => tlsServerEndPoint;

		// Channel binding type
		internal static fyjwg rdlww(ChannelBindingType type)
		{
			// Known types return the shared instances. Anything else reaches the constructor,
			// which throws.
			return type switch
			{
				ChannelBindingType.TlsUnique => ertvu, 
				ChannelBindingType.TlsServerEndPoint => rwrpn, 
				_ => new fyjwg(type), 
			};
		}

		private static byte[] GetPrefixBytes(ChannelBindingType type)
		{
			return type switch
			{
				ChannelBindingType.TlsUnique => tlsUniquePrefixBytes, 
				ChannelBindingType.TlsServerEndPoint => tlsServerEndPointPrefixBytes, 
				_ => throw new ArgumentException("bindingType"), 
			};
		}

		// Channel binding type
		private static string GetUniquePrefix(ChannelBindingType type)
		{
			return type switch
			{
				ChannelBindingType.TlsUnique => TlsUniquePrefix, 
				ChannelBindingType.TlsServerEndPoint => TlsServerEndPointPrefix, 
				_ => throw new ArgumentException("type"), 
			};
		}
	}
}
