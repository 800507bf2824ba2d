/*
 * Defines TLS handshake extensions and the value types they carry, each able to be built from
 * typed values or parsed from raw extension bytes. The raw-data constructors hand the bytes to
 * ExtensionBase, which exposes them as RawExtensionData. Their parse methods then read a leading
 * 16-bit length, check its value, read the body and throw TlsException if any bytes are left over.
 * For writing, GetDataLength returns the value of that leading length field and WriteData emits
 * the field followed by the body. In KeyShareExtension and SupportedGroupsExtension, WriteData
 * reuses lengths that GetDataLength stores in fields, so GetDataLength must run before WriteData.
 */
using System;
using System.Collections.Generic;

namespace TinySftpServer.Tls
{
	/// <summary>
	/// Key share that carries only one chosen group; its body is a length field that must equal 2,
	/// followed by the 2-byte group code.
	/// </summary>
	internal class HelloRetryKeyShareExtension: ExtensionBase, IEquatable<HelloRetryKeyShareExtension>
	{
		/// <summary>
		/// Byte size of one group code; parseData, GetDataLength and WriteData use the literal 2
		/// rather than this constant.
		/// </summary>
		public const ushort SelectedGroupLength = 2;

		private NamedGroup group;

		public HelloRetryKeyShareExtension(NamedGroup selectedGroup, HandshakeType handshakeType) : base(ExtensionType.KeyShare, handshakeType)
		{
			ArgumentChecks.CheckDefined(selectedGroup);
			group = selectedGroup;
		}

		public HelloRetryKeyShareExtension(ArraySlice<byte> extensionData, HandshakeType handshakeType) : base(ExtensionType.KeyShare, extensionData, handshakeType)
		{
			parseData();
		}

		public NamedGroup SelectedGroup => group;

