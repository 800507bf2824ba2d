#pragma warning disable 1591, 1570

namespace Rebex.Net.Servers.Core
{
	using Rebex;
	using Rebex.Internal;
	using Rebex.Net;
	using Rebex.Net.Servers.Internal;

	using System;
	using System.Net.Sockets;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Provides server settings.
	/// </summary>
	public class ServerSettings : IPropertyDictionary
	{
		/// <summary>
		/// Option names accepted by GetOption and SetOption; any other name throws
		/// InvalidOperationException.
		/// </summary>
		private const string UnspecifiedWindowSizePropertyName = "NonZeroInitialWindowSize";
		private const string MaxPacketLengtPropertyName = "MaxPacketLength";
		/// <summary>
		/// Packet length limits accepted by SetOption: 35000 to 16777215, which is 2^24 - 1.
		/// </summary>
		private const int MinPacketLengthLimit = 35000;
		private const int MaxPacketLengthLimit = 16777215;
		/// <summary>
		/// 1048576 bytes is 1 MiB, returned for unset buffer sizes when UseLargeBuffers is true.
		/// </summary>
		private const int LargeBufferSize = 1048576;

		private bool allowUnspecifiedWindowSize;
		private int maxPacketLength;

		private AuthenticationMethods allowedAuthMethods;
		private int maxAuthAttempts;
		private int maxAuthDuration;
		private string banner;
		private bool keepSessionsAlive;
		private const int DefaultBacklogLength = 16;

		private long maxSessionTransferredBytes;
		private int maxSessionDuration;
		private int keepAlivePeriod;
		private int maxIdleDuration;
		private bool ignoreKeepAlive;
		private int maxBacklogLength;
		private bool useLargeBuffers;
        private int? receiveBufferSize;
        private int? sendBufferSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServerSettings"/> class.
		/// </summary>
		internal ServerSettings()
		{
			// The defaults are assigned to fields, so they bypass the range checks in the property
			// setters.
			this.maxPacketLength = 131072;
			this.AllowedAuthenticationMethods = AuthenticationMethods.Password;
			this.MaxAuthenticationAttempts = 8;
			this.Banner = null;
			this.KeepSessionsAlive = false;
			// 1024 * 1024 * 1024 is 1073741824 bytes, and 24 * 3600 is 86400 seconds.
			this.maxSessionTransferredBytes = 1024 * 1024 * 1024;
			this.maxSessionDuration = 24 * 3600;
			this.maxBacklogLength = DefaultBacklogLength;
			// 5 * 60 is 300 seconds, the default for both the keep-alive period and the
			// authentication duration.
			this.keepAlivePeriod = 5 * 60;
			this.maxAuthDuration = 5 * 60;
		}

        object IPropertyDictionary.GetValue(string name) => GetOption(name);

        internal virtual object GetOption(string name)
		{
			// Names are compared case-sensitively with ordinal string equality.
			if (name == UnspecifiedWindowSizePropertyName)
				return this.allowUnspecifiedWindowSize;

			if (name == MaxPacketLengtPropertyName)
				return this.maxPacketLength;

			throw new InvalidOperationException("Unsupported option.");
		}

        void IPropertyDictionary.SetValue(string name, object value) => SetOption(name, value);

        internal virtual void SetOption(string name, object value)
		{
			if (name == UnspecifiedWindowSizePropertyName)
			{
				// A value of the wrong type does not return here and falls through to the
				// "Unsupported option." exception.
				if (value is bool)
				{
					this.allowUnspecifiedWindowSize = (bool)value;
					return;
				}
			}
			else if (name == MaxPacketLengtPropertyName)
			{
				if (value is int)
				{
					int x = (int)value;
					// Example: 131072 is accepted, while 32768 or 16777216 throw and leave the
					// current value unchanged.
					if (x < MinPacketLengthLimit || x > MaxPacketLengthLimit)
						throw ExceptionHelper.CreateArgumentException("value", value, "Argument is out of range of valid values.");

					this.maxPacketLength = x;
					return;
				}
			}

			throw new InvalidOperationException("Unsupported option.");
		}

		/// <summary>
		/// Gets or sets a value forcing the server to allow unspecified window size (set to 0).
		/// </summary>
		/// <value>Whether the server forces the server to allow unspecified window size (set to 0).</value>
		internal bool AllowUnspecifiedWindowSize
		{
			get { return this.allowUnspecifiedWindowSize; }
            private set { this.allowUnspecifiedWindowSize = value; }
        }

		/// <summary>
		/// Gets or sets the maximum supported packet length.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxPacketLength.</para><para>
		/// Valid range:<br/><c>35000</c> &lt;= value 
		/// &lt;= <c>16777215</c>.</para></exception>
		internal int MaxPacketLength
		{
			get { return this.maxPacketLength; }
            private set { this.maxPacketLength = value; }
		}

