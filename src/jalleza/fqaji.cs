/*
 * Builds, sizes, serializes and parses a TLS Certificate handshake message. Its body is a 24-bit
 * total length followed by certificates, each with its own 24-bit length. One constructor decodes
 * raw bytes, and the other fills the list from a CertificateChain through vrqfq. Both set
 * certificatesLength to the byte count of the entries, prefixes included. rlzzc gives the room
 * qxhhd needs in the target array, and foark turns the stored bytes back into a chain.
 */
using System;
using System.Collections.Generic;
using Rebex.Net;
using Rebex.Security.Certificates;

namespace jalleza
{
	internal class fqaji : bndwi
	{
		public override int rlzzc
		{
			get
			{
				// Seven covers the four bytes before the body plus the three-byte list length. For
				// example, certificates of 500 and 300 bytes give certificatesLength 3+500+3+300 =
				// 806 and a size of 813.
				return this.certificatesLength + 7;
			}
		}

		public override void qxhhd(byte[] p0, int p1)
		{
			base.qxhhd(p0, p1);
			// The body starts four bytes past p1, the same offset + 4 the parsing constructor
			// uses.
			p1 += 4;
			p0[p1] = (byte)(this.certificatesLength >> 16 & 255);
			p0[p1 + 1] = (byte)(this.certificatesLength >> 8 & 255);
			p0[p1 + 2] = (byte)(this.certificatesLength & 255);
			p1 += 3;
			for (int i = 0; i < this.certificates.Count; i++)
			{
				holxl<byte> certificate = this.certificates[i];
				// Each entry gets a 24-bit big-endian length, then its bytes are copied in at p1.
				p0[p1] = (byte)(certificate.enwcm >> 16 & 255);
				p0[p1 + 1] = (byte)(certificate.enwcm >> 8 & 255);
				p0[p1 + 2] = (byte)(certificate.enwcm & 255);
				p1 += 3;
				certificate.mkxpz(new holxl<byte>(p0, p1));
				p1 += certificate.enwcm;
			}
		}

		public CertificateChain foark()
		{
			// An empty list gives null rather than an empty chain.
			if (this.certificates.Count == 0)
			{
				return null;
			}
			CertificateChain certificateChain = new CertificateChain();
			foreach (holxl<byte> data in this.certificates)
			{
				Certificate certificate = new Certificate(data.rbpmn());
				certificateChain.Add(certificate);
			}
			return certificateChain;
		}

		public fqaji(byte[] buffer, int offset, int length) : base(vresz.Certificate)
		{
			int position = offset + 4;
			// At least the three-byte list length must fit within length bytes from offset.
			if (offset + length < position + 3)
			{
				throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "Certificate"));
			}
			int count = (int)(buffer[position] * 65536 + buffer[position + 1] * 256 + buffer[position + 2]);
			this.certificatesLength = count;
			position += 3;
			// Entries are read until the declared list end. Each entry's prefix and bytes are
			// checked against offset + length before copying.
			int end = position + count;
			this.certificates = new List<holxl<byte>>();
			while (position < end)
			{
				if (offset + length < position + 3)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "Certificate"));
				}
				count = (int)(buffer[position] * 65536 + buffer[position + 1] * 256 + buffer[position + 2]);
				if (offset + length < position + 3 + count)
				{
					throw new TlsException(xsgpt.DecodeError, apdrl.kmceu("Invalid {0} message.", "Certificate"));
				}
				byte[] data = new byte[count];
				Array.Copy(buffer, position + 3, data, 0, count);
				this.certificates.Add(new holxl<byte>(data));
				position += 3 + count;
			}
		}

		public fqaji(CertificateChain chain, TlsParameters parameters) : base(vresz.Certificate)
		{
			this.certificates = new List<holxl<byte>>();
			// Without a chain or a leaf certificate the list stays empty, so the message holds an
			// empty list and rlzzc is 7.
			if (chain != null && chain.LeafCertificate != null)
			{
				vrqfq builder = new vrqfq();
				try
				{
					holxl<cxygw> entries = builder.ojnuu(chain, parameters.cievm);
					using (holxl<cxygw>.ltgne enumerator = entries.gqswt())
					{
						while (enumerator.MoveNext())
						{
							cxygw entry = enumerator.Current;
							this.certificates.Add(entry.brmlm);
						}
					}
				}
				finally
				{
					if (builder != null)
					{
						((IDisposable)builder).Dispose();
					}
				}
			}
			// Each entry counts its three-byte prefix, so the total matches what qxhhd writes
			// after the list length.
			this.certificatesLength = 0;
			for (int i = 0; i < this.certificates.Count; i++)
			{
				this.certificatesLength += 3 + this.certificates[i].enwcm;
			}
		}

		private List<holxl<byte>> certificates;

		private int certificatesLength;
	}
}
