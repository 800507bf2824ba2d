/*
 * Represents the one-byte ChangeCipherSpec message, with value 1 and a shared Default instance.
 */
using Rebex.Net.Tls13.Helpers;

namespace Rebex.Net.Tls13.ChangeCipherSpec
{
	internal class ChangeCipherSpecMessage
	{
		public const int Size = 1;

		[NotLogged]
		private ReadOnlyBuffer<byte> rawData;
		private byte value;

		public ChangeCipherSpecMessage()
		{
			Value = 1;
			// RawData is built once from Value here and is not rebuilt when Value is set later.
			rawData = (ReadOnlyBuffer<byte>)new byte[] { Value };
		}

		public byte Value
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		public ReadOnlyBuffer<byte> RawData
		{
			get
			{
				return rawData;
			}
		}

		public static readonly ChangeCipherSpecMessage Default = new ChangeCipherSpecMessage();
	}
}
