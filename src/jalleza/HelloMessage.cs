/*
 * Base for hello messages that hold the raw extension block. GetExtension scans its two-byte type
 * and length records, and GetSignatureAlgorithms checks the length prefix of the signature
 * algorithm extension.
 */
using Rebex.Net;

namespace jalleza
{
	internal abstract class HelloMessage : HandshakeMessage
	{
		protected byte[] extensionData;

		public byte[] ExtensionData
		{
			get
			{
				return this.extensionData;
			}
		}

		public HelloMessage(vresz type) : base(type)
		{
		}

		public holxl<byte> GetSignatureAlgorithms()
		{
			holxl<byte> extension = GetExtension(eafyg.wjknr, false);
			if (extension.ljzfm)
			{
				return extension;
			}

			// The total must be even and equal the big-endian prefix plus 2; for example, 6 bytes
			// starting 00 04 pass.
			if ((extension.enwcm & 1) != 0 || (extension[0] << 8) + extension[1] + 2 != extension.enwcm)
			{
				throw new TlsException(xsgpt.dkaeu, "Invalid extension data.");
			}

			return extension;
		}

		public holxl<byte> GetExtension(eafyg extensionType, bool includeHeader = false)
		{
			if (extensionData == null)
			{
				return holxl<byte>.oyfgx;
			}

			SshBuffer reader = new SshBuffer(extensionData);
			int end = reader.dlrra - 1;
			while (reader.jrdfk < end)
			{
				ushort type = reader.xopel();
				holxl<byte> header = holxl<byte>.oyfgx;
				if (includeHeader)
				{
					// Captures the two length bytes, then rewinds so they are read again as the
					// length below.
					header = fzfnn.sxgrv<byte>(reader.fchvu(2));
					reader.jrdfk -= 2;
				}

				int length = reader.xopel();
				if (type == (int)extensionType)
				{
					byte[] data = reader.fchvu(length);
					if (!includeHeader)
					{
						return (holxl<byte>)data;
					}

					return fzfnn.sxgrv<byte>(data).iscfu(header);
				}

				reader.mtljn(length);
			}

			return holxl<byte>.oyfgx;
		}
	}
}
