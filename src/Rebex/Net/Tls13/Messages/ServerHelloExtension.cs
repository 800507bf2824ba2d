/*
 * Models the application layer protocol negotiation extension, either built from protocol names
 * for sending or parsed from raw extension data. The parent message decides its shape: a
 * ClientHello carries a list of offered names, and any other message carries a single selected
 * name. Sending has two steps. FillDataToBeSent encodes the names to UTF-8, caches them and
 * computes the lengths, and SerializeDataCore then writes those cached values, so it depends on
 * the fill having run first. Parsing range-checks the leading length and each name length and
 * rejects leftover bytes.
 */
namespace Rebex.Net.Tls13.Messages
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	internal class ServerHelloExtension : Extension, IEquatable<ServerHelloExtension>
	{
		private const int Min = 2;
		private const int Max = 65535;
		private const int MinProtocolNameLength = 1;
		private const int MaxProtocolNameLength = 255;
		private const string InvalidUtf8EncodedProtocolNameLength =
			"AppLayerProtocolNegotiation extension - invalid length of the utf8 encoded protocol name.";
		private const string OnlyOneProtocolIsAllowed =
			"AppLayerProtocolNegotiation extension - only one selected application protocol is allowed.";

		[NotNullOrDefault]
		private OneOrMany<string> applicationProtocolNames;

		[NotNullOrDefault]
		private bool isProtocolList;
		[NotNullOrDefault]
		private bool isSelectedProtocol;
		/// <summary>
		/// Cached by FillDataToBeSent for SerializeDataCore to write; unset until the first fill.
		/// </summary>
		private OneOrMany<LowLevelArray<byte>> encodedProtocolNames;
		/// <summary>
		/// Sum over all names of encoded length plus one length byte, rebuilt through
		/// EncodeProtocolName on each fill.
		/// </summary>
		private int protocolNameListLength;
		private ushort extensionDataLength;

		public ServerHelloExtension(OneOrMany<string> appProtocolNames, HandshakeType parentMessageType)
			: base(ExtensionType.ApplicationLayerProtocolNegotiation, parentMessageType)
		{
			if (appProtocolNames.IsEmpty)
			{
				throw new ArgumentException(nameof(appProtocolNames));
			}

			this.applicationProtocolNames = appProtocolNames;
			// Exactly one of the two flags is true after construction.
			this.isProtocolList = parentMessageType == HandshakeType.ClientHello;
			this.isSelectedProtocol = !this.isProtocolList;
		}

		public ServerHelloExtension(LowLevelArray<byte> extensionData, HandshakeType handshakeType)
			: base(ExtensionType.ApplicationLayerProtocolNegotiation, extensionData, handshakeType)
		{
			this.DeserializeExtendedData();
		}

		public OneOrMany<string> AppProtocolNames
		{
			get { return this.applicationProtocolNames; }
		}

		public bool IsProtocolList
		{
			get { return this.isProtocolList; }
		}

		public bool IsSelectedProtocol
		{
			get { return this.isSelectedProtocol; }
		}

		public string ApplicationProtocolName => this.applicationProtocolNames.Value;

		public bool Equals(ServerHelloExtension other)
		{
			return this.isProtocolList == other.isProtocolList
			       && this.isSelectedProtocol == other.isSelectedProtocol
			       && this.applicationProtocolNames.Equals(other.applicationProtocolNames);
		}

		protected override ushort FillDataToBeSent()
		{
			// Reset first because EncodeProtocolName adds to this field; without the reset, a
			// second call would count every name twice.
			this.protocolNameListLength = 0;

			if (this.applicationProtocolNames.IsMany)
			{
				LowLevelArray<byte>[] data = new LowLevelArray<byte>[this.applicationProtocolNames.Count];

				for (int index = 0; index < this.applicationProtocolNames.Count; ++index)
				{
					string p = this.applicationProtocolNames[index];
					data[index] = (LowLevelArray<byte>)this.EncodeProtocolName(p);
				}

				this.encodedProtocolNames = (OneOrMany<LowLevelArray<byte>>)data;
			}
			else
			{
				this.encodedProtocolNames = new OneOrMany<LowLevelArray<byte>>(
					(LowLevelArray<byte>)this.EncodeProtocolName(this.applicationProtocolNames.Value));
			}

			// Two more bytes for the list length prefix. Example: names "h2" and "http/1.1" give
			// (2+1)+(8+1)=12 for the list and 14 here.
			this.extensionDataLength = (ushort)(this.protocolNameListLength + 2);
			CheckListLength(this.extensionDataLength);

			return this.extensionDataLength;
		}

		protected override void SerializeDataCore(DataWriter writter)
		{
			// Writes the outer length, then the list length, then each name as a one-byte length
			// followed by its UTF-8 bytes. The byte cast holds because CheckProtocolNameLength
			// limited every name to 255 bytes.
			writter.WriteUInt16(this.extensionDataLength);
			writter.WriteUInt16((ushort)this.protocolNameListLength);

			foreach (LowLevelArray<byte> ba in this.encodedProtocolNames)
			{
				writter.WriteUInt8((byte)ba.Length);
				DataWriterHelper.WriteArray(writter, ba);
			}
		}

		public override bool Equals(object obj) =>
			!ReferenceEquals(null, obj)
			&& (ReferenceEquals(this, obj) || obj is ServerHelloExtension && this.Equals((ServerHelloExtension)obj));

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the text form with both flags using the multiply-by-397 XOR pattern;
				// unchecked lets the multiplication wrap instead of throwing.
				return (this.StringRepresentation().GetHashCode() * 397 ^ this.isProtocolList.GetHashCode()) * 397
				       ^ this.isSelectedProtocol.GetHashCode();
			}
		}

		public override string ToString()
		{
			string protocols = this.StringRepresentation();
			return this.IsSelectedProtocol
				? StringHelper.Format("SelectedProtocol: {0}", this.ApplicationProtocolName)
				: StringHelper.Format("Protocols: {0}", protocols);
		}

		/// <summary>
		/// Rejects a name whose UTF-8 form is empty or longer than 255 bytes. As a side effect, it
		/// adds the name's length plus its length byte to protocolNameListLength.
		/// </summary>
		private byte[] EncodeProtocolName(string name)
		{
			byte[] data = GetBytes(name);
			CheckProtocolNameLength(data.Length);
			this.protocolNameListLength += data.Length + 1;
			return data;
		}

		private void DeserializeExtendedData()
		{
			if (this.ParentMessageType == HandshakeType.ClientHello)
			{
				this.DeserializeProtocolList();
				return;
			}

			this.DeserializeSelectedProtocol();
		}

		private void DeserializeSelectedProtocol()
		{
			using (DataReader dr = DataReaderFactory.Default.Create(this.ExtensionData))
			{
				// Only the 2..65535 range of the leading length is checked here; leftover bytes
				// are caught by the IsFullyConsumed test below.
				CheckListLength(dr.ReadUInt16());

				ushort protocolNameListLength = dr.ReadUInt16();
				LowLevelArray<string> tmpProtocolNameList = ReadProtocolNames(dr, protocolNameListLength);

				// A reply may name exactly one protocol; zero or several names end the handshake
				// with a fatal alert.
				if (tmpProtocolNameList.Length != 1)
				{
					throw new FatalTlsAlertException(OnlyOneProtocolIsAllowed);
				}

				this.applicationProtocolNames = (OneOrMany<string>)tmpProtocolNameList.Single();
				this.isProtocolList = false;
				this.isSelectedProtocol = true;

				if (DataReaderExtensions.IsFullyConsumed(dr) == false)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		private void DeserializeProtocolList()
		{
			using (DataReader dr = DataReaderFactory.Default.Create(this.ExtensionData))
			{
				CheckListLength(dr.ReadUInt16());

				ushort protocolNameListLength = dr.ReadUInt16();
				// No count check here, unlike the selected form.
				this.applicationProtocolNames = (OneOrMany<string>)ReadProtocolNames(dr, protocolNameListLength).ToList();
				this.isProtocolList = true;
				this.isSelectedProtocol = false;

				if (DataReaderExtensions.IsFullyConsumed(dr) == false)
				{
					throw new TlsException("Invalid raw (byte[]) data for extension.");
				}
			}
		}

		private static LowLevelArray<string> ReadProtocolNames(DataReader dr, int length)
		{
			return DataReaderExtensions.ReadList<string>(dr, protocolNameReader, length);
		}

		private static string ReadProtocolNameReader(DataReader dr)
		{
			// Each name is a one-byte length in 1..255, followed by that many bytes decoded as
			// UTF-8.
			byte protocolNameLength = dr.ReadUInt8();
			CheckProtocolNameLength(protocolNameLength);

			return GetPlatformString(dr.ReadBytes(protocolNameLength));
		}

		private string StringRepresentation()
		{
			if (!this.IsSelectedProtocol)
			{
				// A list is rendered one name per line via AppendLine, so the text ends with a
				// line break.
				return ((IEnumerable<string>)this.AppProtocolNames)
					.Aggregate(new StringBuilder(), (sb, p) => sb.AppendLine(p))
					.ToString();
			}

			return this.ApplicationProtocolName;
		}

		private static void CheckListLength(int length)
		{
			if (length < Min || length > Max)
			{
				throw new TlsException("Invalid raw (byte[]) data for extension.");
			}
		}

		private static void CheckProtocolNameLength(int length)
		{
			if (length < MinProtocolNameLength || length > MaxProtocolNameLength)
			{
				throw new TlsException(InvalidUtf8EncodedProtocolNameLength);
			}
		}

		private static string GetPlatformString(byte[] data)
		{
			string p = EncodingTools.UTF8.GetString(data);
			return p;
		}

		private static byte[] GetBytes(string str)
		{
			byte[] data = EncodingTools.UTF8.GetBytes(str);
			return data;
		}

		/// <summary>
		/// One shared delegate instance handed to ReadList for every parse.
		/// </summary>
		[NotNullOrDefault]
		private static Func<DataReader, string> protocolNameReader = ReadProtocolNameReader;
	}
}
