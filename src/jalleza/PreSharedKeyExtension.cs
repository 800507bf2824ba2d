/*
 * Models one extension that carries either a list of offered keys (sbgpr) or a single 16-bit
 * selected identity, depending on how it is built or parsed. Every constructor and reader sets
 * hasOfferedPsks and hasSelectedIdentity to opposite values. When parsing, the handshake type
 * picks the form: bqrsw.diwkx means the offered list, and any other type means the selected
 * identity. Serialising takes two steps: oxkhu computes and caches extensionLength, then mocls
 * writes that cached value followed by the body, so oxkhu must run first.
 */
using Rebex;

namespace jalleza
{
	internal class PreSharedKeyExtension : xznkx, System.IEquatable<PreSharedKeyExtension>
	{
		private const int DefaultSelectedIdentity = 0;

		[hzafr]
		private sbgpr offeredPsks;

		[hzafr]
		private bool isTruncated;

		[hzafr]
		private ushort selectedIdentity;

		[hzafr]
		private bool hasOfferedPsks;

		[hzafr]
		private bool hasSelectedIdentity;

		private ushort extensionLength;

		public sbgpr OfferedPsks
		{
			get
			{
				return offeredPsks;
			}
		}

		public ushort SelectedIdentity
		{
			get
			{
				return selectedIdentity;
			}
		}

		public bool HasOfferedPsks
		{
			get
			{
				return hasOfferedPsks;
			}
		}

		public bool HasSelectedIdentity
		{
			get
			{
				return hasSelectedIdentity;
			}
		}

		public bool IsTruncated
		{
			get
			{
				return isTruncated;
			}
		}

		/// <summary>
		/// Offered-list form; a list whose ntgba is false is rejected, and isTruncated is only
		/// stored for IsTruncated.
		/// </summary>
		public PreSharedKeyExtension(sbgpr offeredPsks, bqrsw handshakeMessageType, bool isTruncated)
			: base(noxfr.pjvdd, handshakeMessageType)
		{
			if (!offeredPsks.ntgba)
			{
				throw new System.ArgumentException("offeredPsks");
			}
			this.offeredPsks = offeredPsks;
			this.isTruncated = isTruncated;
			hasOfferedPsks = true;
			hasSelectedIdentity = false;
		}

		public PreSharedKeyExtension(sbgpr offeredPsks, bqrsw handshakeMessageType)
			: this(offeredPsks, handshakeMessageType, isTruncated: false)
		{
		}

		public PreSharedKeyExtension(ushort selectedIdentity, bqrsw handshakeMessageType)
			: base(noxfr.pjvdd, handshakeMessageType)
		{
			this.selectedIdentity = selectedIdentity;
			hasSelectedIdentity = true;
			hasOfferedPsks = false;
		}

		public PreSharedKeyExtension(holxl<byte> extensionData, bqrsw handshakeType)
			: base(noxfr.pjvdd, extensionData, handshakeType)
		{
			ParseExtensionData();
		}

		/// <summary>
		/// Returns 0 in the selected-identity form, because offeredPsks is not set then.
		/// </summary>
		public int GetOfferedPsksSize()
		{
			if (!HasOfferedPsks)
			{
				return 0;
			}
			return OfferedPsks.mrdgj();
		}

		public bool Equals(PreSharedKeyExtension other)
		{
			if (SelectedIdentity != other.SelectedIdentity)
			{
				return false;
			}
			return OfferedPsks.Equals(other.OfferedPsks);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is PreSharedKeyExtension))
			{
				return false;
			}
			return Equals((PreSharedKeyExtension)obj);
		}

		public override int GetHashCode()
		{
			// Multiplication binds tighter than XOR, so this is (list hash * 397) ^ identity hash.
			return OfferedPsks.GetHashCode() * 397 ^ SelectedIdentity.GetHashCode();
		}

		protected override void mocls(SshBuffer stream)
		{
			stream.xgiaf(extensionLength);
			if (HasOfferedPsks)
			{
				offeredPsks.iqapc(stream);
				return;
			}
			stream.xgiaf(selectedIdentity);
		}

		/// <summary>
		/// The selected-identity body is one 16-bit value, hence the fixed 2; the offered-list
		/// length comes from npxla.
		/// </summary>
		protected override ushort oxkhu()
		{
			if (!HasOfferedPsks)
			{
				extensionLength = 2;
			}
			else
			{
				extensionLength = (ushort)offeredPsks.npxla();
			}
			return extensionLength;
		}

		private void ParseExtensionData()
		{
			yqgfp reader = iakhx.rjapa.quept(tnxey);
			try
			{
				// The leading 16-bit value must be at least 2, the size of the smallest body,
				// which is the selected identity.
				if (reader.xopel() < 2)
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				if (seiod == bqrsw.diwkx)
				{
					ReadOfferedPsks(reader);
				}
				else
				{
					ReadSelectedIdentity(reader);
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

		private void ReadSelectedIdentity(yqgfp reader)
		{
			selectedIdentity = reader.xopel();
			// If fqvye.joydr returns false after the read, the data is rejected with the same
			// exception as a short length.
			if (!fqvye.joydr(reader))
			{
				throw new lxyxa("Invalid raw (byte[]) data for extension.");
			}
			hasSelectedIdentity = true;
			hasOfferedPsks = false;
		}

		private void ReadOfferedPsks(yqgfp reader)
		{
			offeredPsks = sbgpr.xhmcm(reader);
			if (!fqvye.joydr(reader))
			{
				throw new lxyxa("Invalid raw (byte[]) data for extension.");
			}
			hasSelectedIdentity = false;
			hasOfferedPsks = true;
		}
	}
}
