/*
 * Builds and parses SSH channel messages, and picks the local authentication agent to ask for
 * identities. Each packet class writes a type byte and then its fields through the PacketBase
 * helpers. Its parsing constructor reads the same fields in the same order from a BufferReader
 * after checking that type byte. The agent part offers three static entry points, one per agent
 * kind, each allowed only when PlatformInfo.IsWindows is true. Each entry point lazily creates a
 * single shared instance that hands its work to an AgentImplementation built with a native-methods
 * type argument.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Timers;
using Microsoft.Win32;
using Rebex;
using Rebex.Net;
using jalleza;

namespace jalleza
{
	/// <summary>
	/// On the wire this is the type byte, then recipient channel, reason code, description and
	/// language tag. Serialize and the parsing constructor must list these fields in the same
	/// order, or one side will misread the other.
	/// </summary>
	internal class KeyExchangeFailurePacket : PacketBase
	{
		private uint recipientChannel;

		private uint reasonCode;

		private string description;

		/// <summary>
		/// No property exposes this field. The sending constructor sets it so that Serialize has a
		/// string to write in the last position.
		/// </summary>
		private string languageTag;

		public override void Serialize(BufferWriter bw)
		{
			PacketBase.WriteByte(bw, 92);
			PacketBase.WriteUInt32(bw, this.recipientChannel);
			PacketBase.WriteUInt32(bw, this.reasonCode);
			PacketBase.WriteString(bw, this.description);
			PacketBase.WriteString(bw, this.languageTag);
		}

		public uint RecipientChannel
		{
			get
			{
				return this.recipientChannel;
			}
		}

		public uint ReasonCode
		{
			get
			{
				return this.reasonCode;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
		}

		public KeyExchangeFailurePacket(uint recipientChannel, uint reasonCode, string description)
		{
			this.recipientChannel = recipientChannel;
			this.reasonCode = reasonCode;
			this.description = description;
			this.languageTag = "";
		}

		/// <summary>
		/// The type byte is read first, and any value other than this class's own stops parsing
		/// with a ProtocolError. This keeps a different message from being decoded with this field
		/// layout.
		/// </summary>
		public KeyExchangeFailurePacket(byte[] buffer, int offset, int count, Encoding encoding)
		{
			BufferReader bufferReader = new BufferReader(buffer, offset, count, encoding);
			byte b = bufferReader.ReadByte();
			if (b != 92)
			{
				throw new SshException(SshExceptionType.ProtocolError, StringResources.Format("Unexpected packet {0}.", b));
			}
			this.recipientChannel = bufferReader.ReadUInt32();
			this.reasonCode = bufferReader.ReadUInt32();
			this.description = bufferReader.ReadString();
			this.languageTag = bufferReader.ReadString();
		}
	}
	/// <summary>
	/// Carries two channel numbers plus the window and packet size limits. The parsing constructor
	/// and Serialize handle them in the same four-field order.
	/// </summary>
	internal class ChannelOpenConfirmPacket : PacketBase
	{
		private uint recipientChannel;

		private uint senderChannel;

		private uint initialWindowSize;

		private uint maxPacketSize;

		public uint RecipientChannel
		{
			get
			{
				return this.recipientChannel;
			}
		}

		public uint SenderChannel
		{
			get
			{
				return this.senderChannel;
			}
		}

		public uint InitialWindowSize
		{
			get
			{
				return this.initialWindowSize;
			}
		}

		/// <summary>
		/// The raw value is unsigned, so the getter clamps it rather than casting it blindly. For
		/// example, 4294967295 returns 2147483647 (int.MaxValue) instead of wrapping to -1, and
		/// 32768 passes through unchanged.
		/// </summary>
		public int MaxPacketSize
		{
			get
			{
				if (this.maxPacketSize <= 2147483647U)
				{
					return (int)this.maxPacketSize;
				}
				return int.MaxValue;
			}
		}

		public override void Serialize(BufferWriter bw)
		{
			PacketBase.WriteByte(bw, 91);
			PacketBase.WriteUInt32(bw, this.recipientChannel);
			PacketBase.WriteUInt32(bw, this.senderChannel);
			PacketBase.WriteUInt32(bw, this.initialWindowSize);
			PacketBase.WriteUInt32(bw, this.maxPacketSize);
		}

		public ChannelOpenConfirmPacket(byte[] buffer, int offset, int count, Encoding encoding)
		{
			BufferReader bufferReader = new BufferReader(buffer, offset, count, encoding);
			byte b = bufferReader.ReadByte();
			if (b != 91)
			{
				throw new SshException(SshExceptionType.ProtocolError, StringResources.Format("Unexpected packet {0}.", b));
			}
			this.recipientChannel = bufferReader.ReadUInt32();
			this.senderChannel = bufferReader.ReadUInt32();
			this.initialWindowSize = bufferReader.ReadUInt32();
			this.maxPacketSize = bufferReader.ReadUInt32();
		}

		/// <summary>
		/// Used when sending. The arguments are stored as given and are not checked against each
		/// other.
		/// </summary>
		public ChannelOpenConfirmPacket(uint recipientChannel, uint senderChannel, uint initialWindowSize, uint maxPacketSize)
		{
			this.recipientChannel = recipientChannel;
			this.senderChannel = senderChannel;
			this.initialWindowSize = initialWindowSize;
			this.maxPacketSize = maxPacketSize;
		}
	}
	/// <summary>
	/// Holds just the target channel and an unsigned byte count. Serialize writes them after the
	/// type byte in the same order the parsing constructor reads them.
	/// </summary>
	internal class ChannelWindowAdjustPacket : PacketBase
	{
		private uint recipientChannel;

		private uint bytesToAdd;

		public uint RecipientChannel
		{
			get
			{
				return this.recipientChannel;
			}
		}

		public uint BytesToAdd
		{
			get
			{
				return this.bytesToAdd;
			}
		}

		public override void Serialize(BufferWriter bw)
		{
			PacketBase.WriteByte(bw, 93);
			PacketBase.WriteUInt32(bw, this.recipientChannel);
			PacketBase.WriteUInt32(bw, this.bytesToAdd);
		}

		public ChannelWindowAdjustPacket(uint recipientChannel, uint bytesToAdd)
		{
			this.recipientChannel = recipientChannel;
			this.bytesToAdd = bytesToAdd;
		}

		public ChannelWindowAdjustPacket(byte[] buffer, int offset, int count, Encoding encoding)
		{
			BufferReader bufferReader = new BufferReader(buffer, offset, count, encoding);
			byte b = bufferReader.ReadByte();
			if (b != 93)
			{
				throw new SshException(SshExceptionType.ProtocolError, StringResources.Format("Unexpected packet {0}.", b));
			}
			this.recipientChannel = bufferReader.ReadUInt32();
			this.bytesToAdd = bufferReader.ReadUInt32();
		}
	}
	/// <summary>
	/// One class covers several message kinds whose body is only a recipient channel. The stored
	/// PacketType is cast to a byte and written as the type byte.
	/// </summary>
	internal class ChannelStatusPacket : PacketBase
	{
		private PacketType packetType;

		private uint recipientChannel;

		public override void Serialize(BufferWriter bw)
		{
			PacketBase.WriteByte(bw, (byte)this.packetType);
			PacketBase.WriteUInt32(bw, this.recipientChannel);
		}

		public ChannelStatusPacket(PacketType packet, uint recipientChannel)
		{
			// Only these five PacketType values are accepted. Any other value throws
			// NotSupportedException before any field is assigned.
			switch (packet)
			{
			case PacketType.ChannelData:
			case PacketType.ChannelEof:
			case PacketType.ChannelClose:
			case PacketType.ChannelSuccess:
			case PacketType.ChannelFailure:
				break;
			default:
				throw new NotSupportedException();
			}
			this.packetType = packet;
			this.recipientChannel = recipientChannel;
		}
	}
	/// <summary>
	/// Only the array reference is kept, along with the offset and count, and no copy is made. The
	/// caller must leave that slice of the buffer unchanged until Serialize has written it.
	/// </summary>
	internal class ChannelDataPacket : PacketBase
	{
		private uint recipientChannel;

		private byte[] buffer;

		private int offset;

		private int count;

		public override void Serialize(BufferWriter bw)
		{
			PacketBase.WriteByte(bw, 94);
			PacketBase.WriteUInt32(bw, this.recipientChannel);
			PacketBase.WriteBytes(bw, this.buffer, this.offset, this.count, false);
		}

		public ChannelDataPacket(uint recipientChannel, byte[] buffer, int offset, int count)
		{
			this.recipientChannel = recipientChannel;
			this.buffer = buffer;
			this.offset = offset;
			this.count = count;
		}
	}
}

namespace Rebex.Net
{
	/// <summary>
	/// Callers reach agents only through the static properties below. Each nested subclass passes
	/// GetIdentities to the Implementation_Base object it built in its constructor.
	/// </summary>
	internal abstract class SshAuthenticationAgent
	{
		private const string OpenSshAgentNotSupportedMessage = "OpenSSH authentication agent is not supported on this platform.";

		private const string PageantNotSupportedMessage = "Pageant authentication agent is not supported on this platform.";

		private const string LegacyPageantNotSupportedMessage = "Legacy Pageant authentication agent is not supported on this platform.";

		public abstract SshAuthenticationAgentType Type { get; }

		internal abstract Implementation_Base Implementation { get; }

		/// <summary>
		/// The identity lookup is done entirely by the Implementation object that the concrete
		/// subclass supplies.
		/// </summary>
		internal AgentResult<AgentIdentity> GetIdentities()
		{
			return this.Implementation.GetIdentities();
		}

		/// <summary>
		/// The platform check runs before the Lazy value is touched. On a platform where the check
		/// fails, the call throws and no agent instance is ever created.
		/// </summary>
		public static SshAuthenticationAgent OpenSshAgent
		{
			get
			{
				if (!SshAuthenticationAgent.IsOpenSshAgentSupported)
				{
					throw new PlatformNotSupportedException(SshAuthenticationAgent.OpenSshAgentNotSupportedMessage);
				}
				return SshAuthenticationAgent.openSshAgent.Value;
			}
		}

		public static SshAuthenticationAgent Pageant
		{
			get
			{
				if (!SshAuthenticationAgent.IsPageantSupported)
				{
					throw new PlatformNotSupportedException(SshAuthenticationAgent.PageantNotSupportedMessage);
				}
				return SshAuthenticationAgent.pageant.Value;
			}
		}

		public static SshAuthenticationAgent LegacyPageant
		{
			get
			{
				if (!SshAuthenticationAgent.IsLegacyPageantSupported)
				{
					throw new PlatformNotSupportedException(SshAuthenticationAgent.LegacyPageantNotSupportedMessage);
				}
				return SshAuthenticationAgent.legacyPageant.Value;
			}
		}

		/// <summary>
		/// All three support checks return the same PlatformInfo.IsWindows value. The three getters
		/// therefore either all succeed or all throw on a given platform.
		/// </summary>
		public static bool IsOpenSshAgentSupported
		{
			get
			{
				return PlatformInfo.IsWindows;
			}
		}

		public static bool IsPageantSupported
		{
			get
			{
				return PlatformInfo.IsWindows;
			}
		}

		public static bool IsLegacyPageantSupported
		{
			get
			{
				return PlatformInfo.IsWindows;
			}
		}

		/// <summary>
		/// The constructor is protected, so instances come only from derived classes such as the
		/// three nested implementations below.
		/// </summary>
		protected SshAuthenticationAgent()
		{
		}

		/// <summary>
		/// Lazy&lt;T&gt; built without a factory calls the type's public parameterless constructor
		/// on the first access to Value. Its default mode is thread-safe, so concurrent first calls
		/// share one instance.
		/// </summary>
		private static readonly Lazy<SshAuthenticationAgent.OpenSshAgentImplementation> openSshAgent = new Lazy<SshAuthenticationAgent.OpenSshAgentImplementation>();

		private static readonly Lazy<SshAuthenticationAgent.PageantImplementation> pageant = new Lazy<SshAuthenticationAgent.PageantImplementation>();

		private static readonly Lazy<SshAuthenticationAgent.LegacyPageantImplementation> legacyPageant = new Lazy<SshAuthenticationAgent.LegacyPageantImplementation>();

		internal sealed class OpenSshAgentImplementation : SshAuthenticationAgent
		{
			private readonly Implementation_Base implementation;

			public OpenSshAgentImplementation()
			{
				this.implementation = new AgentImplementation<OpenSshNativeMethods>(SshAuthenticationAgentType.OpenSsh, 200);
			}

			public override SshAuthenticationAgentType Type
			{
				get
				{
					return SshAuthenticationAgentType.OpenSsh;
				}
			}

			internal override Implementation_Base Implementation
			{
				get
				{
					return this.implementation;
				}
			}
		}

		/// <summary>
		/// Its AgentImplementation uses the same OpenSshNativeMethods type argument and the same
		/// 200 as the OpenSSH class. It differs only in the SshAuthenticationAgentType it passes
		/// and reports.
		/// </summary>
		internal sealed class PageantImplementation : SshAuthenticationAgent
		{
			private readonly Implementation_Base implementation;

			public PageantImplementation()
			{
				this.implementation = new AgentImplementation<OpenSshNativeMethods>(SshAuthenticationAgentType.Pageant, 200);
			}

			public override SshAuthenticationAgentType Type
			{
				get
				{
					return SshAuthenticationAgentType.Pageant;
				}
			}

			internal override Implementation_Base Implementation
			{
				get
				{
					return this.implementation;
				}
			}
		}

		/// <summary>
		/// This is the only implementation built on LegacyPageantNativeMethods. Its Type getter
		/// reports LegacyPageant, matching the value given to its AgentImplementation.
		/// </summary>
		internal sealed class LegacyPageantImplementation : SshAuthenticationAgent
		{
			private readonly Implementation_Base implementation;

			public LegacyPageantImplementation()
			{
				this.implementation = new AgentImplementation<LegacyPageantNativeMethods>(SshAuthenticationAgentType.LegacyPageant, 200);
			}

			public override SshAuthenticationAgentType Type
			{
				get
				{
					return SshAuthenticationAgentType.LegacyPageant;
				}
			}

			internal override Implementation_Base Implementation
			{
				get
				{
					return this.implementation;
				}
			}
		}
	}
}
