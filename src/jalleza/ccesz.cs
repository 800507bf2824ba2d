using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Security.Authentication;
using Rebex.Security.Certificates;

namespace jalleza
{
	// TLS 1.3 socket wrapper
	internal class ccesz : tyqmo, nyrfd, orhjc, IDisposable, jkwqb, wajqj, jghxm, wyrbw, sawxa
	{
		// the default socket connect timeout, in milliseconds - 60 seconds
		public const int yanhv = 60000;

		private const int PeekAbortedResult = -255;

		private const string NotSupportedBySocketMessage = "This functionality is not supported by this socket type.";
		private const string RenegotiationNotSupportedMessage = "Renegotiation is not supported by the TLS 1.3 protocol.";

		private readonly eimhb connectionContext;

		// the TLS 1.3 log writer
		private readonly ntgic tlsLog;

		private readonly wajqj innerChannel;

		private readonly iugju negotiationStarted;

		private static readonly Task<int> completedPeek = azepi.mcekd<int>(1);
		/// <summary>
		/// The binding types savdd reports as supported.
		/// </summary>
		private static holxl<ChannelBindingType> supportedBindingTypes = fzfnn.sxgrv<ChannelBindingType>(new ChannelBindingType[] { ChannelBindingType.TlsServerEndPoint });
		private readonly iugju receiveCompleted;
		private readonly TlsSocket tlsSocket;
		private readonly bool ownsTlsSocket;
		private readonly ISocket socket;

		private readonly oqmzo availableReader;

		// the pending read-ahead used by Poll
		private Task<int> pendingPeek;
		private TlsParameters parameters;
		private readonly rbdtu timeouts;
		private fgfsd<soaot> activeChannel;
		private fgfsd<soaot> secureChannel;

		// remote domain name
		private fkyum remoteName;
		private readonly iugju receiveShutdown;
		private fgfsd<mcfqt> sessionState;
		private readonly ISocketExt socketExt;
		private ILogWriter logWriter;

		/// <summary>
		/// Creates a new instance of the <c>ccesz</c> class.
		/// </summary>
		/// <param name="tls13SocketParameters">The <c>jvgfl</c> instance that contains
		/// parameters needed to create and secure the socket.</param>
		/// <param name="log">The log writer.</param>
		public ccesz(jvgfl tls13SocketParameters, ntgic log)
		{
			innerChannel = tls13SocketParameters.bxjuh;
			socket = tls13SocketParameters.jcjtl;
			connectionContext = tls13SocketParameters.rjcuq;

			// The third timeout starts at yanhv (60000 ms); the other two start unbounded.
			timeouts = new rbdtu(TimeSpan.MaxValue, TimeSpan.MaxValue, TimeSpan.FromMilliseconds(yanhv));
			availableReader = oqmzo.xlwbk(innerChannel);

			sessionState = fgfsd<mcfqt>.qpudl;

			// A TlsSocket is created only when the parameters supply none, and ownsTlsSocket
			// records that so Close and DisposeAsync close only a TlsSocket created here.
			tlsSocket = tls13SocketParameters.kgskk ?? new TlsSocket();
			ownsTlsSocket = tls13SocketParameters.kgskk == null;

			activeChannel = secureChannel = fgfsd<soaot>.qpudl;

			// Assigned through the property so a null value becomes default parameters and
			// parameters already in use are cloned.
			wetqi = tlsSocket.Parameters;

			socketExt = socket as ISocketExt;

			negotiationStarted = new iugju();
			// The first Poll on a secured channel consumes this already completed peek (result 1)
			// before any real read-ahead is started, so it falls through to the Available check
			// without blocking.
			pendingPeek = completedPeek;
			tlsLog = log;
			receiveCompleted = new iugju();
			receiveShutdown = new iugju();
		}

		/// <summary>
		/// Determines the status of the socket.
		/// </summary>
		public bool Poll(int microSeconds, SocketSelectMode mode)
		{
			try
			{
				// Before negotiation, or after shutdown or end of stream has dropped the channel,
				// the plain socket answers the poll.
				if (!activeChannel.hzeyb)
				{
					// After end of stream has been seen, the socket is reported readable so the
					// caller goes on to read the end of stream.
					if (receiveCompleted.izeap)
					{
						return true;
					}

					return socket.Poll(microSeconds, mode);
				}

				return WaitForData(microSeconds, activeChannel.iwipu());
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				// A disposed channel is reported to callers as a cancelled operation rather than a
				// disposed object; the same mapping is used by Send, Receive and the async calls.
				throw new OperationCanceledException();
			}
		}