		private void parseData()
		{
			using (ExtendedBinaryReader data = BinaryReaderFactory.Instance.Create(base.RawExtensionData))
			{
				// Exactly one group code may follow, so any length other than 2 is rejected before
				// the group is read.
				if (data.ReadUInt16() != 2)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}

				group = (NamedGroup) data.ReadUInt16();
				// Rejects input such as a correct length of 2 that is followed by extra bytes.
				if (!ReaderHelper.IsAtEnd(data))
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		public bool Equals(HelloRetryKeyShareExtension other)
		{
			// Only the group is compared; the handshake type given to the base is ignored.
			return SelectedGroup == other.SelectedGroup;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is HelloRetryKeyShareExtension)
			{
				return Equals((HelloRetryKeyShareExtension) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// The group's numeric code serves as the hash, so extensions with the same group hash
			// alike, as Equals requires.
			return (ushort) SelectedGroup;
		}

		protected override ushort GetDataLength()
		{
			// Counts the bytes after the length field, which here is only the 2-byte group code.
			return 2;
		}

		protected override void WriteData(BigEndianWriter writer)
		{
			writer.WriteUInt16(2);
			writer.WriteUInt16((ushort) group);
		}
	}
	/// <summary>
	/// Key share extension that holds a single KeyShareEntryBase, whose length and bytes are
	/// delegated to the entry.
	/// </summary>
	internal class KeyShareExtension: ExtensionBase, IEquatable<KeyShareExtension>
	{
		private KeyShareEntryBase serverShare;

		/// <summary>
		/// Set by GetDataLength and written by WriteData as the length prefix; it stays 0 until
		/// GetDataLength has run.
		/// </summary>
		private ushort lengthInBytes;

		public KeyShareExtension(KeyShareEntryBase serverShare, HandshakeType handshakeType) : base(ExtensionType.KeyShare, handshakeType)
		{
			// An entry that reports IsInitialized as false is rejected with ArgumentNullException,
			// the same as a missing one.
			if (!serverShare.IsInitialized)
			{
				throw new ArgumentNullException("serverShare");
			}
			this.serverShare = serverShare;
		}

		public KeyShareExtension(ArraySlice<byte> extensionData, HandshakeType handshakeType) : base(ExtensionType.KeyShare, extensionData, handshakeType)
		{
			parseData();
		}

		public KeyShareEntryBase ServerShare => serverShare;

		private void parseData()
		{
			using (ExtendedBinaryReader data = BinaryReaderFactory.Instance.Create(base.RawExtensionData))
			{
				// Only a zero length is rejected here; the value is not compared with the entry's
				// size, but the IsAtEnd check below rejects leftover bytes.
				if (data.ReadUInt16() == 0)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}

				serverShare = KeyShareEntryBase.FromBinaryReader(data);
				if (!ReaderHelper.IsAtEnd(data))
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		public bool Equals(KeyShareExtension other)
		{
			return ServerShare.Equals(other.ServerShare);
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is KeyShareExtension)
			{
				return Equals((KeyShareExtension) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return ServerShare.GetHashCode();
		}

		protected override ushort GetDataLength()
		{
			// Cached so that WriteData writes the same prefix that was reported here.
			lengthInBytes = serverShare.GetLengthInBytes();
			return lengthInBytes;
		}

		protected override void WriteData(BigEndianWriter writer)
		{
			if (!ServerShare.IsInitialized)
			{
				throw new InvalidOperationException("Invalid (uninitialized) extension.");
			}

			// Writes the value cached by GetDataLength, so that call has to come first or the
			// prefix is 0.
			writer.WriteUInt16(lengthInBytes);
			serverShare.WriteTo(writer);
		}
	}
	/// <summary>
	/// Supported-groups extension whose body is an outer length, an inner list length and then one
	/// 2-byte code per group.
	/// </summary>
	internal class SupportedGroupsExtension: ExtensionBase, IEquatable<SupportedGroupsExtension>
	{
		/// <summary>
		/// For parsed instances, groups is filled by parseData; otherwise it is the slice passed
		/// in, which must not be null.
		/// </summary>
		private ArraySlice<NamedGroup> groups;

		private int listLength;

		private ushort totalLength;

		/// <summary>
		/// Smallest list in bytes, which is room for one group code.
		/// </summary>
		public const int MinListLength = 2;

		public const int MaxPayloadSize = 65535;

		public SupportedGroupsExtension(ArraySlice<NamedGroup> list, HandshakeType handshakeType) : base(ExtensionType.SupportedGroups, handshakeType)
		{
			if (list.IsNull)
			{
				throw new ArgumentNullException("list");
			}
			groups = list;
		}

		public SupportedGroupsExtension(ArraySlice<byte> extensionData, HandshakeType handshakeType) : base(ExtensionType.SupportedGroups, extensionData, handshakeType)
		{
			parseData();
		}

		public ArraySlice<NamedGroup> SupportedGroups => groups;

		private void parseData()
		{
			using (ExtendedBinaryReader data = BinaryReaderFactory.Instance.Create(base.RawExtensionData))
			{
				// The outer length must be at least 2 to cover the inner length field; it is not
				// checked against the inner length itself.
				if (data.ReadUInt16() < 2)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}

				ushort listLengthInBytes = data.ReadUInt16();
				// Example: a list length of 6 gives 3 groups. A length of 5 fails the odd-length
				// test, and 0 fails the minimum, so both throw.
				if (listLengthInBytes >= MinListLength && listLengthInBytes <= MaxPayloadSize && !IsOddLength(listLengthInBytes))
				{
					int count = listLengthInBytes / 2;
					// Reads count group codes through namedGroupReader, and the IsAtEnd check that
					// follows rejects trailing bytes.
					groups = (ArraySlice<NamedGroup>) ReaderHelper.ReadArray<NamedGroup>(data, namedGroupReader, count);
					if (!ReaderHelper.IsAtEnd(data))
					{
						throw new TlsException("Invalid raw (byte[]) data for extension.");
					}
				}
				else
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		private static NamedGroup ReadNamedGroup(ExtendedBinaryReader reader)
		{
			// The code is cast straight to NamedGroup without checking that the enum defines it.
			return (NamedGroup) reader.ReadUInt16();
		}

		private static bool IsOddLength(ushort length)
		{
			return length % 2 != 0;
		}

		public bool Equals(SupportedGroupsExtension other)
		{
			return SupportedGroups.Equals(other.SupportedGroups);
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is SupportedGroupsExtension)
			{
				return Equals((SupportedGroupsExtension) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return SupportedGroups.GetHashCode();
		}

		protected override ushort GetDataLength()
		{
			// Example: 3 groups give a listLength of 6 and a totalLength of 8, which counts the
			// list plus its own 2-byte length field.
			listLength = (ushort) SupportedGroups.Count * 2;
			totalLength = (ushort) (listLength + 2);
			return totalLength;
		}

		protected override void WriteData(BigEndianWriter writer)
		{
			// Both lengths come from the last GetDataLength call, so that call must come before
			// this one.
			writer.WriteUInt16(totalLength);
			writer.WriteUInt16((ushort) listLength);
			using (ArraySlice<NamedGroup>.Enumerator enumerator = groups.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					NamedGroup item = enumerator.Current;
					writer.WriteUInt16((ushort) item);
				}
			}
		}

		/// <summary>
		/// One static delegate that every parse reuses.
		/// </summary>
		private static readonly Func<ExtendedBinaryReader, NamedGroup> namedGroupReader = new Func<ExtendedBinaryReader, NamedGroup>(ReadNamedGroup);
	}
	/// <summary>
	/// Pairs a group with a flag; two preferences are equal only when both the group and the flag
	/// match.
	/// </summary>
	internal struct KeySharePreference: IEquatable<KeySharePreference>
	{
		public NamedGroup Group;

		public bool GenerateKeyShare;

		public KeySharePreference(NamedGroup namedGroup, bool generateKeyShare)
		{
			Group = namedGroup;
			GenerateKeyShare = generateKeyShare;
		}

		public bool Equals(KeySharePreference other)
		{
			return EqualityComparer<NamedGroup>.Default.Equals(Group, other.Group) && GenerateKeyShare == other.GenerateKeyShare;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is KeySharePreference)
			{
				return Equals((KeySharePreference) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// Multiplies the group code by 397 and XORs in the flag's hash, so swapping the flag
			// changes the result.
			return ((ushort) Group * 397) ^ GenerateKeyShare.GetHashCode();
		}
	}
	/// <summary>
	/// Pre-shared key offer holding a list of identities and a list of binders, which must have the
	/// same count.
	/// </summary>
	internal struct OfferedPsks: IEquatable<OfferedPsks>
	{
		/// <summary>
		/// FromBigEndianReader uses the literal 7 as the smallest identities length, equal to this
		/// constant.
		/// </summary>
		public const int SizeWithOnlyEmptyShares = 7;

		public const int MaxPayloadSize = 65535;

		/// <summary>
		/// FromBigEndianReader uses the literal 33 as the smallest binders length, equal to this
		/// constant.
		/// </summary>
		public const int MinPayloadSize = 33;

		public const int MaxShareLengthInBytes = 65535;

		public const string IdentitiesAndBindersHaveSameLength = "Identities and binders should have same length.";

		private CompactList<PskIdentity> identityList;

		private CompactList<PskBinderEntry> binderList;

		/// <summary>
		/// False in default(OfferedPsks); ensureInitialized then throws before any length or write
		/// work.
		/// </summary>
		private bool isInitialized;

		public OfferedPsks(CompactList<PskIdentity> identities, CompactList<PskBinderEntry> binders)
		{
			// CompactList holds one item in SingleItem and several in Items, so each shape is
			// checked on its own path; an empty list, or any item that is not initialized, is
			// rejected.
			if (identities.IsEmpty || (identities.HasSingleItem && !identities.SingleItem.IsInitialized) || (identities.HasMultipleItems && !allInitialized(identities)))
			{
				throw new ArgumentException("identities");
			}

			if (binders.IsEmpty || (binders.HasSingleItem && !binders.SingleItem.IsInitialized) || (binders.HasMultipleItems && !allInitialized(binders)))
			{
				throw new ArgumentException("binders");
			}

			// Both lists already passed their checks, so only the counts are compared here.
			if (identities.Count != binders.Count)
			{
				throw new ArgumentException(IdentitiesAndBindersHaveSameLength);
			}

			identityList = identities;
			binderList = binders;
			isInitialized = true;
		}

		private static bool allInitialized(CompactList<PskIdentity> list)
		{
			using (CompactList<PskIdentity>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PskIdentity item = enumerator.Current;
					if (!item.IsInitialized)
					{
						return false;
					}
				}
			}

			return true;
		}

		private static bool allInitialized(CompactList<PskBinderEntry> list)
		{
			using (CompactList<PskBinderEntry>.Enumerator enumerator = list.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PskBinderEntry element = enumerator.Current;
					if (!element.IsInitialized)
					{
						return false;
					}
				}
			}

			return true;
		}

		public CompactList<PskIdentity> Identities => identityList;

		public CompactList<PskBinderEntry> Binders => binderList;

		public bool IsInitialized => isInitialized;

		public bool Equals(OfferedPsks other)
		{
			if (!Identities.Equals(other.Identities))
			{
				return false;
			}

			return Binders.Equals(other.Binders);
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is OfferedPsks)
			{
				return Equals((OfferedPsks) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return (Identities.GetHashCode() * 397) ^ Binders.GetHashCode();
		}

		/// <summary>
		/// Example: identities of 10 bytes and binders of 33 bytes give 2 + 10 + 2 + 33 = 47, where
		/// each 2 is a vector length field.
		/// </summary>
		public int GetLengthInBytes()
		{
			ensureInitialized();
			return 2 + getIdentitiesLength() + 2 + getBindersLength();
		}

		public void WriteTo(BigEndianWriter writer)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("stream");
			}

			ensureInitialized();
			writeIdentities(writer);
			// Binders follow the identities as their own vector, with a 16-bit byte count first.
			writer.WriteUInt16(getBindersLength());
			// The single-item shape keeps its entry outside Items, so it is written directly.
			if (binderList.HasSingleItem)
			{
				PskBinderEntry binder = binderList.SingleItem;
				binder.WriteTo(writer);
				return;
			}

			using (CompactList<PskBinderEntry>.Enumerator enumerator = Binders.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.WriteTo(writer);
				}
			}
		}

		public static OfferedPsks FromBigEndianReader(ExtendedBinaryReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("bigEndianDataReader");
			}

			ushort identitiesBytesCount = reader.ReadUInt16();
			// Identities shorter than 7 bytes are rejected before any entry is read.
			if (identitiesBytesCount < 7 || identitiesBytesCount > 65535)
			{
				throw new TlsException("Invalid raw (byte[]) data for extension.");
			}

			// Reads PskIdentity entries until identitiesBytesCount bytes have been consumed.
			ArraySlice<PskIdentity> identities = ReaderHelper.ReadVector<PskIdentity>(reader, PskIdentity.ReadFrom, identitiesBytesCount);
			ushort bindersByteCount = reader.ReadUInt16();
			// Binders shorter than 33 bytes are rejected the same way.
			if (bindersByteCount < 33 || bindersByteCount > 65535)
			{
				throw new TlsException("Invalid raw (byte[]) data for extension.");
			}

			ArraySlice<PskBinderEntry> binders = ReaderHelper.ReadVector<PskBinderEntry>(reader, PskBinderEntry.FromBigEndianReader, bindersByteCount);
			// The constructor checks the parsed lists again, so empty lists or differing counts
			// throw ArgumentException here instead of TlsException.
			return new OfferedPsks((CompactList<PskIdentity>) identities, (CompactList<PskBinderEntry>) binders);
		}

		/// <summary>
		/// Size of the binders section alone, including its 2-byte length field.
		/// </summary>
		public int GetBindersLengthInBytes()
		{
			return 2 + getBindersLength();
		}

		private void writeIdentities(BigEndianWriter writer)
		{
			// Computed before the entries are written, because the length prefix comes first.
			ushort identitiesLengthInBytes = getIdentitiesLength();
			writer.WriteUInt16(identitiesLengthInBytes);
			if (identityList.HasSingleItem)
			{
				PskIdentity identity = identityList.SingleItem;
				identity.WriteTo(writer);
				return;
			}

			PskIdentity[] items = identityList.Items;
			for (int i = 0; i < items.Length; i++)
			{
				PskIdentity item = items[i];
				item.WriteTo(writer);
			}
		}

		private void ensureInitialized()
		{
			if (!IsInitialized)
			{
				ThrowHelper.ThrowNotInitialized<OfferedPsks>();
			}
		}

		/// <summary>
		/// Sums the entry lengths in an int and casts the total to 16 bits, so a sum above 65535
		/// wraps.
		/// </summary>
		private ushort getBindersLength()
		{
			if (binderList.HasSingleItem)
			{
				return (ushort) binderList.SingleItem.GetLengthInBytes();
			}

			int length = 0;
			PskBinderEntry[] items = binderList.Items;
			for (int i = 0; i < items.Length; i++)
			{
				PskBinderEntry binder = items[i];
				length += binder.GetLengthInBytes();
			}

			return (ushort) length;
		}

		private ushort getIdentitiesLength()
		{
			if (identityList.HasSingleItem)
			{
				return (ushort) identityList.SingleItem.GetLengthInBytes();
			}

			int length = 0;
			PskIdentity[] items = identityList.Items;
			for (int i = 0; i < items.Length; i++)
			{
				PskIdentity identity = items[i];
				length += identity.GetLengthInBytes();
			}

			return (ushort) length;
		}
	}
	/// <summary>
	/// Pairs the bytes of a certificate extension OID with the bytes of its values;
	/// default(OidFilter) reports IsInitialized as false.
	/// </summary>
	internal struct OidFilter: IEquatable<OidFilter>
	{
		private bool isInitialized;

