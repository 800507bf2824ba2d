using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Rebex.Net.Tls13;

namespace jalleza
{
	/// <summary>
	/// TLS 1.3 caused downgrade.
	/// </summary>
	internal class Tls13DowngradeException : Tls13Exception
	{
		public const string DefaultMessage = "TLS 1.3 - downgrade required.";

		/// <summary> Gets ClientHello raw data. </summary>
		public holxl<byte> ClientHelloRawData
		{
			get
			{
				return clientHelloData;
			}

			private set
			{
				clientHelloData = value;
			}
		}

		private holxl<byte> clientHelloData;

		/// <summary>Gets the type of this exception.</summary>
		public override bznbn Type
		{
			get
			{
				return bznbn.zsxvk;
			}
		}

		/// <summary> Gets local role (server/client). </summary>
		public aktmr EndpointRole
		{
			get
			{
				return endpointRole;
			}

			private set
			{
				endpointRole = value;
			}
		}

		private aktmr endpointRole;

		/// <summary> Gets TLS version requested. </summary>
		public qirzk RequestedTlsVersion
		{
			get
			{
				return requestedVersion;
			}

			private set
			{
				requestedVersion = value;
			}
		}

		private qirzk requestedVersion;

		/// <summary>
		/// Gets the give-back data - to be processed as TLS 1.2.
		/// </summary>
		public holxl<byte> GiveBackData
		{
			get
			{
				return giveBackData;
			}

			private set
			{
				giveBackData = value;
			}
		}

		private holxl<byte> giveBackData;

		/// <summary>
		/// Gets or sets the associated handshake task.
		/// </summary>
		public Task HandshakeTask
		{
			get
			{
				return handshakeTask;
			}

			// Unlike the other properties, this setter is internal and not set by the constructor,
			// so HandshakeTask stays null until assembly code attaches it.
			internal set
			{
				handshakeTask = value;
			}
		}

		private Task handshakeTask;

		/// <summary>
		/// Creates a new instance of <b>Tls13DowngradeException</b>.
		/// </summary>
		/// <param name="clientHelloRawData">ClientHello raw data (not copied)</param>
		/// <param name="replayReceivedData">Give-back data (not copied)</param>
		/// <param name="requestedTlsVersion">The TLS version requested.</param>
		/// <param name="endPointRole">Local role (server/client).</param>
		/// <exception cref="ArgumentException">
		///   <para><paramref name="endPointRole"/> is <b>EndpointRole.None</b>.</para>
		///   <para>-or-</para>
		///   <para><paramref name="clientHelloRawData"/> is empty.</para>
		///   <para>-or-</para>
		///   <para><paramref name="replayReceivedData"/> is empty.</para>
		/// </exception>
		public Tls13DowngradeException(aktmr endPointRole, qirzk requestedTlsVersion, holxl<byte> clientHelloRawData, holxl<byte> replayReceivedData)
			: base(DefaultMessage)
		{
			// Validation runs before any field is set, so a rejected exception never carries
			// partial state; the argument exception's text is only the parameter name.
			if (endPointRole == aktmr.znslu)
				throw new ArgumentException("endPointRole");
			// ljzfm is compared with true as it stands; the existing docs say an empty ClientHello
			// is rejected, so a downgrade always has greeting data to resend.
			if (clientHelloRawData.ljzfm == true)
				throw new ArgumentException("clientHelloRawData");
			// Give-back data must also be non-empty, since the fallback path processes it as
			// older-protocol input.
			if (replayReceivedData.ljzfm == true)
				throw new ArgumentException("replayReceivedData");

			this.EndpointRole = endPointRole;
			RequestedTlsVersion = requestedTlsVersion;
			// Both buffers are stored as passed, not copied, so the caller must not reuse or
			// overwrite them while this exception is alive.
			ClientHelloRawData = clientHelloRawData;
			GiveBackData = replayReceivedData;
		}

		/// <summary>
		/// Creates a new instance of <b>Tls13DowngradeException</b> with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected Tls13DowngradeException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