		private bool WaitForData(int microSeconds, khlbj channel)
		{
			var start = Environment.TickCount;
			var now = start;
			while (true)
			{
				// A peek that has not finished when the time runs out is kept in pendingPeek and
				// resumed by the next Poll, so a read-ahead is never started twice or lost.
				if (pendingPeek == null)
				{
					pendingPeek = channel.osqzc(hhsir.ugncg, vkagv.fqhki.chcyz);
				}

				if (!pendingPeek.IsCompleted)
				{
					long elapsed = (now - start) * 1000L;
					if (microSeconds == 0 || (microSeconds > 0 && elapsed > microSeconds))
					{
						return false;
					}

					// The elapsed time is kept in microseconds so it compares directly with
					// microSeconds; a negative microSeconds waits in repeated slices with no
					// overall limit, and zero only checks the peek once.
					var wait = ((microSeconds <= 0) ? TimeSpan.FromMilliseconds(vkagv.fqhki.ixzjo) : TimeSpan.FromMilliseconds((microSeconds - elapsed) * 0.001));
					if (!xawvf.puxgm(pendingPeek, wait) && !pendingPeek.IsCompleted)
					{
						return false;
					}
				}
				else
				{
					xawvf.ovylh(pendingPeek);
				}

				var result = pendingPeek.Result;
				// Cleared after each completed peek so the next loop pass or Poll starts a fresh
				// read-ahead.
				pendingPeek = null;
				// PeekAbortedResult is reported as readable so the caller's next Receive surfaces
				// whatever stopped the peek, instead of Poll swallowing it.
				if (result == PeekAbortedResult || GetAvailable() > 0)
				{
					return true;
				}

				// A peek result of 0 means the peer has ended the stream; latching
				// receiveCompleted and dropping the channel makes every later Poll return true and
				// every Receive complete without touching the network.
				if (result == 0)
				{
					receiveCompleted.duoss();
					ResetChannel();
					return true;
				}

				now = Environment.TickCount;
			}
		}

		/// <summary>
		/// Sends data to a connected socket.
		/// </summary>
		public int odmco(byte[] p0) => Send(p0, 0, p0.Length, SocketFlags.None);

		/// <summary>
		/// Sends data to a connected socket.
		/// </summary>
		public int hnuix(byte[] p0, SocketFlags p1) => Send(p0, 0, p0.Length, p1);

		/// <summary>
		/// Sends data to a connected socket.
		/// </summary>
		public int vbfmd(byte[] p0, int p1, SocketFlags p2) => Send(p0, 0, p1, p2);

		/// <summary>
		/// Sends data to a connected socket.
		/// </summary>
		public int Send(byte[] buffer, int offset, int size) => Send(buffer, offset, size, SocketFlags.None);

		/// <summary>
		/// Sends the specified number of bytes of data to a connected <c>Socket</c> using the specified <c>SocketFlags</c> .
		/// </summary>
		public int tpzgm(ArraySegment<byte> p0) => Send(p0.Array, p0.Offset, p0.Count, SocketFlags.None);