		/// <summary>
		/// Gets or sets the allowed authentication methods. 
		/// </summary>
		/// <seealso cref="Rebex.Net.Servers.AuthenticationMethods"/>
		public AuthenticationMethods AllowedAuthenticationMethods
		{
			get { return this.allowedAuthMethods; }
			set { this.allowedAuthMethods = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of authentication attempts before the connection is dropped.
		/// </summary>
		/// <value>The authentication attempts.</value>
		public int MaxAuthenticationAttempts
		{
			get { return this.maxAuthAttempts; }
			set { this.maxAuthAttempts = value; }
		}

		/// <summary>
		/// Gets or sets the maximum duration for successful authentication in seconds.
		/// </summary>
		/// <value>
		/// Sets the maximum duration in seconds. 
		/// <para>
		/// <b>Default</b> is <c>5 * 60</c> or <c>300</c>.<br/>
		/// <b>-1</b> Does not use maximum successful authentication duration limit.<br/>
		/// <b>Min value</b> is <c>60 secs</c> or <c>-1</c> or <c>0</c>.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxAuthenticationDuration.</para><para>
		/// Valid range:<br/><c>-1</c>, <c>0</c>, or <c>value >= 60</c>.
		/// </para></exception>
		public int MaxAuthenticationDuration
		{
			get { return this.maxAuthDuration; }
			set
			{
				const int minValue = 60;
				// Accepted values are -1, 0 or at least 60; for example 30 throws and -5 throws.
				if (value >= minValue || value == 0 || value == -1)
					this.maxAuthDuration = value;
				else
					throw ExceptionHelper.CreateArgumentException("value", value, "Invalid value.");
			}
		}

		/// <summary>
		/// Gets or sets the banner sent right after the session is established.
		/// </summary>
		public string Banner
		{
			get { return this.banner; }
			set { this.banner = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to keep sessions alive when the client connection is lost.
		/// </summary>
		/// <value><b>true</b> to keep sessions alive when the client connection is lost; otherwise, <b>false</b>.</value>
		public bool KeepSessionsAlive
		{
			get { return this.keepSessionsAlive; }
			set { this.keepSessionsAlive = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of bytes that an ssh session can process before the session is completed.
		/// </summary>
		/// <value>
		/// Sets the maximum number of bytes that a session can process before the session is closed. 
		/// <para>
		/// <b>Default</b> processes <c>1 GB</c> or <c>1024 * 1024 * 1024</c>.<br/>
		/// <b>-1</b> Does not use maximum session transferred bytes limit.<br/>
		/// <b>Min value</b> is <c>16 * 1024 * 1024</c> or <c>-1</c>.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxSessionTransferredBytes.</para><para>
		/// Valid range:<br/><c>-1</c>, <c>0</c>, or <c>value >= 16 * 1024 * 1024</c>.
		/// </para></exception>
		public long MaxSessionTransferredBytes
		{
			get { return this.maxSessionTransferredBytes; }
			set
			{
				// 16 * 1024 * 1024 is 16777216 bytes; zero is also accepted here, unlike what the
				// value docs state.
				const long minValue = 16 * 1024 * 1024;
				if (value >= minValue || value == 0 || value == -1)
					this.maxSessionTransferredBytes = value;
				else
					throw ExceptionHelper.CreateArgumentException("value", value, "Invalid value.");
			}
		}

		/// <summary>
		/// Gets or sets the maximum duration of an ssh session in seconds.
		/// </summary>
		/// <value>
		/// Sets the maximum duration in seconds of an ssh session. 
		/// <para>
		/// <b>Default</b> uses <c>24 x 3600</c> or <c>86400</c>.<br/>
		/// <b>-1</b> Does not use maximum session duration limit.<br/>
		/// <b>Min value</b> is <c>300</c> or <c>-1</c>.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxSessionDuration.</para><para>
		/// Valid range:<br/><c>-1</c>, <c>0</c>, or <c>value >= 300</c>.
		/// </para></exception>
		public int MaxSessionDuration
		{
			get { return this.maxSessionDuration; }
			set
			{
				const int minValue = 300;
				// Values 1 to 299 throw; 300 and above, 0 and -1 are stored.
				if (value >= minValue || value == 0 || value == -1)
					this.maxSessionDuration = value;
				else
					throw ExceptionHelper.CreateArgumentException("value", value, "Invalid value.");
			}
		}

		/// <summary>
		/// Gets or sets the amount of time in seconds before a keepalive packet is sent.
		/// </summary>
		/// <value>
		/// Sets the amount of time in seconds before a keepalive packet is sent.
		/// <para>
		/// <b>Default</b> keep alive period is <c>5 * 60</c> or <c>300</c>.<br/>
		/// <b>-1</b> Completely disables keep alive period.<br/>
		/// <b>0</b> Disables the amount of time before a keepalive packet is sent.<br/>
		/// <b>Min value</b> is <c>30</c> or <c>&gt;= -1</c>.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for KeepAlivePeriod.</para><para>
		/// Valid range:<br/><c>-1</c>, <c>0</c>, or <c>value >= 30</c>.
		/// </para></exception>
		public int KeepAlivePeriod
		{
			get { return this.keepAlivePeriod; }
			set
			{
				const int minValue = 30;
				// Values 1 to 29 and anything below -1 throw.
				if (value >= minValue || value == 0 || value == -1)
					this.keepAlivePeriod = value;
				else
					throw ExceptionHelper.CreateArgumentException("value", value, "Invalid value.");
			}
		}

		/// <summary>
		/// Gets or sets the maximum amount of time in seconds connection can stay idle before being closed.
		/// </summary>
		/// <value>
		/// Sets the maximum amount of time in seconds connection can stay in idle mode, 
		/// without any client activity, before being closed. 
		/// <para>
		/// <b>Default</b> is <c>0</c>.<br/>
		/// <b>-1</b> Completely disables max idle period.<br/>
		/// <b>Min value</b> is <c>30</c> or <c>-1</c>.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxIdleDuration.</para><para>
		/// Valid range:<br/><c>-1</c>, <c>0</c>, or <c>value >= 30</c>.
		/// </para></exception>
		public int MaxIdleDuration
		{
			get { return this.maxIdleDuration; }
			set
			{
				const int minValue = 30;
				// The default field value is 0, because the constructor does not set it.
				if (value >= minValue || value == 0 || value == -1)
					this.maxIdleDuration = value;
				else
					throw ExceptionHelper.CreateArgumentException("value", value, "Invalid value.");
			}
		}

		/// <summary>
		/// Gets or sets whether to ignore keepalive packets.
		/// </summary>
		/// <value><b>true</b> to ignore keepalive packets; otherwise, <b>false</b>.</value>
		public bool IgnoreKeepAlive
		{
			get { return this.ignoreKeepAlive; }
			set { this.ignoreKeepAlive = value; }
		}

		/// <summary>
		/// Gets or sets the maximum backlog length.
		/// </summary>
		/// <value>The maximum length of the queue of pending incoming connections.</value>
		/// <exception cref="ArgumentOutOfRangeException"><para>The set value is not
		/// in the range of valid values for MaxBacklogLength.</para><para>
		/// Valid range:<br/><c>value >= 1</c> and <c>value &lt;= 65535</c>.
		/// </para></exception>
		public int MaxPendingConnectionsQueueLength
		{
			get { return this.maxBacklogLength; }
			set
			{
				const int minValue = 1;
				// 0xffff is 65535, so the accepted range is 1 to 65535 inclusive.
				if (value < minValue || value > 0xffff)
					throw ExceptionHelper.CreateArgumentException("value", value, "Argument is out of range of valid values.");

				this.maxBacklogLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the value that determines whether a large or small buffer will be created when accepting a client. Default is <c>false</c>, small buffers.
		/// </summary>
		/// <value><b>true</b> to use large buffers, <b>false</b> to use small buffers.</value>
		/// <remarks>A large buffer is created only when the relevant buffer size, receive or send, has not been explicitly set to a different value using <see cref="ReceiveBufferSize"/> and <see cref="SendBufferSize"/>.</remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool UseLargeBuffers
		{
			get { return this.useLargeBuffers; }
			set { this.useLargeBuffers = value; }
		}
	
		/// <summary>
		/// Gets or sets the value of the Socket instance <see cref="Socket.ReceiveBufferSize"/> property for the newly created connection. Default is <c>null</c>, the system value.
		/// </summary>
		/// <value>
		/// This property returns <b>null</b> if it is set to the system value; otherwise it returns the relevant socket buffer size.
		/// </value>
		/// <remarks>If a value is explicitly set, <see cref="UseLargeBuffers"/> is ignored for this property.</remarks>
		[SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public int? ReceiveBufferSize
		{
			get 
			{
                // Only an unset value is replaced by LargeBufferSize; an explicit value, even a
                // small one, always wins.
                if (!this.receiveBufferSize.HasValue && this.UseLargeBuffers)
					return LargeBufferSize;
				
				return this.receiveBufferSize;
			}
			set { this.receiveBufferSize = value; }
		}

		/// <summary>
		/// Gets or sets the value of the Socket instance <see cref="Socket.SendBufferSize"/> property for the newly created connection. Default is <c>null</c>, the system value.
		/// </summary>
		/// <value>
		/// This property returns <b>null</b> if it is set to the system value; otherwise it returns the relevant socket buffer size.
		/// </value>
		/// <remarks>If a value is explicitly set, <see cref="UseLargeBuffers"/> is ignored for this property.</remarks>
		[SuppressMessage("Microsoft.Design", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
		public int? SendBufferSize
		{
			get
			{
				// Same rule as ReceiveBufferSize: null plus UseLargeBuffers gives 1048576,
				// otherwise the stored value is returned.
				if (!this.sendBufferSize.HasValue && this.UseLargeBuffers)
					return LargeBufferSize;
				
				return this.sendBufferSize;
			}
			set { this.sendBufferSize = value; }
		}

		/// <summary>
		/// Cancelling this token closes the sessions accepted while it was set.
		/// </summary>
		internal System.Threading.CancellationToken CancellationToken { get; set; }

		/// <summary>
		/// Cancelling this token closes the connections accepted while it was set.
		/// </summary>
		internal System.Threading.CancellationToken ConnectionClosingToken { get; set; }
	}
}
