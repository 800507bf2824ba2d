/*
 * Defines ServerNameEntry, a non-empty name paired with a qpgzb name type that converts implicitly
 * to and from string. Also defines SignatureAlgorithmsExtension, which holds a list of 16-bit
 * oklsv values. That extension's body is a 16-bit list length followed by two bytes per algorithm.
 * Its oxkhu fills listLength and extensionLength, which mocls then writes, so oxkhu must be called
 * first.
 */
using Rebex;

namespace jalleza
{
	internal struct ServerNameEntry : System.IEquatable<ServerNameEntry>
	{
		[hzafr]
		private qpgzb nameType;

		private bool isValid;

		private string name;

		public bool IsValid
		{
			get
			{
				return isValid;
			}
			private set
			{
				isValid = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			private set
			{
				name = value;
			}
		}

		public int Length
		{
			get
			{
				return Name.Length;
			}
		}

		public qpgzb NameType
		{
			get
			{
				return nameType;
			}
		}

		public ServerNameEntry(string serverName, qpgzb type)
		{
			// Clearing the struct first definitely assigns every field, which a struct constructor
			// needs before it may call the property setters below.
			this = default(ServerNameEntry);
			if (string.IsNullOrEmpty(serverName))
			{
				throw new System.ArgumentException("name");
			}
			nameType = type;
			Name = serverName;
			IsValid = true;
		}

		public ServerNameEntry(string serverName)
			: this(serverName, default(qpgzb))
		{
		}

		public static implicit operator string(ServerNameEntry serverName)
		{
			// A default entry has IsValid false, so converting it to string throws instead of
			// returning null.
			if (!serverName.IsValid)
			{
				throw new System.ArgumentException("serverName");
			}
			return serverName.Name;
		}

		/// <summary>
		/// Uses the default qpgzb type; a null or empty string throws ArgumentException.
		/// </summary>
		public static implicit operator ServerNameEntry(string serverName)
		{
			return new ServerNameEntry(serverName);
		}

		public bool Equals(ServerNameEntry other)
		{
			// Only IsValid and Name take part, so entries with the same name but different
			// NameType compare equal; GetHashCode uses the same two fields.
			if (IsValid == other.IsValid)
			{
				return string.Equals(Name, other.Name);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is ServerNameEntry))
			{
				return false;
			}
			return Equals((ServerNameEntry)obj);
		}

		public override int GetHashCode()
		{
			return IsValid.GetHashCode() * 397 ^ ((Name != null) ? Name.GetHashCode() : 0);
		}

		public override string ToString()
		{
			return Name;
		}
	}

	internal class SignatureAlgorithmsExtension : xznkx, System.IEquatable<SignatureAlgorithmsExtension>
	{
		/// <summary>
		/// A minimum of 2 bytes allows a single algorithm.
		/// </summary>
		public const int MinListLength = 2;

		public const int MaxListLength = 65534;

		[hzafr]
		private holxl<oklsv> supportedSignatureAlgorithms;

		private ushort listLength;

		private ushort extensionLength;

		public holxl<oklsv> SupportedSignatureAlgorithms
		{
			get
			{
				return supportedSignatureAlgorithms;
			}
		}

		public SignatureAlgorithmsExtension(noxfr extensionType, holxl<oklsv> supportedSignatureAlgorithms, bqrsw handshakeType)
			: base(extensionType, handshakeType)
		{
			// Only the boorw and sqnaf extension types are accepted; any other throws.
			switch (extensionType)
			{
			default:
				throw new System.ArgumentException("extensionType");
			case noxfr.boorw:
			case noxfr.sqnaf:
				if (!supportedSignatureAlgorithms.ljzfm)
				{
					this.supportedSignatureAlgorithms = supportedSignatureAlgorithms;
					break;
				}
				throw new System.ArgumentNullException("supportedSignatureAlgorithms");
			}
		}

		private void ParseExtensionData()
		{
			yqgfp reader = iakhx.rjapa.quept(tnxey);
			try
			{
				if (reader.xopel() < 4)
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				ushort length = reader.xopel();
				// The list must hold whole 16-bit entries, so its length must be even; 65534 is
				// the largest even 16-bit value.
				if (length < 2 || length > 65534 || IsOdd(length))
				{
					throw new lxyxa("Invalid raw (byte[]) data for extension.");
				}
				// A list length of 6 yields 3 algorithms.
				int count = length / 2;
				supportedSignatureAlgorithms = (holxl<oklsv>)fqvye.aupgu(reader, SignatureAlgorithmReader, count);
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

		public bool Equals(SignatureAlgorithmsExtension other)
		{
			return SupportedSignatureAlgorithms.Equals(other.SupportedSignatureAlgorithms);
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is SignatureAlgorithmsExtension))
			{
				return false;
			}
			return Equals((SignatureAlgorithmsExtension)obj);
		}

		public override int GetHashCode()
		{
			return SupportedSignatureAlgorithms.GetHashCode();
		}

		protected override ushort oxkhu()
		{
			// Three algorithms give listLength 6 and extensionLength 8.
			listLength = (ushort)(SupportedSignatureAlgorithms.enwcm * 2);
			extensionLength = (ushort)(listLength + 2);
			return extensionLength;
		}

		protected override void mocls(SshBuffer stream)
		{
			stream.xgiaf(extensionLength);
			stream.xgiaf(listLength);
			holxl<oklsv> algorithms = SupportedSignatureAlgorithms;
			using (holxl<oklsv>.ltgne enumerator = algorithms.gqswt())
			{
				while (enumerator.MoveNext())
				{
					oklsv current = enumerator.Current;
					stream.xgiaf((ushort)current);
				}
			}
		}

		private static bool IsOdd(ushort value)
		{
			// Tests the low bit.
			return (value & 1) != 0;
		}

		private static oklsv ReadSignatureAlgorithm(yqgfp reader)
		{
			return (oklsv)reader.xopel();
		}

		[hzafr]
		private static System.Func<yqgfp, oklsv> SignatureAlgorithmReader = new System.Func<yqgfp, oklsv>(ReadSignatureAlgorithm);
	}
}
