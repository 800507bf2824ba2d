/*
 * Represents a list of server names, each a ServerNameEntry with a name type, built from validated
 * entries or parsed from raw extension data, and writes it back out. An entry is a type byte, a
 * 16-bit length and the name's ASCII bytes, and the list is prefixed by its own 16-bit length.
 * oxkhu computes listLength and extensionLength and mocls writes them, so the two must be called
 * in that order.
 */
using Rebex;

namespace jalleza
{
	internal class ServerNameExtension : xznkx, System.IEquatable<ServerNameExtension>
	{
		private const ushort EmptyLength = 0;

		[hzafr]
		private ilkok<ServerNameEntry> serverNames;

		private ushort listLength;

		private ushort extensionLength;

		public const int MinListLength = 1;

		public const int MaxListLength = 65535;

		public const int MinNameLength = 1;

		public const int MaxNameLength = 65535;

		public const int NameTypeFieldLength = 1;

		public const int NameLengthFieldLength = 2;

		public const int ListLengthFieldLength = 2;

		public ilkok<ServerNameEntry> ServerNames
		{
			get
			{
				return serverNames;
			}
		}

		/// <summary>
		/// True in the rhbcl single-value form; otherwise false as soon as two entries share a
		/// NameType.
		/// </summary>
		public bool HasUniqueNameTypes
		{
			get
			{
				if (serverNames.rhbcl)
				{
					return true;
				}
				return !System.Linq.Enumerable.Any(
					System.Linq.Enumerable.GroupBy<ServerNameEntry, qpgzb>(serverNames, (ServerNameEntry entry) => entry.NameType),
					(System.Linq.IGrouping<qpgzb, ServerNameEntry> group) => System.Linq.Enumerable.Count(group) > 1);
			}
		}

		/// <summary>
		/// Every entry must report IsValid, which rules out default-constructed entries.
		/// </summary>
		public ServerNameExtension(ilkok<ServerNameEntry> hostNames, bqrsw handshakeType)
			: base(default(noxfr), handshakeType)
		{
			using (ilkok<ServerNameEntry>.rlind enumerator = hostNames.eihgm())
			{
				while (enumerator.MoveNext())
				{
					if (!enumerator.Current.IsValid)
					{
						throw new System.ArgumentException("Host name must be valid.");
					}
				}
			}
			serverNames = hostNames;
		}

		public ServerNameExtension(holxl<byte> extensionData, bqrsw handshakeType)
			: base(default(noxfr), extensionData, handshakeType)
		{
			ParseExtensionData();
		}

		public bool IsEmpty()
		{
			return ServerNames.ewrwk;
		}

		private void ParseExtensionData()
		{
			yqgfp reader = iakhx.rjapa.quept(tnxey);
			try
			{
				ushort length = reader.xopel();
				// A zero outer length stores holxl<ServerNameEntry>.oyfgx and reads nothing
				// further.
				if (length == 0)
				{
					serverNames = (ilkok<ServerNameEntry>)holxl<ServerNameEntry>.oyfgx;
					return;
				}
				if (length < 4)
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				int namesLength = reader.xopel();
				// The raw data must be exactly the two 16-bit lengths plus the list: one entry
				// named "a.b" takes 1 + 2 + 3 = 6 bytes, so namesLength 6 requires 10 raw bytes.
				if (namesLength < 1 || namesLength > 65535 || 4 + namesLength != tnxey.enwcm)
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				// fqvye.hadkk is given the list's byte length, not an entry count.
				serverNames = (ilkok<ServerNameEntry>)fqvye.hadkk(reader, ServerNameReader, namesLength);
				if (!fqvye.joydr(reader))
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Dispose();
				}
			}
		}

		public bool Equals(ServerNameExtension other)
		{
			return serverNames.Equals(other.serverNames);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is ServerNameExtension))
			{
				return false;
			}
			return Equals((ServerNameExtension)obj);
		}

		public override int GetHashCode()
		{
			return serverNames.GetHashCode();
		}

		protected override ushort oxkhu()
		{
			if (serverNames.ewrwk)
			{
				return 0;
			}
			// Each entry costs one type byte, a 16-bit length and its characters; "example.com"
			// alone gives 3 + 11 = 14, and the 2-byte list length makes extensionLength 16.
			listLength = (ServerNames.rhbcl ? ((ushort)(3 + ServerNames.aglwu.Length)) : ((ushort)System.Linq.Enumerable.Aggregate(ServerNames.awdzg, 0, (int total, ServerNameEntry entry) => total + 1 + 2 + entry.Length)));
			extensionLength = (ushort)(listLength + 2);
			return extensionLength;
		}

		protected override void mocls(SshBuffer stream)
		{
			stream.xgiaf(extensionLength);
			// With a zero length, only that zero is written and no list follows.
			if (extensionLength == 0)
			{
				return;
			}
			stream.xgiaf(listLength);
			using (ilkok<ServerNameEntry>.rlind enumerator = serverNames.eihgm())
			{
				while (enumerator.MoveNext())
				{
					ServerNameEntry current = enumerator.Current;
					stream.zpmsz((byte)current.NameType);
					stream.xgiaf((ushort)current.Length);
					// Length counts string characters and ASCII encodes one byte per character, so
					// the written length matches the bytes that follow.
					stream.zqixt(Rebex.EncodingTools.ASCII.GetBytes((string)current));
				}
			}
		}

		private static ServerNameEntry ReadServerName(yqgfp reader)
		{
			byte type = reader.ihzvt();
			if (!sfwow.utdpx((qpgzb)type))
			{
				// An unsupported type raises fymfq, unlike the lxyxa used for length errors.
				throw new fymfq("Unsupported SNI name type.");
			}
			int length = reader.xopel();
			if (length >= 1 && length <= 65535)
			{
				return new ServerNameEntry(fqvye.dokhi(reader, length), (qpgzb)type);
			}
			throw new lxyxa("Invalid raw (byte[]) data for extension.");
		}

		[hzafr]
		private static System.Func<yqgfp, ServerNameEntry> ServerNameReader = new System.Func<yqgfp, ServerNameEntry>(ReadServerName);
	}
}
