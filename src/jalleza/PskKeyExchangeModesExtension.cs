/*
 * Holds a set of key-exchange modes (iufdx values), either built from a caller's list or parsed
 * from raw extension data, and answers whether a given mode is present. After the 16-bit extension
 * length, the body is a one-byte count followed by one byte per mode. oxkhu caches modesLength and
 * extensionLength, and mocls writes those cached values, so oxkhu has to run before mocls.
 */
using Rebex;

namespace jalleza
{
	internal class PskKeyExchangeModesExtension : xznkx, System.IEquatable<PskKeyExchangeModesExtension>
	{
		[hzafr]
		private ilkok<iufdx> keModes;

		private ushort extensionLength;

		private int modesLength;

		public ilkok<iufdx> KeModes
		{
			get
			{
				return keModes;
			}
		}

		public PskKeyExchangeModesExtension(ilkok<iufdx> keModes, bqrsw handshakeType)
			: base(noxfr.eielh, handshakeType)
		{
			if (keModes.ewrwk)
			{
				throw new System.ArgumentException("keModes");
			}
			this.keModes = keModes;
		}

		public PskKeyExchangeModesExtension(holxl<byte> extensionData, bqrsw handshakeType)
			: base(noxfr.eielh, extensionData, handshakeType)
		{
			ParseExtensionData();
		}

		public bool SupportsPskKe()
		{
			return ContainsMode(iufdx.hbiwx);
		}

		public bool SupportsPskDheKe()
		{
			return ContainsMode(iufdx.pambd);
		}

		private bool ContainsMode(iufdx mode)
		{
			// In the rhbcl form the single mode sits in aglwu; otherwise the awdzg array is
			// scanned linearly.
			if (keModes.rhbcl)
			{
				return keModes.aglwu == mode;
			}
			iufdx[] modes = keModes.awdzg;
			int index = 0;
			while (true)
			{
				if (index < modes.Length)
				{
					if (modes[index] == mode)
					{
						break;
					}
					index++;
					continue;
				}
				return false;
			}
			return true;
		}

		private void ParseExtensionData()
		{
			yqgfp reader = iakhx.rjapa.quept(tnxey);
			try
			{
				if (reader.xopel() < 1)
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				byte length = reader.ihzvt();
				// A count of 1 reads one mode directly; any other count, including 0, goes through
				// fqvye.aupgu with ModeReader.
				keModes = ((length != 1) ? ((ilkok<iufdx>)fqvye.aupgu(reader, ModeReader, length)) : ((ilkok<iufdx>)ReadMode(reader)));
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

		private static iufdx ReadMode(yqgfp reader)
		{
			// Each byte is checked with sfwow.zdomf before the cast, so an unrecognised value
			// raises the same parse error as a bad length.
			byte value = reader.ihzvt();
			if (!sfwow.zdomf((iufdx)value))
			{
				throw new lxyxa("Invalid raw (byte[]) data for extension.");
			}
			return (iufdx)value;
		}

		public bool Equals(PskKeyExchangeModesExtension other)
		{
			return KeModes.Equals(other.KeModes);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is PskKeyExchangeModesExtension))
			{
				return false;
			}
			return Equals((PskKeyExchangeModesExtension)obj);
		}

		public override int GetHashCode()
		{
			return KeModes.GetHashCode();
		}

		protected override ushort oxkhu()
		{
			modesLength = KeModes.ktibz;
			// The extra byte is the count prefix; with ktibz of 2 this gives extensionLength 3.
			extensionLength = (ushort)(modesLength + 1);
			return extensionLength;
		}

		protected override void mocls(SshBuffer stream)
		{
			stream.xgiaf(extensionLength);
			stream.zpmsz((byte)modesLength);
			using (ilkok<iufdx>.rlind enumerator = keModes.eihgm())
			{
				while (enumerator.MoveNext())
				{
					iufdx current = enumerator.Current;
					stream.zpmsz((byte)current);
				}
			}
		}

		[hzafr]
		private static System.Func<yqgfp, iufdx> ModeReader = new System.Func<yqgfp, iufdx>(ReadMode);
	}
}
