namespace scuxq
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Security.Cryptography;
    
    /// <summary>
	/// Settings of the listener used by reverse port forwarding
	/// </summary>
	internal class ReverseConnectionListener
	{
		#region fields
		private System.Net.IPEndPoint clientListeningEndPoint;

		private bool isIpv6;

		private gmcmj socksHandshakeHandler;

		private uyfaj portForwardingHandler;
		private jvzqs portForwardingErrorHandler;

		private System.Action<Exception> connectionErrorCallback;
		private vjhdg logger;
		private apuam eventLog;
		private System.TimeSpan restartTimeout;
        /// <summary>
        /// IpVersion and IsIpv6 are stored separately; nothing here keeps them consistent with each
        /// other.
        /// </summary>
        private int? ipVersion;
        /// <summary>
        /// These nullable settings default to null and accept any value without range checks.
        /// </summary>
        private int? forwardingMode;
        private bool? isOptionEnabled;
		#endregion

		/// <summary>
		/// Creates the reverse connection listener
		/// </summary>
		public ReverseConnectionListener(IPEndPoint clientListeningEndPoint)
		{
			#region validate args
			// A null endpoint is rejected here, and the setter is private, so
			// ClientListeningEndPoint is never null and never changes after construction.
			if (clientListeningEndPoint == null)
			    throw new System.ArgumentNullException( "clientListeningEndPoint" );
			#endregion

			this.ClientListeningEndPoint = clientListeningEndPoint;
			// Logger is created here and only privately settable, so it is never null after
			// construction and LogWriter can be used at once.
			this.Logger = new vjhdg( typeof(kahrc), null, null );
			// Default restart timeout is 60 seconds; the setter stores any value, including zero
			// or negative, without checks.
			this.RestartTimeout = System.TimeSpan.FromSeconds( 60 );
		}
		/// <summary>
		/// Gets or sets if the ipv6
		/// </summary>
		public bool IsIpv6
		{
			get { return this.isIpv6; }
			set { this.isIpv6 = value; }
		}


		/// <summary>
		/// Endpoint that should be opened by server and on that the client will be listening.
		/// This endpoint is the one that can be accessed by the client only through already authenticated
		/// communication channel.
		/// </summary>
		public System.Net.IPEndPoint ClientListeningEndPoint
		{
			get { return this.clientListeningEndPoint; }
			private set { this.clientListeningEndPoint = value; }
		}

		/// <summary>
		/// Gets or sets socks handshake handler
		/// </summary>
		public gmcmj SocksHandshakeHandler
		{
			get { return this.socksHandshakeHandler; }
			set { this.socksHandshakeHandler = value; }
		}
		/// <summary>
		/// Gets or sets the port forwarding handler
		/// </summary>
		public uyfaj PortForwardingHandler
		{
			get { return this.portForwardingHandler; }
			set { this.portForwardingHandler = value; }
		}
		/// <summary>
		/// Gets or sets remote port forwarding error handler
		/// </summary>
		public jvzqs PortForwardingErrorHandler
		{
			get { return this.portForwardingErrorHandler; }
			set { this.portForwardingErrorHandler = value; }
		}

		/// <summary>
		/// Gets or sets callback handling errors occurred during reverse connection
		/// </summary>
	    public System.Action<Exception> ConnectionErrorCallback
	    {
	        get { return this.connectionErrorCallback; }
	        set { this.connectionErrorCallback = value; }
	    }

        /// <summary>
        /// LogWriter keeps no field of its own; it reads and writes through Logger, so it depends
        /// on the constructor having set Logger first.
        /// </summary>
        public Rebex.ILogWriter LogWriter { get { return this.Logger.vhfie; } set { this.Logger.vhfie = value; } }

	    internal vjhdg Logger
		{
			get { return this.logger; }
			private set { this.logger = value; }
		}
		/// <summary>
		/// Gets or sets PF event log 
		/// </summary>
		public apuam EventLog
		{
			get { return this.eventLog; }
			set { this.eventLog = value; }
		}

		/// <summary>
		/// Gets or sets timeout after which the new waiting connection in PF listener will be started
		/// </summary>
		public System.TimeSpan RestartTimeout
		{
			get { return this.restartTimeout; }
			set { this.restartTimeout = value; }
		}
		/// <summary>
		/// Gets or sets ip version to be used
		/// </summary>
        public int? IpVersion
        {
            get { return this.ipVersion; }
            set { this.ipVersion = value; }
        }
		/// <summary>
		/// Gets or sets mode of port forwarding - open new connection for every requests or keep the one
		/// that was opened when served the first request
		/// </summary>
        public int? ForwardingMode
        {
            get { return this.forwardingMode; }
            set { this.forwardingMode = value; }
        }
        public bool? IsOptionEnabled
        {
            get { return this.isOptionEnabled; }
            set { this.isOptionEnabled = value; }
        }
    }
}