		private ArraySlice<byte> oid;

		private ArraySlice<byte> values;

		public OidFilter(ArraySlice<byte> certificateExtensionOid, ArraySlice<byte> certificateExtensionValues)
		{
			// Clears every field first, since a struct constructor must assign all of them.
			this = default(OidFilter);
			// A slice that wraps a null array stands for a missing argument and is rejected.
			if (certificateExtensionOid == (ArraySlice<byte>) (byte[]) null)
			{
				throw new ArgumentNullException("certificateExtensionOid");
			}

			if (certificateExtensionValues == (ArraySlice<byte>) (byte[]) null)
			{
				throw new ArgumentNullException("certificateExtensionValues");
			}

			oid = certificateExtensionOid;
			values = certificateExtensionValues;
			isInitialized = true;
		}

		public bool IsInitialized => isInitialized;

		public ArraySlice<byte> CertificateExtensionOid => oid;

		public ArraySlice<byte> CertificateExtensionValues => values;

		public bool Equals(OidFilter other)
		{
			if (CertificateExtensionOid.Equals(other.CertificateExtensionOid))
			{
				return CertificateExtensionValues.Equals(other.CertificateExtensionValues);
			}

			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is OidFilter)
			{
				return Equals((OidFilter) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// Combines both hashes using the same 397 scheme as the other types in this file.
			return (CertificateExtensionOid.GetHashCode() * 397) ^ CertificateExtensionValues.GetHashCode();
		}
	}
	/// <summary>
	/// Holds a list of OID filters; equality and hashing depend only on that list.
	/// </summary>
	internal class OidFiltersExtension: ExtensionBase, IEquatable<OidFiltersExtension>
	{
		private ArraySlice<OidFilter> filterList;

