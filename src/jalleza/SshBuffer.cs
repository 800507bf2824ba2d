using System;
using System.Text;

namespace jalleza
{
	/// <summary>
	/// Growable byte buffer for SSH packets, in the big-endian encodings of RFC 4251 section 5.
	/// Reads start at the read position jrdfk and may not pass the end dlrra; writes append at the
	/// end and grow the array as needed.
	/// </summary>
	internal class SshBuffer : IDisposable
	{
		private byte[] buffer;
		private int position;
		private int length;

		public SshBuffer()
			: this(new byte[1024], 0)
		{
		}

		public SshBuffer(byte[] data)
			: this(data, data.Length)
		{
		}

		public SshBuffer(byte[] data, int length)
		{
			this.buffer = data;
			this.length = length;
			this.okerm = Encoding.UTF8;
		}

		/// <summary>
		/// End of the data; reads stop here and writes go here.
		/// </summary>
		public int dlrra
		{
			get { return this.length; }
			set { this.length = value; }
		}

		/// <summary>
		/// Read position.
		/// </summary>
		public int jrdfk
		{
			get { return this.position; }
			set { this.position = value; }
		}

		/// <summary>
		/// Encoding of the strings written by gufjw and read by iovse.
		/// </summary>
		public Encoding okerm { get; set; }

		public byte this[int index]
		{
			get { return this.buffer[index]; }
		}

		/// <summary>
		/// Returns the underlying array itself, which may be longer than the data.
		/// </summary>
		public byte[] vdwfu()
		{
			return this.buffer;
		}

		/// <summary>
		/// Returns a copy of the data from the start of the array to the end.
		/// </summary>
		public byte[] bzhuz()
		{
			byte[] data = new byte[this.length];
			Array.Copy(this.buffer, 0, data, 0, this.length);
			return data;
		}

		/// <summary>
		/// Empties the buffer.
		/// </summary>
		public void vvmkc()
		{
			this.position = 0;
			this.length = 0;
		}

		/// <summary>
		/// Grows the array to hold at least capacity bytes, keeping its content.
		/// </summary>
		public void ivlpz(int capacity)
		{
			if (this.buffer.Length < capacity)
				Array.Resize(ref this.buffer, Math.Max(capacity, this.buffer.Length * 2));
		}

		/// <summary>
		/// Drops the first count bytes; the rest moves to the start of the array.
		/// </summary>
		public void fcebi(int count)
		{
			Array.Copy(this.buffer, count, this.buffer, 0, this.length - count);
			this.length -= count;
			this.position = Math.Max(0, this.position - count);
		}

		/// <summary>
		/// Skips count bytes.
		/// </summary>
		public void mtljn(int count)
		{
			this.Take(count);
		}

		public virtual void Dispose()
		{
		}

		private int Take(int count)
		{
			if (count < 0 || count > this.length - this.position)
				throw new NotEnoughDataException("Not enough data available.");
			int start = this.position;
			this.position += count;
			return start;
		}

		#region Reading

		public byte ihzvt()
		{
			return this.buffer[this.Take(1)];
		}

		/// <summary>
		/// Reads count raw bytes.
		/// </summary>
		public byte[] fchvu(int count)
		{
			int start = this.Take(count);
			byte[] data = new byte[count];
			Array.Copy(this.buffer, start, data, 0, count);
			return data;
		}

		/// <summary>
		/// Reads all bytes up to the end.
		/// </summary>
		public byte[] svybx()
		{
			return this.fchvu(this.length - this.position);
		}

		/// <summary>
		/// Reads a boolean; any non-zero byte is true.
		/// </summary>
		public bool qjcwy()
		{
			return this.ihzvt() != 0;
		}

		public uint tzbby()
		{
			int i = this.Take(4);
			return (uint)(this.buffer[i] << 24 | this.buffer[i + 1] << 16 | this.buffer[i + 2] << 8 | this.buffer[i + 3]);
		}

		public int obqvw()
		{
			return (int)this.tzbby();
		}

		public ulong rvkqk()
		{
			ulong high = this.tzbby();
			return high << 32 | this.tzbby();
		}

		public long ykius()
		{
			return (long)this.rvkqk();
		}

