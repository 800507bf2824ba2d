using System;
using System.Collections.Generic;
using System.Text;
using jalleza;
using Rebex.Net.Protocols.Ssh;
using Rebex.Net.Protocols.Ssh.Packets;
using Xunit;

namespace Security.Tests
{
	/// <summary>
	/// SSH messages written and read through SshBuffer the way the session does it: the packet writes
	/// its type byte and body into a cleared buffer, and a received payload has its type byte read
	/// before the parsing constructor gets the buffer.
	/// </summary>
	public class SshWireTests
	{
		private static byte[] Write(SshPacket packet)
		{
			SshBuffer buffer = new SshBuffer();
			buffer.vvmkc();
			((xmafh)packet).vpymu(buffer);
			return buffer.bzhuz();
		}

		private static SshBuffer Received(params byte[] payload)
		{
			SshBuffer reader = new SshBuffer(payload, payload.Length);
			reader.ihzvt();
			return reader;
		}

		private static byte[] Bytes(params object[] parts)
		{
			List<byte> all = new List<byte>();
			foreach (object part in parts)
			{
				if (part is string text)
					all.AddRange(Encoding.ASCII.GetBytes(text));
				else
					all.Add(Convert.ToByte(part));
			}
			return all.ToArray();
		}

		[Fact]
		public void Uint32AndStringsRoundTrip()
		{
			byte[] data = Write(new ChannelOpenFailurePacket(7, SSH_OPEN_RESULT.SSH_OPEN_CONNECT_FAILED, "no"));

			Assert.Equal(Bytes(92, 0, 0, 0, 7, 0, 0, 0, 2, 0, 0, 0, 2, "no", 0, 0, 0, 0), data);
			ChannelOpenFailurePacket parsed = new ChannelOpenFailurePacket(Received(data));
			Assert.Equal(7, parsed.choqs);
			Assert.Equal(SSH_OPEN_RESULT.SSH_OPEN_CONNECT_FAILED, parsed.ReasonCode);
			Assert.Equal("no", parsed.Description);
		}

		// RFC 4251 section 5 examples; the value comes back without leading zero bytes.
		[Theory]
		[InlineData(new byte[0], new byte[] { 0, 0, 0, 0 })]
		[InlineData(new byte[] { 0, 0 }, new byte[] { 0, 0, 0, 0 })]
		[InlineData(new byte[] { 0x80 }, new byte[] { 0, 0, 0, 2, 0, 0x80 })]
		[InlineData(new byte[] { 0x09, 0xa3, 0x78, 0xf9, 0xb2, 0xe3, 0x32, 0xa7 }, new byte[] { 0, 0, 0, 8, 0x09, 0xa3, 0x78, 0xf9, 0xb2, 0xe3, 0x32, 0xa7 })]
		public void MpintRoundTrip(byte[] value, byte[] encoded)
		{
			byte[] data = Write(new KexDhInitPacket(value));

			Assert.Equal(30, data[0]);
			Assert.Equal(encoded, data[1..]);
			Assert.Equal(value.AsSpan().TrimStart((byte)0).ToArray(), new KexDhInitPacket(Received(data)).xmcei);
		}

		[Fact]
		public void NameListAndBooleanRoundTrip()
		{
			byte[] data = Write(new khcqf(true, "publickey", "password"));

			Assert.Equal(Bytes(51, 0, 0, 0, 18, "publickey,password", 1), data);
			khcqf parsed = new khcqf(Received(data));
			Assert.Equal(new[] { "publickey", "password" }, parsed.onmkc);
			Assert.True(parsed.uxmyh);

			Assert.Equal(Bytes(51, 0, 0, 0, 0, 0), Write(new khcqf(false)));
			parsed = new khcqf(Received(51, 0, 0, 0, 0, 2));
			Assert.Empty(parsed.onmkc);
			Assert.True(parsed.uxmyh); // any non-zero byte is true
		}

		[Theory]
		[InlineData(new byte[] { 92, 0, 0, 0, 7, 0, 0 })] // uint32 cut short
		[InlineData(new byte[] { 92, 0, 0, 0, 7, 0, 0, 0, 2, 0, 0, 0, 9, 0x6e, 0x6f })] // string longer than the rest
		[InlineData(new byte[] { 92, 0, 0, 0, 7, 0, 0, 0, 2, 0, 0, 0, 2, 0x6e, 0x6f })] // language tag missing
		public void TruncatedMessageIsProtocolError(byte[] payload)
		{
			SshException error = Assert.Throws<SshException>(() => new ChannelOpenFailurePacket(Received(payload)));

			Assert.Equal(jwrva.yypzu, error.Reason);
			Assert.IsType<NotEnoughDataException>(error.InnerException);
		}

		[Fact]
		public void DisconnectNeedsOnlyItsReasonCode()
		{
			DisconnectPacket parsed = new DisconnectPacket(Received(1, 0, 0, 0, 11));

			Assert.Equal(11, parsed.ReasonCode);
			Assert.Equal("Disconnecting", parsed.Description);
			Assert.Throws<SshException>(() => new DisconnectPacket(Received(1, 0, 0)));
		}
	}
}