		public OidFiltersExtension(ArraySlice<OidFilter> filters, HandshakeType handshakeMessageType) : base(ExtensionType.OidFilters, handshakeMessageType)
		{
			if (filters.IsNull)
			{
				throw new ArgumentNullException("filters");
			}

			filterList = filters;
		}

		public ArraySlice<OidFilter> Filters => filterList;

		public bool Equals(OidFiltersExtension other)
		{
			return Filters.Equals(other.Filters);
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is OidFiltersExtension)
			{
				return Equals((OidFiltersExtension) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			return Filters.GetHashCode();
		}
	}
	/// <summary>
	/// Padding extension. paddingSize is the whole size including 4 bytes of overhead, and only the
	/// remainder is filled with random bytes.
	/// </summary>
	internal class MapPaddingExtension: ExtensionBase, IEquatable<MapPaddingExtension>
	{
		private ushort paddingSize;

		public MapPaddingExtension(ushort rawPaddingSizeInBytes, HandshakeType handshakeType) : base(ExtensionType.Padding, handshakeType)
		{
			paddingSize = rawPaddingSizeInBytes;
		}

		public MapPaddingExtension(ArraySlice<byte> extensionData, HandshakeType handshakeType) : base(ExtensionType.Padding, extensionData, handshakeType)
		{
			ParseData();
		}