		/// <summary>
		/// Reads a string (uint32 length and the bytes) as bytes.
		/// </summary>
		public byte[] ltvsr()
		{
			uint count = this.tzbby();
			if (count > (uint)(this.length - this.position))
				throw new NotEnoughDataException("Not enough data available.");
			return this.fchvu((int)count);
		}

		/// <summary>
		/// Reads a UTF-8 string.
		/// </summary>
		public string dmwvr()
		{
			return Encoding.UTF8.GetString(this.ltvsr());
		}

		/// <summary>
		/// Reads a string in the okerm encoding.
		/// </summary>
		public string iovse()
		{
			return this.okerm.GetString(this.ltvsr());
		}

		/// <summary>
		/// Reads a name-list; an empty string gives an empty array.
		/// </summary>
		public string[] kpmew()
		{
			string names = Encoding.ASCII.GetString(this.ltvsr());
			return names.Length == 0 ? new string[0] : names.Split(',');
		}

		/// <summary>
		/// Reads an mpint and returns its unsigned big-endian value without leading zero bytes;
		/// zero gives an empty array.
		/// </summary>
		public byte[] sxkkl()
		{
			byte[] data = this.ltvsr();
			int start = 0;
			while (start < data.Length && data[start] == 0)
				start++;
			if (start == 0)
				return data;
			byte[] value = new byte[data.Length - start];
			Array.Copy(data, start, value, 0, value.Length);
			return value;
		}

		#endregion

		#region Writing

		/// <summary>
		/// Writes count raw bytes of data from offset.
		/// </summary>
		public void cdsyd(byte[] data, int offset, int count)
		{
			this.ivlpz(this.length + count);
			Array.Copy(data, offset, this.buffer, this.length, count);
			this.length += count;
		}

		/// <summary>
		/// Writes the bytes raw, without a length.
		/// </summary>
		public void zqixt(byte[] data)
		{
			this.cdsyd(data, 0, data.Length);
		}

		public void zpmsz(byte value)
		{
			this.ivlpz(this.length + 1);
			this.buffer[this.length++] = value;
		}

		public void xhxwt(bool value)
		{
			this.zpmsz(value ? (byte)1 : (byte)0);
		}

		public void xdiih(uint value)
		{
			this.ivlpz(this.length + 4);
			this.buffer[this.length++] = (byte)(value >> 24);
			this.buffer[this.length++] = (byte)(value >> 16);
			this.buffer[this.length++] = (byte)(value >> 8);
			this.buffer[this.length++] = (byte)value;
		}

		public void ywunq(int value)
		{
			this.xdiih((uint)value);
		}

		/// <summary>
		/// Writes a 64-bit value big-endian (SFTP sizes and times).
		/// </summary>
		public void WriteInt64(long value)
		{
			this.xdiih((uint)(value >> 32));
			this.xdiih((uint)value);
		}

		/// <summary>
		/// Writes a string: uint32 length and the bytes.
		/// </summary>
		public void wevyj(byte[] data)
		{
			this.ywunq(data.Length);
			this.zqixt(data);
		}

		/// <summary>
		/// Writes a string in the okerm encoding.
		/// </summary>
		public void gufjw(string value)
		{
			this.wevyj(this.okerm.GetBytes(value));
		}

		/// <summary>
		/// Writes a name-list: the names joined by commas.
		/// </summary>
		public void pzkmn(string[] names)
		{
			this.wevyj(Encoding.ASCII.GetBytes(string.Join(",", names)));
		}

		/// <summary>
		/// Writes an unsigned big-endian value as an mpint: leading zero bytes are dropped and a
		/// zero byte is put in front when the high bit is set, so zero has no bytes.
		/// </summary>
		public void fcjtc(byte[] value)
		{
			int start = 0;
			while (start < value.Length && value[start] == 0)
				start++;
			int count = value.Length - start;
			bool pad = count > 0 && value[start] >= 0x80;
			this.ywunq(pad ? count + 1 : count);
			if (pad)
				this.zpmsz(0);
			this.cdsyd(value, start, count);
		}

		/// <summary>
		/// Writes a whole packet: its type byte and body.
		/// </summary>
		public void lhamo(xmafh packet)
		{
			packet.vpymu(this);
		}

		#endregion
	}
}
