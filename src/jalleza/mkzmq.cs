/*
 * Builds, sizes, serializes and parses a TLS CertificateRequest handshake message. The message
 * holds a one-byte-counted list of certificate type bytes, then a two-byte-counted list of
 * signature algorithm codes, then a two-byte-counted list of distinguished names, each name with
 * its own 16-bit length. The signature algorithm list is present only for TLS 1.2 and later. One
 * constructor sets fixed types and, from TLS 1.2, six algorithm codes for the given names. The
 * other decodes bytes and takes the protocol to know whether the algorithm list is there. rlzzc
 * must agree byte for byte with what qxhhd writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace jalleza
{
	internal class mkzmq : bndwi
	{
		public DistinguishedName[] mbrxw
		{
			get
			{
				// Returns the stored array itself, so changes to its elements change what qxhhd
				// later writes.
				return this.authorities;
			}
		}

		public override int rlzzc
		{
			get
			{
				// Four bytes come before the body. With the TLS 1.2 defaults and no names, the
				// size is 4 + 3 + 14 + 2 = 23.
				int size = 4;
				size += 1 + this.certificateTypes.Length;
				if (this.signatureAlgorithms != null)
				{
					size += 2 + this.signatureAlgorithms.Length * 2;
				}
				size += 2;
				foreach (DistinguishedName distinguishedName in this.authorities)
				{
					// Each name adds its encoded length plus a two-byte prefix.
					size += distinguishedName.ToArray().Length + 2;
				}
				return size;
			}
		}

		public override void qxhhd(byte[] p0, int p1)
		{
			base.qxhhd(p0, p1);
			p1 += 4;
			p0[p1] = (byte)this.certificateTypes.Length;
			p1++;
			this.certificateTypes.CopyTo(p0, p1);
			p1 += this.certificateTypes.Length;
			if (this.signatureAlgorithms != null)
			{
				// The prefix holds the byte length, which is twice the code count. Each code is
				// written high byte first.
				int algorithmsLength = this.signatureAlgorithms.Length * 2;
				p0[p1] = (byte)(algorithmsLength >> 8 & 255);
				p0[p1 + 1] = (byte)(algorithmsLength & 255);
				p1 += 2;
				for (int i = 0; i < this.signatureAlgorithms.Length; i++)
				{
					p0[p1] = (byte)(this.signatureAlgorithms[i] >> 8);
					p0[p1 + 1] = (byte)(this.signatureAlgorithms[i] & 255);
					p1 += 2;
				}
			}
			// Two bytes are skipped for the names list length. That length is known only after the
			// names are written, and it is filled in at start - 2.
			p1 += 2;
			int start = p1;
			for (int j = 0; j < this.authorities.Length; j++)
			{
				byte[] data = this.authorities[j].ToArray();
				p0[p1] = (byte)(data.Length >> 8 & 255);
				p0[p1 + 1] = (byte)(data.Length & 255);
				p1 += 2;
				data.CopyTo(p0, p1);
				p1 += data.Length;
			}
			// p1 becomes the byte count of the names. For example, one 50-byte name gives 52,
			// written as 0 then 52.
			p1 -= start;
			p0[start - 2] = (byte)(p1 >> 8 & 255);
			p0[start - 1] = (byte)(p1 & 255);
		}

		public mkzmq(DistinguishedName[] names, TlsProtocol protocol) : base(vresz.CertificateRequest)
		{
			this.authorities = names;
			this.certificateTypes = new byte[]
			{
				1,
				2
			};
			// Below TLS 1.2, signatureAlgorithms stays null, so neither rlzzc nor qxhhd includes
			// that list.
			if (protocol >= TlsProtocol.Tls12)
			{
				this.signatureAlgorithms = new ushort[]
				{
					257,
					513,
					1025,
					1281,
					1537,
					514
				};
			}
		}

		public mkzmq(byte[] buffer, int offset, int length, TlsProtocol protocol) : base(vresz.CertificateRequest)
		{
			int position = offset + 4;
			if (offset + length < position + 1)
			{
				throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
			}
			int count = (int)buffer[position];
			position++;
			if (offset + length < position + count)
			{
				throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
			}
			this.certificateTypes = new byte[count];
			Array.Copy(buffer, position, this.certificateTypes, 0, count);
			position += count;
			if (protocol >= TlsProtocol.Tls12)
			{
				if (offset + length < position + 2)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
				}
				count = (int)(buffer[position] * 256 + buffer[position + 1]);
				position += 2;
				// The list holds two-byte codes, so an odd byte length is rejected as a decode
				// error.
				if (offset + length < position + count || (count & 1) != 0)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
				}
				count /= 2;
				this.signatureAlgorithms = new ushort[count];
				for (int i = 0; i < count; i++)
				{
					this.signatureAlgorithms[i] = (ushort)(buffer[position] * 256 + buffer[position + 1]);
					position += 2;
				}
			}
			if (offset + length < position + 2)
			{
				throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
			}
			// The names list length sets where the loop ends. Each name's two-byte prefix and data
			// are checked against offset + length before copying.
			count = (int)(buffer[position] * 256 + buffer[position + 1]);
			position += 2;
			int end = position + count;
			List<DistinguishedName> list = new List<DistinguishedName>();
			while (position < end)
			{
				if (offset + length < position + 2)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
				}
				count = (int)(buffer[position] * 256 + buffer[position + 1]);
				if (offset + length < position + 2 + count)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "CertificateRequest"));
				}
				byte[] data = new byte[count];
				Array.Copy(buffer, position + 2, data, 0, count);
				DistinguishedName item = new DistinguishedName(data);
				list.Add(item);
				position += 2 + count;
			}
			// An empty names list gives an empty array, not null.
			this.authorities = list.ToArray();
		}

		private byte[] certificateTypes;

		private ushort[] signatureAlgorithms;

		private DistinguishedName[] authorities;
	}
}