		/// <summary>
		/// Sends the specified number of bytes of data to a connected <c>Socket</c> using the specified <c>SocketFlags</c> .
		/// </summary>
		public int Send(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			try
			{
				var task = SendCoreAsync(buffer, offset, size);
				xawvf.ovylh(task);
				return task.Result;
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Receives data from a socket into the specified data buffer.
		/// </summary>
		public int dzqnj(byte[] p0) => Receive(p0, 0, p0.Length, SocketFlags.None);

		/// <summary>
		/// Receives data from a socket into the specified data buffer.
		/// </summary>
		public int duqtm(byte[] p0, SocketFlags p1) => Receive(p0, 0, p0.Length, p1);

		/// <summary>
		/// Receives data from a socket into the specified data buffer.
		/// </summary>
		public int rofga(byte[] p0, int p1, SocketFlags p2) => Receive(p0, 0, p1, p2);

		/// <summary>
		/// Receives data from a bound <c>Socket</c> at the <c>EndPoint</c>.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size) => Receive(buffer, offset, size, SocketFlags.None);

		/// <summary>
		/// Receives data from a bound <c>Socket</c> at the specified <c>EndPoint</c>, into the data buffer.
		/// </summary>
		public int ttavn(ArraySegment<byte> p0) => Receive(p0.Array, p0.Offset, p0.Count, SocketFlags.None);

		/// <summary>
		/// Receives data from a bound <c>Socket</c> at the specified <c>EndPoint</c>, into the data buffer.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int size, SocketFlags socketFlags)
		{
			try
			{
				var task = ReceiveCoreAsync(buffer, offset, size);
				xawvf.ovylh(task);
				return task.Result;
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Negotiates the secure connection.
		/// </summary>
		public void qxsut()
		{
			xawvf.ovylh(NegotiateCoreAsync());
		}

		/// <summary>
		/// Negotiates the secure connection and returns the negotiation result
		/// containing the TLS version number.
		/// </summary>
		/// <exception cref="T:Rebex.TlsException">
		/// <para>Cannot negotiate the TLS connection.</para>
		/// </exception>
		public skwur<TlsVersion> rqstc()
		{
			var task = NegotiateCoreAsync();
			xawvf.ovylh(task);
			return task.Result;
		}

		/// <summary>
		/// Throws <c>InvalidOperationException</c>.
		/// TLS 1.3 does not support renegotiation.
		/// </summary>
		/// <exception cref="T:System.InvalidOperationException">
		/// <para>This method cannot be used with TLS 1.3.</para>
		/// </exception>
		public void qgfdo() => throw new InvalidOperationException(RenegotiationNotSupportedMessage);

		/// <summary>
		/// Shutdowns secure channel (e.g. close and notify and protocol level).
		/// </summary>
		public void otshf()
		{
			try
			{
				// Shutting down the secure channel is only allowed once negotiation has begun.
				if (!negotiationStarted.ybwzg())
				{
					throw new InvalidOperationException("Socket has not been secured yet.");
				}

				// The channel is detached before it is disposed, so calls made during or after
				// disposal go to the plain socket path; secureChannel still holds it for Close.
				var channel = activeChannel;
				ResetChannel();
				if (channel.hzeyb)
				{
					channel.iwipu().Dispose();
				}
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Establishes a connection to a remote host by <c>IPEndPoint</c>.
		/// </summary>
		public void Connect(EndPoint remoteEP)
		{
			SetRemoteNameFromEndPoint(remoteEP);
			socket.Connect(remoteEP);
		}

		/// <summary>
		/// Establishes a connection to a remote host. The host name is also used for SNI in TLS handshake.
		/// </summary>
		public void Connect(string serverName, int serverPort)
		{
			// The given host name is kept for the server name and its verification before the
			// connection is made.
			remoteName = new fkyum(serverName);
			socket.Connect(serverName, serverPort);
		}

		/// <summary>
		/// Shuts down connection.
		/// </summary>
		public void Shutdown(SocketShutdown how)
		{
			// Wait wraps any failure in an AggregateException.
			ShutdownCoreAsync(how).Wait();
		}

		/// <summary>
		/// Closes socket.
		/// </summary>
		public void Close()
		{
			try
			{
				// Resetting first stops Poll and Available from using the channel being torn down;
				// the secure channel closes the transport itself, otherwise the plain socket is
				// closed directly.
				ResetChannel();
				if (secureChannel.hzeyb)
				{
					secureChannel.iwipu().Dispose();
				}
				else
				{
					socket.Close();
				}

				// An externally supplied TlsSocket is left open for its owner.
				if (ownsTlsSocket)
				{
					tlsSocket.Close();
				}
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Gets or sets the remote domain name of the tls socket. This property specifies the hostname,
		/// which is used for TLS <c>ServerNameIndication</c> extension and for domain name verification.
		/// </summary>
		public string dyvgb
		{
			get
			{
				if (!remoteName.bzbcq)
				{
					return string.Empty;
				}

				return remoteName.wyagc;
			}
			set
			{
				// A null or empty value clears the name, and the getter then returns an empty
				// string.
				if (string.IsNullOrEmpty(value))
				{
					remoteName = default;
					return;
				}

				remoteName = new fkyum(value);
			}
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public void Dispose() => Close();

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public EndPoint lmacm(ISocket p0) => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public ISocket hhubb() => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// Gets the underlying TCP/IP socket.
		/// </summary>
		public Socket almtj => elrzu.tclti(socket).hlmxo.uvcmb(null);

		/// <summary>
		/// Gets or sets a value that specifies the amount of time after which a synchronous <c>Receive</c> call will time out.
		/// </summary>
		public int Timeout
		{
			get => timeouts.ygdfe;
			set
			{
				// Setting this also pushes one of the derived values straight to the socket.
				timeouts.sdcou(value);
				socket.Timeout = timeouts.ixzjo;
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies the amount of time after which a synchronous <c>Receive</c> call will time out.
		/// </summary>
		public int azael
		{
			get => timeouts.ygdfe;
			set
			{
				timeouts.bgpzv(value);
				// When the raw Socket can be reached its ReceiveTimeout is set; otherwise the
				// wrapper's single Timeout is used.
				var rawSocket = elrzu.tclti(socket).hlmxo;
				if (!rawSocket.hzeyb)
				{
					socket.Timeout = timeouts.ixzjo;
				}
				else
				{
					rawSocket.iwipu().ReceiveTimeout = timeouts.ixzjo;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that specifies the amount of time after which a synchronous <c>Send</c> call will time out.
		/// </summary>
		public int pvins
		{
			get => timeouts.mztbp;
			set
			{
				timeouts.vlnze(value);
				// As above, but for the send direction through SendTimeout.
				var rawSocket = elrzu.tclti(socket).hlmxo;
				if (!rawSocket.hzeyb)
				{
					socket.Timeout = timeouts.exwvb;
				}
				else
				{
					rawSocket.iwipu().SendTimeout = timeouts.exwvb;
				}
			}
		}

		/// <summary>
		/// Gets the remote <c>EndPoint</c>.
		/// </summary>
		public EndPoint RemoteEndPoint => socket.RemoteEndPoint;

		/// <summary>
		/// Gets the local <c>EndPoint</c>.
		/// </summary>
		public EndPoint LocalEndPoint => socket.LocalEndPoint;

		/// <summary>
		/// Gets information about the socket.
		/// </summary>
		public Rebex.Net.SocketInformation Information => new Rebex.Net.SocketInformation(socket);

		/// <summary>
		/// Gets a value indicating whether a <c>Socket</c> is connected to a remote host as of the last <c>Send</c> or <c>Receive</c> operation.
		/// </summary>
		public bool Connected => socket.Connected;

		/// <summary>
		/// Gets the negotiated <c>TlsSession</c> instance that contains session ID and other session parameters.
		/// Returns null when Negotiate has not been called yet.
		/// </summary>
		public TlsSession jxyzj
		{
			get
			{
				try
				{
					return xbomz.kgfwv(xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => state.leqea), (rhysd session) => new TlsSession(session)).uvcmb(null);
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		/// <summary>
		/// Gets information about the cipher suite that has been negotiated for the specified TLS connection.
		/// </summary>
		public TlsCipher jlqer
		{
			get
			{
				try
				{
					// Before any negotiation this returns TlsCipher.rrnec instead of looking into
					// the session.
					return (sessionState.wvusl ? TlsCipher.rrnec : xbomz.rwulk(xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => state.ripfa)).uvcmb(null));
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		/// <summary>
		/// Gets all the previous client's <c>Finished</c> messages. <c>Null</c> on the server side.
		/// </summary>
		public byte[] fvunr()
		{
			byte[] result;
			try
			{
				// Always null on the server side and before any negotiation.
				result = ((wetqi.Entity != TlsConnectionEnd.Server && !sessionState.wvusl) ? xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => state.talue.rbpmn()).uvcmb(null) : null);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}

			return result;
		}

		/// <summary>
		/// Gets the negotiated server name, or null when not available.
		/// </summary>
		public string ltvqj
		{
			get
			{
				try
				{
					return xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => (string.IsNullOrEmpty(state.yphue) ? null : state.yphue)).nimmd(() => null);
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		/// <summary>
		/// Gets chain of certificates sent by remote TLS endpoint.
		/// </summary>
		public CertificateChain uebrb
		{
			get
			{
				try
				{
					return xbomz.rwulk(xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => xbomz.rwulk(xbomz.kgfwv(state.zuwpn, (hppll certificates) => certificates.lpgka)))).uvcmb(null);
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		/// <summary>
		/// Gets chain of certificates received from the client (TLS server role only).
		/// </summary>
		public CertificateChain jpxtt
		{
			get
			{
				try
				{
					return xbomz.rwulk(xbomz.kgfwv(xbomz.aciya(sessionState, (mcfqt state) => state.tevaq), (mcfqt state) => xbomz.rwulk(xbomz.kgfwv(state.zuwpn, (hppll certificates) => certificates.xugff)))).uvcmb(null);
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the connection has been secured.
		/// </summary>
		public bool zkhnq => activeChannel.hzeyb;

		/// <summary>
		/// Gets a value that indicates whether the connection authenticates peers as TLS client or TLS server.
		/// </summary>
		public TlsConnectionEnd lbmug => wetqi.Entity;

		/// <summary>
		/// Gets compression method used for this connection. Always <c>TlsCompressionMethod.None</c>.
		/// </summary>
		public TlsCompressionMethod qhoex => TlsCompressionMethod.None;

		/// <summary>
		/// Gets or sets the options for establishing secure channel. (e.g. strength of encryption).
		/// </summary>
		public TlsParameters wetqi
		{
			get => parameters;
			set
			{
				var tlsParameters = parameters;
				// Parameters cannot be swapped while the current set is marked in use.
				if (tlsParameters != null && parameters.fsewx)
				{
					throw new InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
				}

				if (value == null)
				{
					value = new TlsParameters();
				}

				// A set already in use by another socket is cloned so the two connections never
				// share a mutable instance.
				parameters = value.fsewx ? value.Clone() : value;
			}
		}

		/// <summary>
		/// Gets or sets the <c>ILogWriter</c> for logging TLS protocol frames.
		/// </summary>
		public ILogWriter xfdhk
		{
			get => logWriter;
			set => logWriter = value;
		}

		/// <summary>
		/// Not supported.
		/// </summary>
		public ISocketFactory Factory => throw new NotSupportedException();

		/// <summary>
		/// Gets the amount of data that has been received from the network and is available to be read.
		/// </summary>
		public int Available
		{
			get
			{
				try
				{
					return GetAvailable();
				}
				catch (Tls13Exception ex)
				{
					throw TlsException.kygfb(ex);
				}
			}
		}

		public string mzumc => null;

		public bool risou(int p0) => Poll(p0, SocketSelectMode.SelectRead);

		private void SetRemoteNameFromEndPoint(EndPoint endPoint)
		{
			// Only an IP endpoint gives a remote name, its address text; any other endpoint clears
			// it.
			remoteName = ((!(endPoint is IPEndPoint iPEndPoint) || iPEndPoint.Address == null) ? default : new fkyum(iPEndPoint.Address.ToString()));
		}

		private gwnlf CreateHandshakeOptions()
		{
			var state = new njrgd();
			state.prqmx = new int?(tlsSocket.fqvxp);
			// sessionState is replaced on each handshake, so the session, cipher and certificate
			// properties reflect only the latest negotiation.
			sessionState = state;
			var keyExchange = parameters.dvebw();
			var groups = parameters.zupcb();
			// No usable group at all is reported differently from groups that exist but were all
			// disabled, so the message points at the actual cause.
			if (groups.hflgf.enwcm == 0)
			{
				if (groups.djecy.enwcm > 0)
				{
					throw new TlsException(hzzjg.ujjtp, xsgpt.lftmi, "All usable elliptic curves have been disabled.", null);
				}

				throw new TlsException(hzzjg.ujjtp, xsgpt.lftmi, "TLS 1.3 requires elliptic curve cryptography, which needs a plugin on this platform. See https://www.vendor.example/kb/elliptic-curve-plugins/ for more information.", null);
			}

			var signatureAlgorithms = parameters.rpyrl().tunnl;
			if (!signatureAlgorithms.ljzfm)
			{
				throw new TlsException(hzzjg.ujjtp, xsgpt.lftmi, "All usable signature algorithms have been disabled.", null);
			}

			var cipherSuites = ksimf.zegbd(parameters);
			// A stored session is offered for resumption only when one is set and hsupp allows it;
			// otherwise an empty list is passed.
			var resumableSessions = ((parameters.Session == null || !parameters.Session.hsupp) ? taqau.glutd<rhysd>() : ((ilkok<rhysd>)parameters.Session.hcpds.iwipu()));
			var certificateHandler = new ontna(tlsSocket, parameters);
			var extensionHandler = new akgjr(parameters);
			return new gwnlf(keyExchange.ehvth, keyExchange.rhtdy, groups.zvdmi, groups.dwzsm, signatureAlgorithms)
			{
				dbleu = cipherSuites,
				pffgd = (string.IsNullOrEmpty(parameters.CommonName) ? remoteName : new fkyum(parameters.CommonName)),
				wknoj = parameters,
				jjyvy = true,
				iilep = resumableSessions,
				scjza = parameters.ilitr(),
				xxfku = 
				{
					mfzoc = certificateHandler,
					mwzyn = certificateHandler,
					otqdz = extensionHandler,
					ahjjj = sessionState
				}
			};
		}

		private void ResetChannel()
		{
			activeChannel = fgfsd<soaot>.qpudl;
			if (availableReader != null)
			{
				availableReader.ysoky = null;
			}
		}

		private ISocketExt GetSocketExt()
		{
			if (socketExt == null)
			{
				throw new NotSupportedException(NotSupportedBySocketMessage);
			}

			return socketExt;
		}

		private int GetAvailable()
		{
			var task = availableReader.jewwm();
			xawvf.ovylh(task);
			return task.Result;
		}

		/// <summary>
		/// Gets the state of the connected socket, using this socket type's additional context.
		/// </summary>
		public SocketState GetConnectionState()
		{
			try
			{
				var state = ytboz.gctkd(socket);
				// Data already buffered counts as an established connection, so what the peer sent
				// before closing can still be read.
				return (state == SocketState.Established || HasAvailableData()) ? SocketState.Established : SocketState.Closed;
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		private bool HasAvailableData() => GetAvailable() > 0;

		/// <summary>
		/// Begins an asynchronous request for a remote host connection.
		/// </summary>
		public IAsyncResult BeginConnect(EndPoint remoteEP, AsyncCallback callback, object state)
		{
			SetRemoteNameFromEndPoint(remoteEP);
			return GetSocketExt().BeginConnect(remoteEP, callback, state);
		}

		/// <summary>
		/// Begins an asynchronous request for a remote host connection.
		/// </summary>
		public IAsyncResult BeginConnect(string serverName, int serverPort, AsyncCallback callback, object state)
		{
			remoteName = new fkyum(serverName);
			return GetSocketExt().BeginConnect(serverName, serverPort, callback, state);
		}

		/// <summary>
		/// Ends a pending asynchronous connection request.
		/// </summary>
		public void EndConnect(IAsyncResult asyncResult)
		{
			// Called for its check: it throws NotSupportedException when the socket has no
			// extended interface.
			GetSocketExt();
			socketExt.EndConnect(asyncResult);
		}

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public IAsyncResult vfkhn(ISocket p0, AsyncCallback p1, object p2) => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public EndPoint kjuwd(IAsyncResult p0) => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public IAsyncResult gtcup(AsyncCallback p0, object p1) => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// This method is not supported.
		/// </summary>
		public ISocket lpwhp(IAsyncResult p0) => throw new NotSupportedException("This method is no longer supported.");

		/// <summary>
		/// Begins sending the specified number of bytes to connected socket.
		/// </summary>
		public IAsyncResult BeginSend(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
		{
			var segment = fzfnn.afxsu(buffer, offset, size);
			try
			{
				Task task = (activeChannel.hzeyb ? activeChannel.iwipu().SendAsync((ArraySegment<byte>)segment) : jpyad.ahbal(innerChannel.SendAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(Timeout)));
				return wbfic.gaork(callback, state, task);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Ends a pending asynchronous send request.
		/// </summary>
		public int EndSend(IAsyncResult asyncResult)
		{
			try
			{
				return wbfic.fpsst<int>(asyncResult);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Begins receiving data from a connected socket.
		/// </summary>
		public IAsyncResult BeginReceive(byte[] buffer, int offset, int size, SocketFlags socketFlags, AsyncCallback callback, object state)
		{
			var segment = fzfnn.afxsu(buffer, offset, size);
			try
			{
				Task task = (activeChannel.hzeyb ? activeChannel.iwipu().ReceiveAsync((ArraySegment<byte>)segment) : jpyad.ahbal(innerChannel.ReceiveAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(Timeout)));
				return wbfic.gaork(callback, state, task);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Ends a pending asynchronous read.
		/// </summary>
		public int EndReceive(IAsyncResult asyncResult)
		{
			try
			{
				return wbfic.fpsst<int>(asyncResult);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Begins negotiating of TLS connection. (Provides the state object)
		/// </summary>
		public IAsyncResult veaej(AsyncCallback p0, object p1) => wbfic.gaork(p0, p1, mowvw());

		/// <summary>
		/// Called by framework after that <c>BeginNegotiate</c> function has completed.
		/// </summary>
		public void awhft(IAsyncResult p0) => wbfic.tdeuj(p0);

		/// <summary>
		/// Starts a TLS context on the connection and exchanges encryption parameters with the peer.
		/// </summary>
		public async Task mowvw()
		{
			await xawvf.ixswt(NegotiateCoreAsync(), false);
		}

		/// <summary>
		/// Negotiates the secure connection and returns the negotiation result
		/// containing the TLS version number.
		/// </summary>
		/// <exception cref="T:Rebex.TlsException">
		/// <para>Cannot negotiate the TLS connection.</para>
		/// </exception>
		public Task<skwur<TlsVersion>> ndycg() => NegotiateCoreAsync();

		/// <summary>
		/// Sends a TLS session ticket to the connected client, if the session ticket extension
		/// has been negotiated on the server-side of the connection and the client store the
		/// ticket to support resumption.
		/// </summary>
		public Task dwqfo()
		{
			// A session ticket can only be sent over an active secure channel.
			if (activeChannel.wvusl)
			{
				throw new InvalidOperationException("Cannot send session ticket because the connection has not been secured. Call NegotiateAsync method first.");
			}

			try
			{
				return activeChannel.iwipu().kiypc();
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Receives data from the connection asynchronously.
		/// </summary>
		public Task<int> ReceiveAsync(ArraySegment<byte> buffer) => ReceiveCoreAsync(buffer.Array, buffer.Offset, buffer.Count);

		/// <summary>
		/// Sends data to the connection asynchronously.
		/// </summary>
		public async Task<int> SendAsync(ArraySegment<byte> buffer)
		{
			try
			{
				return await xawvf.ixswt(SendCoreAsync(buffer.Array, buffer.Offset, buffer.Count), false);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Shuts down the sending side of the connection asynchronously.
		/// </summary>
		public async Task ShutdownAsync()
		{
			try
			{
				await xawvf.ohqgz(ShutdownCoreAsync(SocketShutdown.Send), false);
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		private async Task<skwur<TlsVersion>> NegotiateCoreAsync()
		{
			// duoss on negotiationStarted succeeds only once, so a second negotiation on the same
			// instance is refused here rather than starting a second handshake.
			if (!negotiationStarted.duoss())
			{
				throw new InvalidOperationException("Socket is already secured.");
			}

			// Parameters are replaced before the handshake reads them, so changes made to the
			// caller's object afterwards do not affect this connection.
			parameters = parameters.xijzi();
			parameters.bktol();
			var options = CreateHandshakeOptions();
			var settings = new rkzcv((wetqi.Entity != TlsConnectionEnd.Client) ? aktmr.enlzc : aktmr.btero, timeouts, ksimf.zegbd(parameters), options.xxfku);
			var channel = new zzwod(innerChannel, connectionContext, tlsLog, settings);
			// The reader, both channel fields and the session state link are set before the
			// handshake is awaited, so Poll, Available, Send and Receive use the secure channel
			// from this point on.
			availableReader.ysoky = channel;
			activeChannel = secureChannel = channel;
			sessionState.iwipu().iczoi = channel.qejwv;
			var result = await xawvf.ixswt(channel.nuaaq(options), false);
			// The cipher is logged only when the result reports success; a failed result is still
			// returned to the caller.
			if (result.vyrhx)
			{
				zjooi.fpoxs(tlsLog, LogLevel.Info, "TLS", "Connection secured using cipher: {0}.", jlqer);
			}

			return result;
		}

		private Task<int> ReceiveCoreAsync(byte[] buffer, int offset, int count)
		{
			var segment = fzfnn.afxsu(buffer, offset, count);
			// A receive after the receive side was shut down is an error, while a receive after
			// the peer ended the stream completes without reading.
			if (receiveShutdown.izeap)
			{
				throw new TlsException("Could not receive data. (Receive) channel is invalid/disposed.");
			}

			return (!receiveCompleted.izeap) ? ReceiveFromChannelAsync(buffer, offset, count, segment) : azepi.hxyuh;
		}

		private async Task<int> ReceiveFromChannelAsync(byte[] buffer, int offset, int count, holxl<byte> segment)
		{
			try
			{
				int read = await xawvf.ixswt((activeChannel.hzeyb ? activeChannel.iwipu().ReceiveAsync((ArraySegment<byte>)segment) : xawvf.xiwyr(socket.Receive(buffer, offset, count, SocketFlags.None))), false);
				// A zero-byte read latches end of stream so later receives and polls do not touch
				// the network again.
				if (read == 0)
				{
					receiveCompleted.duoss();
				}

				return read;
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
			catch (ObjectDisposedException)
			{
				throw new OperationCanceledException();
			}
		}

		private Task<int> SendCoreAsync(byte[] buffer, int offset, int count)
		{
			var segment = fzfnn.afxsu(buffer, offset, count);
			// Before negotiation, data goes out unencrypted on the inner channel, bounded by the
			// current Timeout.
			return (activeChannel.hzeyb ? activeChannel.iwipu().SendAsync((ArraySegment<byte>)segment) : jpyad.ahbal(innerChannel.SendAsync((ArraySegment<byte>)segment), TimeSpan.FromMilliseconds(Timeout)));
		}

		private async Task ShutdownCoreAsync(SocketShutdown how)
		{
			try
			{
				// Receive shutdown only sets a local flag; nothing is sent to the peer, and later
				// receives throw.
				if (how == SocketShutdown.Receive)
				{
					receiveShutdown.duoss();
					return;
				}

				// With a secure channel the shutdown goes through it so the peer is notified at
				// TLS level; otherwise the plain socket is shut down.
				if (activeChannel.hzeyb)
				{
					await xawvf.ohqgz(activeChannel.iwipu().ShutdownAsync(), false);
				}
				else
				{
					gydql.tipms(() => socket.Shutdown(how));
				}
			}
			finally
			{
				// Done in finally so a Both shutdown blocks further receives even when the send
				// side fails to close.
				if (how == SocketShutdown.Both)
				{
					receiveShutdown.duoss();
				}
			}
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public async Task DisposeAsync()
		{
			try
			{
				ResetChannel();
				if (secureChannel.hzeyb)
				{
					await xawvf.ohqgz(secureChannel.iwipu().DisposeAsync(), false);
				}
				else
				{
					socket.Close();
				}

				if (ownsTlsSocket)
				{
					await xawvf.ohqgz(tlsSocket.CloseAsync(), false);
				}
			}
			catch (Tls13Exception ex)
			{
				throw TlsException.kygfb(ex);
			}
		}

		/// <summary>
		/// Generates a TLS channel binding as specified by RFC 5929 and returns this to the caller if the channel binding is supported.
		/// </summary>
		/// <param name="p0">The binding specification containing the information about the type of binding to be acquired.</param>
		/// <returns>The acquired channel binding.</returns>
		public ChannelBinding cxfkz(fyjwg p0)
		{
			if (p0 == null)
			{
				throw new ArgumentNullException("bindingSpecification");
			}

			var bindingType = p0.riqtw;
			// Before the connection is secured, and for any type other than TlsServerEndPoint, the
			// result comes from ChannelBinding.nitch.
			if (!zkhnq)
			{
				return ChannelBinding.nitch(p0);
			}

			if (bindingType == ChannelBindingType.TlsServerEndPoint)
			{
				var certificateChain = uebrb;
				// Without a leaf certificate from the peer no server endpoint binding can be
				// built.
				if (certificateChain == null || certificateChain.LeafCertificate == null)
				{
					return ChannelBinding.nitch(p0);
				}

				return certificateChain.LeafCertificate.roxck(fyjwg.rwrpn);
			}

			return ChannelBinding.nitch(p0);
		}

		/// <summary>
		/// Indicates whether this implementation supports TLS channel binding of the given type.
		/// </summary>
		/// <param name="p0">The binding specification with information about the expected binding type.</param>
		/// <returns>True if binding type is supported; otherwise, false.</returns>
		public bool savdd(fyjwg p0)
		{
			if (p0 == null)
			{
				throw new ArgumentNullException("bindingSpecification");
			}

			// TlsServerEndPoint is the only type in supportedBindingTypes, and it counts only once
			// the connection is secured.
			return zkhnq && supportedBindingTypes.xnnea(p0.riqtw);
		}

		/// <summary>
		/// Generates a TLS channel binding as specified by RFC 5929 and
		/// returns this to the caller if the channel binding is supported.
		/// </summary>
		/// <param name="bindingType">The <c>ChannelBindingType</c> that contains the type of binding to be acquired.</param>
		/// <returns>The <c>ChannelBinding</c> acquired.</returns>
		public ChannelBinding GetChannelBinding(ChannelBindingType bindingType) => cxfkz(fyjwg.rdlww(bindingType));

		/// <summary>
		/// Indicates if the underlying socket supports TLS channel binding of the given type.
		/// </summary>
		/// <param name="bindingType">The <c>ChannelBindingType</c> that contains the type of binding to be acquired.</param>
		public bool HasChannelBinding(ChannelBindingType bindingType) => savdd(fyjwg.rdlww(bindingType));
	}
}
