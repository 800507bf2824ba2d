using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Macs;
using Org.BouncyCastle.Crypto.Parameters;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	/// <summary>
	/// The binary packet protocol of one direction (RFC 4253 section 6): padding, zlib,
	/// encryption, MAC and sequence numbers. A sending codec encodes with ooiyr; a receiving one
	/// decodes in three steps: lthpv decrypts the first block, twfot reads the length of the whole
	/// packet, yydro decrypts and checks the rest. odznw starts the cipher once the codec is
	/// installed.
	/// </summary>
	internal class PacketCodec
	{
		private const int MinimumBlockSize = 8;
		private const int TagSize = 16;

		private readonly SshCipherAlgorithm cipher;
		private readonly SshMac mac;
		private readonly bool encrypt;
		private readonly int blockSize;
		private uint sequenceNumber;
		private int lastSequenceNumber;
		private Action<byte[], int, int> transform;
		private AesGcm gcm;
		private byte[] nonce;
		private int decryptedHeader;
		private byte[] encryptedLength;
		private MemoryStream compressedData;
		private ZLibStream zlib;

		protected PacketCodec()
		{
			this.blockSize = MinimumBlockSize;
		}

		internal PacketCodec(PacketCodec previous, SshCipherAlgorithm cipher, SshMac mac, bool encrypt, bool compression, int compressionLevel)
		{
			this.cipher = cipher;
			this.mac = mac;
			this.encrypt = encrypt;
			this.blockSize = Math.Max(MinimumBlockSize, cipher.BlockSize);
			this.sequenceNumber = previous.sequenceNumber;
			if (compression)
			{
				this.compressedData = new MemoryStream();
				if (encrypt)
					this.zlib = new ZLibStream(this.compressedData, new ZLibCompressionOptions { CompressionLevel = compressionLevel }, true);
				else
					this.zlib = new ZLibStream(this.compressedData, CompressionMode.Decompress, true);
			}
		}

		/// <summary>
		/// Block size: the bytes lthpv needs, and the shortest packet.
		/// </summary>
		public int nfsgd
		{
			get { return this.blockSize; }
		}

		/// <summary>
		/// Sequence number of the packet yydro decoded last.
		/// </summary>
		public int cauln
		{
			get { return this.lastSequenceNumber; }
		}

		/// <summary>
		/// Restarts the sequence numbers at zero (strict key exchange).
		/// </summary>
		public void vpdov()
		{
			this.sequenceNumber = 0;
		}

		/// <summary>
		/// Starts the cipher with the key and IV set in it.
		/// </summary>
		public void odznw()
		{
			if (this.cipher == null)
				return;
			switch (this.cipher.Kind)
			{
				case SshCipherAlgorithm.CipherKind.Gcm:
					this.gcm = new AesGcm(this.cipher.Key, TagSize);
					this.nonce = (byte[])this.cipher.IV.Clone();
					break;
				case SshCipherAlgorithm.CipherKind.ChaCha20Poly1305:
					break;
				default:
					this.transform = this.cipher.CreateTransform(this.encrypt);
					break;
			}
		}

		private bool IsAead
		{
			get { return this.gcm != null || (this.cipher != null && this.cipher.Kind == SshCipherAlgorithm.CipherKind.ChaCha20Poly1305); }
		}

		/// <summary>
		/// With AEAD and encrypt-then-MAC the length is sent as plain text (or, for ChaCha20, with
		/// its own key) and not padded with the packet.
		/// </summary>
		private bool LengthApart
		{
			get { return this.IsAead || (this.mac != null && this.mac.EncryptThenMac); }
		}

		private int TrailerSize
		{
			get { return this.IsAead ? TagSize : (this.mac != null ? this.mac.Length : 0); }
		}

		/// <summary>
		/// Encodes the payload into output and returns the encoded length.
		/// </summary>
		public int ooiyr(byte[] payload, int length, byte[] output)
		{
			if (this.zlib != null)
			{
				this.zlib.Write(payload, 0, length);
				this.zlib.Flush();
				payload = this.compressedData.ToArray();
				length = payload.Length;
				this.compressedData.SetLength(0);
			}
			int padding = this.blockSize - (1 + length + (this.LengthApart ? 0 : 4)) % this.blockSize;
			if (padding < 4)
				padding += this.blockSize;
			int packetLength = 1 + length + padding;
			int total = 4 + packetLength;
			WriteUInt32(output, 0, (uint)packetLength);
			output[4] = (byte)padding;
			Array.Copy(payload, 0, output, 5, length);
			RandomNumberGenerator.Fill(new Span<byte>(output, 5 + length, padding));
			int trailer = this.TrailerSize;
			if (this.gcm != null)
			{
				this.gcm.Encrypt(this.nonce, new ReadOnlySpan<byte>(output, 4, packetLength), new Span<byte>(output, 4, packetLength), new Span<byte>(output, total, TagSize), new ReadOnlySpan<byte>(output, 0, 4));
				this.NextNonce();
			}
			else if (this.IsAead)
			{
				byte[] tag = this.ChaCha(output, 0, total, true);
				tag.CopyTo(output, total);
			}
			else if (this.mac != null && this.mac.EncryptThenMac)
			{
				this.transform(output, 4, packetLength);
				this.mac.Compute(this.sequenceNumber, output, 0, total).CopyTo(output, total);
			}
			else
			{
				byte[] tag = this.mac != null ? this.mac.Compute(this.sequenceNumber, output, 0, total) : null;
				if (this.transform != null)
					this.transform(output, 0, total);
				if (tag != null)
					tag.CopyTo(output, total);
			}
			this.sequenceNumber++;
			return total + trailer;
		}

		/// <summary>
		/// Decrypts what the packet length needs from the first count bytes of a packet; returns
		/// how many bytes are now plain text.
		/// </summary>
		public int lthpv(byte[] data, int offset, int count)
		{
			this.decryptedHeader = 0;
			if (this.cipher != null && this.cipher.Kind == SshCipherAlgorithm.CipherKind.ChaCha20Poly1305)
			{
				this.encryptedLength = new byte[4];
				Array.Copy(data, offset, this.encryptedLength, 0, 4);
				this.ChaChaLength(data, offset);
				this.decryptedHeader = 4;
			}
			else if (!this.LengthApart && this.transform != null)
			{
				this.transform(data, offset, count);
				this.decryptedHeader = count;
			}
			return this.LengthApart ? 4 : count;
		}

		/// <summary>
		/// Length of the whole packet on the wire: length field, packet and MAC or tag.
		/// </summary>
		public int twfot(byte[] data, int offset, int headerLength)
		{
			uint packetLength = ReadUInt32(data, offset);
			if ((packetLength + (this.LengthApart ? 0u : 4u)) % (uint)this.blockSize != 0 || packetLength > int.MaxValue - 1024)
				throw new SshException(true, jwrva.yypzu, "Invalid packet length.");
			return 4 + (int)packetLength + this.TrailerSize;
		}

		/// <summary>
		/// Decrypts and checks a whole packet and returns its payload and the payload's length.
		/// </summary>
		public int yydro(ArraySegment<byte> packet, out byte[] payload)
		{
			byte[] data = packet.Array;
			int offset = packet.Offset;
			int trailer = this.TrailerSize;
			int total = packet.Count - trailer;
			int packetLength = total - 4;
			bool valid = true;
			if (this.gcm != null)
			{
				try
				{
					this.gcm.Decrypt(this.nonce, new ReadOnlySpan<byte>(data, offset + 4, packetLength), new ReadOnlySpan<byte>(data, offset + total, TagSize), new Span<byte>(data, offset + 4, packetLength), new ReadOnlySpan<byte>(data, offset, 4));
				}
				catch (CryptographicException)
				{
					valid = false;
				}
				this.NextNonce();
			}
			else if (this.IsAead)
			{
				Array.Copy(this.encryptedLength, 0, data, offset, 4);
				byte[] tag = this.ChaCha(data, offset, total, false);
				valid = CryptographicOperations.FixedTimeEquals(tag, new ReadOnlySpan<byte>(data, offset + total, TagSize));
			}
			else if (this.mac != null && this.mac.EncryptThenMac)
			{
				valid = this.CheckMac(data, offset, total);
				if (valid)
					this.transform(data, offset + 4, packetLength);
			}
			else
			{
				if (this.transform != null)
					this.transform(data, offset + this.decryptedHeader, total - this.decryptedHeader);
				if (this.mac != null)
					valid = this.CheckMac(data, offset, total);
			}
			if (!valid)
				throw new SshException(true, jwrva.bglrk, "Invalid message authentication code.");
			int padding = data[offset + 4];
			int length = packetLength - 1 - padding;
			if (padding < 4 || length < 0)
				throw new SshException(true, jwrva.yypzu, "Invalid packet padding.");
			payload = new byte[length];
			Array.Copy(data, offset + 5, payload, 0, length);
			if (this.zlib != null)
				payload = this.Inflate(payload);
			this.lastSequenceNumber = (int)this.sequenceNumber;
			this.sequenceNumber++;
			return payload.Length;
		}

		private bool CheckMac(byte[] data, int offset, int total)
		{
			byte[] expected = this.mac.Compute(this.sequenceNumber, data, offset, total);
			return CryptographicOperations.FixedTimeEquals(expected, new ReadOnlySpan<byte>(data, offset + total, expected.Length));
		}

		private byte[] Inflate(byte[] compressed)
		{
			this.compressedData.SetLength(0);
			this.compressedData.Write(compressed, 0, compressed.Length);
			this.compressedData.Position = 0;
			MemoryStream result = new MemoryStream();
			try
			{
				this.zlib.CopyTo(result);
			}
			catch (InvalidDataException ex)
			{
				throw new SshException(true, jwrva.nzzzs, "Invalid compressed data.", ex);
			}
			return result.ToArray();
		}

		private void NextNonce()
		{
			// The last 8 bytes are a big-endian invocation counter (RFC 5647 section 7.1).
			for (int i = this.nonce.Length - 1; i >= 4 && ++this.nonce[i] == 0; i--)
			{
			}
		}

		/// <summary>
		/// chacha20-poly1305@openssh.com: the second half of the key encrypts the length, the
		/// first half the rest from block 1 on; block 0 of the first half keys Poly1305 over the
		/// encrypted packet. The nonce is the sequence number. Returns the tag.
		/// </summary>
		private byte[] ChaCha(byte[] data, int offset, int total, bool encrypt)
		{
			byte[] mainKey = new byte[32];
			Array.Copy(this.cipher.Key, 0, mainKey, 0, 32);
			ChaChaEngine engine = new ChaChaEngine(20);
			engine.Init(true, new ParametersWithIV(new KeyParameter(mainKey), this.ChaChaNonce()));
			byte[] firstBlock = new byte[64];
			engine.ProcessBytes(firstBlock, 0, 64, firstBlock, 0);
			if (encrypt)
			{
				this.ChaChaLength(data, offset);
				engine.ProcessBytes(data, offset + 4, total - 4, data, offset + 4);
			}
			Poly1305 poly = new Poly1305();
			poly.Init(new KeyParameter(firstBlock, 0, 32));
			poly.BlockUpdate(data, offset, total);
			byte[] tag = new byte[TagSize];
			poly.DoFinal(tag, 0);
			if (!encrypt && CryptographicOperations.FixedTimeEquals(tag, new ReadOnlySpan<byte>(data, offset + total, TagSize)))
				engine.ProcessBytes(data, offset + 4, total - 4, data, offset + 4);
			return tag;
		}

		private void ChaChaLength(byte[] data, int offset)
		{
			byte[] headerKey = new byte[32];
			Array.Copy(this.cipher.Key, 32, headerKey, 0, 32);
			ChaChaEngine engine = new ChaChaEngine(20);
			engine.Init(true, new ParametersWithIV(new KeyParameter(headerKey), this.ChaChaNonce()));
			engine.ProcessBytes(data, offset, 4, data, offset);
		}

		private byte[] ChaChaNonce()
		{
			byte[] nonce = new byte[8];
			WriteUInt32(nonce, 4, this.sequenceNumber);
			return nonce;
		}

		private static void WriteUInt32(byte[] data, int offset, uint value)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}

		private static uint ReadUInt32(byte[] data, int offset)
		{
			return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
		}
	}
}