		public bool HasPadding => paddingSize > 0;

		public ushort RawPaddingSize => paddingSize;

		public ushort TotalLengthInBytes
		{
			get
			{
				if (HasPadding)
				{
					// Example: a raw size of 10 gives 10, a raw size of 3 is raised to 4, and a
					// raw size of 0 gives 0.
					return Math.Max((ushort) 4, RawPaddingSize);
				}

				return 0;
			}
		}

		public ushort DataLengthInBytes
		{
			get
			{
				// Example: a raw size of 10 leaves 6 data bytes, while any size of 4 or less
				// leaves none.
				if (!HasPadding || RawPaddingSize <= 4)
				{
					return 0;
				}

				return (ushort) (RawPaddingSize - 4);
			}
		}

		/// <summary>
		/// With a padding size of zero the extension is not written at all.
		/// </summary>
		public override bool ShouldWrite => HasPadding;

		/// <summary>
		/// Lets the total padding size be set after construction, using the same meaning as the
		/// constructor argument.
		/// </summary>
		public void DefineLengthInBytes(ushort length)
		{
			paddingSize = length;
		}

		public bool Equals(MapPaddingExtension other)
		{
			if (other == null)
			{
				return false;
			}

			if ((object) this == (object) other)
			{
				return true;
			}

			// The base fields must match as well as the padding size.
			if (base.Equals((ExtensionBase) other))
			{
				return paddingSize == other.paddingSize;
			}

			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if ((object) this == obj)
			{
				return true;
			}

			// Requires the exact runtime type, so a subclass instance never equals this one.
			if (obj.GetType() != GetType())
			{
				return false;
			}

			return Equals((MapPaddingExtension) obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode() * 397 ^ paddingSize.GetHashCode();
		}

		protected override ushort? GetOptionalLength()
		{
			// With no padding there is no optional length, which matches ShouldWrite being false.
			if (!HasPadding)
			{
				return null;
			}

			return base.GetOptionalLength();
		}

		protected override ushort GetDataLength()
		{
			return DataLengthInBytes;
		}

		protected override void WriteData(BigEndianWriter writer)
		{
			ushort missingBytesCount = DataLengthInBytes;
			writer.WriteUInt16(missingBytesCount);
			// For sizes of 4 or less only a zero length is written.
			if (DataLengthInBytes == 0)
			{
				return;
			}

			// The rented buffer may be larger than needed, so the slice limits it to
			// DataLengthInBytes; the buffer goes back in finally without being cleared.
			ArraySlice<byte> data = SliceFactory.Create<byte>(BufferPool<byte>.Shared.Rent(DataLengthInBytes), 0, DataLengthInBytes);
			try
			{
				// Fills the padding with random bytes.
				CryptoRandom.GenerateNext(data);
				BinaryWriterHelper.WriteRaw(writer, data);
			}
			finally
			{
				if (!data.IsNull)
				{
					BufferPool<byte>.Shared.Return(data.Array, false);
				}
			}
		}

		private void ParseData()
		{
			using (ExtendedBinaryReader data = BinaryReaderFactory.Instance.Create(base.RawExtensionData))
			{
				// Example: a count of 6 skips 6 bytes and records a paddingSize of 10; any count
				// above 65531 wraps through the ushort cast.
				ushort bytesCount = data.ReadUInt16();
				data.Skip(bytesCount);
				paddingSize = (ushort) (bytesCount + 4);
				if (!ReaderHelper.IsAtEnd(data))
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}
	}
	/// <summary>
	/// Extension with an empty body: its length field is 0 and nothing follows it.
	/// </summary>
	internal class PostHandshakeAuthExtension: ExtensionBase, IEquatable<PostHandshakeAuthExtension>
	{
		private const ushort DataLength = 0;

		public PostHandshakeAuthExtension(HandshakeType handshakeType) : base(ExtensionType.PostHandshakeAuth, handshakeType, 0)
		{
		}

		public PostHandshakeAuthExtension(ArraySlice<byte> extensionData, HandshakeType handshakeType) : base(ExtensionType.PostHandshakeAuth, extensionData, handshakeType)
		{
			ParseData();
		}

		public static PostHandshakeAuthExtension Instance => instance;

		public bool Equals(PostHandshakeAuthExtension other)
		{
			// There is no data to compare, so any two instances are equal.
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is PostHandshakeAuthExtension)
			{
				return Equals((PostHandshakeAuthExtension) obj);
			}
			else
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// All instances share the type's hash, consistent with Equals always returning true.
			return GetType().GetHashCode();
		}

		protected override ushort GetDataLength()
		{
			return 0;
		}

		protected override void WriteData(BigEndianWriter writer)
		{
			writer.WriteUInt16(0);
		}

		private void ParseData()
		{
			using (ExtendedBinaryReader data = BinaryReaderFactory.Instance.Create(base.RawExtensionData))
			{
				// Anything other than a zero length followed directly by the end of the data is
				// rejected.
				if (data.ReadUInt16() != 0 || !ReaderHelper.IsAtEnd(data))
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		/// <summary>
		/// Shared instance built for ClientHello through the constructor that passes a data length
		/// of 0 to the base.
		/// </summary>
		private static readonly PostHandshakeAuthExtension instance = new PostHandshakeAuthExtension(HandshakeType.ClientHello);
	}
}
