/*
 * Holds the settings for a server that listens for clients on a given endpoint: a listener,
 * processing and file-transfer parameters, a failure callback, logging, an authenticated context,
 * connection limits and a timeout. The constructor fixes the endpoint and sets up the logger and a
 * default timeout. Everything else is plain storage that callers fill in before use, with no
 * validation or behavior of its own.
 */
namespace Rebex.Net
{
	using System;
	using System.Net;
	using System.Security.Cryptography.X509Certificates;

	internal class TinySshServer
	{
		#region Class fields and constructors

		private bool _isPatched;
		private IPEndPoint _clientListeningEndPoint;
		private ITinyClientListener _listener;
		private TinysshProcessorParams _processorParams;
		private FiletransferParams _filetransferParams;
		private Action<Exception> _connectionFailed;
		private XLogger _logger;
		private TinySshAuthenticatedContext _ssh;
		private TimeSpan _connectionTimeout;
		private int? _maximumConnections;
		private int? _maximumQueuedConnectionRequests;
		private bool? _acceptsInsecureAlgorithms;
		#endregion

		public TinySshServer(IPEndPoint clientListeningEndPoint)
		{
			// The endpoint's setter is private and this is the only place it is assigned, so it
			// can never be null after construction.
			if (clientListeningEndPoint == null) throw new ArgumentNullException("clientListeningEndPoint");
			ClientListeningEndPoint = clientListeningEndPoint;
			// The logger is always created here, which lets LogWriter forward to it without a null
			// check.
			Logger = new XLogger(typeof(FileServer), null, null);
			// The default is 60 seconds, and the setter accepts any value unchecked.
			ConnectionTimeout = TimeSpan.FromSeconds(60);
		}

		public bool IsPatched
		{
			get { return _isPatched; }
			set { _isPatched = value; }
		}
		public IPEndPoint ClientListeningEndPoint
		{
			get { return _clientListeningEndPoint; }
			private set { _clientListeningEndPoint = value; }
		}
		public ITinyClientListener Listener
		{
			get { return _listener; }
			set { _listener = value; }
		}
		public TinysshProcessorParams ProcessorParams
		{
			get { return _processorParams; }
			set { _processorParams = value; }
		}
		public FiletransferParams FiletransferParams
		{
			get { return _filetransferParams; }
			set { _filetransferParams = value; }
		}
		public Action<Exception> ConnectionFailed
		{
			get { return _connectionFailed; }
			set { _connectionFailed = value; }
		}
		/// <summary>
		/// This has no backing field of its own and reads and writes the logger's writer instead.
		/// </summary>
		public ILogWriter LogWriter
		{
			get { return Logger.LogWriter; }
			set { Logger.LogWriter = value; }
		}

		internal XLogger Logger { get { return _logger; } private set { _logger = value; } }
		
		public TinySshAuthenticatedContext Ssh
		{
			get { return _ssh; }
			set { _ssh = value; }
		}
		/// <summary>
		/// Nullable limits can stay unset, and no range check is applied to zero or negative
		/// values.
		/// </summary>
		public int? MaximumConnections
		{
			get { return _maximumConnections; }
			set { _maximumConnections = value; }
		}
		public int? MaximumQueuedConnectionRequests
		{
			get { return _maximumQueuedConnectionRequests; }
			set { _maximumQueuedConnectionRequests = value; }
		}
		public bool? AcceptsInsecureAlgorithms
		{
			get { return _acceptsInsecureAlgorithms; }
			set { _acceptsInsecureAlgorithms = value; }
		}
		public TimeSpan ConnectionTimeout
		{
			get { return _connectionTimeout; }
			set { _connectionTimeout = value; }
		}
	}
}
