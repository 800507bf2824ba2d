/*
 * Runs one side of an SSH connection over a socket. It exchanges version lines, assembles packets
 * from a chain of asynchronous receives, and dispatches each one to key exchange, authentication
 * or the service; any thread can send packets through mamst under syncRoot. Receiving is a loop:
 * BeginReceive asks for a byte count, OnReceived collects the bytes, and ProcessReceived either
 * consumes a version line or frames one packet and then asks for the next count. The state field
 * moves from NotStarted through VersionExchange, Unsecured, Secured and Disconnecting to Closed,
 * and it decides which packets may be sent or accepted. A 20-second timer enforces timeouts,
 * limits, rekeying and keep-alives. wkdoy must be called once to start the session, and subclasses
 * supply the key exchange, the authentication and the strict-key-exchange setting.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Rebex;
using Rebex.Net;
using Rebex.Security.Cryptography;
using SshException = Rebex.Net.Protocols.Ssh.SshException;
using Timer = System.Threading.Timer;

namespace jalleza
{
	abstract class SshSession : IConnection, System.IDisposable
	{
		/// <summary>
		/// Period of OnTimer in milliseconds. The timeouts below are in seconds and are checked
		/// only on ticks, so one can fire up to 20 s after it is reached: a session silent from its
		/// start is first seen past 30 s on the tick at about 40 s.
		/// </summary>
		private const int TimerPeriod = 20000;
		private const int InitializationTimeout = 30;
		private const int KeyExchangeTimeout = 120;
		/// <summary>
		/// Guards state, sending, the start and end of key exchange, and closing. Monitor locks are
		/// reentrant, so vzswh and fctpv can call mamst or Disconnect while holding it.
		/// </summary>
		private readonly object syncRoot;
		private readonly AsyncSocket connection;
		private readonly Type loggingType;
		private readonly int loggingId;
		private readonly uhoth kind;
		private readonly Timer timer;
		private readonly int id;
		private SshCipher cipher;
		private readonly DateTime startTime;
		private readonly EndPoint remoteEndPoint;
		private readonly EndPoint localEndPoint;
		private Thread processingThread;
		/// <summary>
		/// Length of a packet whose header has been decoded but whose bytes have not all arrived
		/// yet. A value of 0 means the next unread bytes start a new header.
		/// </summary>
		private int pendingPacketLength;
		/// <summary>
		/// jrdfk is the read position and dlrra the end of received data, as BeginReceive and
		/// ProcessReceived use them; their difference is the number of unread bytes.
		/// </summary>
		private readonly SshBuffer receiveBuffer;
		private PacketCodec receiveCodec;
		private readonly IgnorePacket ignorePacket;
		private readonly SshBuffer sendBuffer;
		private byte[] sendBytes;
		private PacketCodec sendCodec;
		private SessionState state;
		private mmoxh status;
		private string remoteSoftware;
		private string localVersion;
		private int maxPacketLength;
		private bool noDataDuringRenegotiation;
		private bool rekeyDisabled;
		private byte[] remoteVersionBytes;
		private byte[] localVersionBytes;
		/// <summary>
		/// Taken from the first finished key exchange only, and kept unchanged across later rekeys.
		/// </summary>
		private byte[] sessionId;
		private KexInitPacket localKexInit;
		private KexInitPacket remoteKexInit;
		private SshKeyExchange keyExchange;
		private UserAuthentication authentication;
		private SshSessionService service;
		private bool closed;
		/// <summary>
		/// lastActivityTick moves on every packet sent or received. lastDataTick moves only on the
		/// two channel data packet types. OnTimer measures all idle periods from these ticks.
		/// </summary>
		private int lastKeyExchangeTick;
		private int lastActivityTick;
		private int lastDataTick;
		/// <summary>
		/// Counts plain bytes sent plus raw bytes received while Secured. It is reset when a key
		/// exchange starts and when one finishes, and OnTimer compares it with otmre.
		/// </summary>
		private long bytesSinceKeyExchange;
		/// <summary>
		/// strictKex is the value handed to fxxcv. strictKexPending is set by a qualifying first
		/// KEXINIT and cleared by FinishKeyExchange; while it is set, transport packets other than
		/// KEXINIT and NEWKEYS, and packets numbered 80 or above, fail as unexpected.
		/// </summary>
		private bool strictKex;
		private bool strictKexPending;
		/// <summary>
		/// otherPacketReceived records that some packet other than KEXINIT arrived before the first
		/// KEXINIT. kexInitReceived makes that check run on the first KEXINIT only.
		/// </summary>
		private bool otherPacketReceived;
		private bool kexInitReceived;

		/// <summary>
		/// Log target; nmwdt and sggmq do nothing while it is null.
		/// </summary>
		public ILogWriter pzzot
		{
			get
			{
				return this.logWriter;
			}

			set
			{
				this.logWriter = value;
			}

		}

		/// <summary>
		/// Idle timeout in seconds, applied by OnTimer only after authentication; values below 10
		/// disable it.
		/// </summary>
		public int fcmpg
		{
			get
			{
				return this.idleTimeout;
			}

			set
			{
				this.idleTimeout = value;
			}

		}

		/// <summary>
		/// When true, the idle timeout counts from the last channel data packet received instead of
		/// from any packet sent or received.
		/// </summary>
		public bool jbnqf
		{
			get
			{
				return this.idleTimeoutOnData;
			}

			set
			{
				this.idleTimeoutOnData = value;
			}

		}

		/// <summary>
		/// Seconds of inactivity after which OnTimer sends an ignore packet; values below 10
		/// disable keep-alives.
		/// </summary>
		public int usccq
		{
			get
			{
				return this.keepAliveInterval;
			}

			set
			{
				this.keepAliveInterval = value;
			}

		}

		/// <summary>
		/// Seconds allowed from the last finished key exchange until a service exists; values below
		/// 10 disable the limit.
		/// </summary>
		public int gygjw
		{
			get
			{
				return this.authenticationTimeout;
			}

			set
			{
				this.authenticationTimeout = value;
			}

		}

		/// <summary>
		/// Seconds since the last key exchange after which OnTimer starts a new one; values below
		/// 10 disable this trigger.
		/// </summary>
		public int xaiio
		{
			get
			{
				return this.rekeyInterval;
			}

			set
			{
				this.rekeyInterval = value;
			}

		}

		/// <summary>
		/// Value of bytesSinceKeyExchange that triggers a new key exchange; 0 or less disables this
		/// trigger.
		/// </summary>
		public long otmre
		{
			get
			{
				return this.rekeyByteLimit;
			}

			set
			{
				this.rekeyByteLimit = value;
			}

		}

		/// <summary>
		/// When true, SendVersion sends the local KEXINIT right after the version line instead of
		/// leaving it to ProcessVersion.
		/// </summary>
		public bool asxfr
		{
			get
			{
				return this.initiateKeyExchange;
			}

			set
			{
				this.initiateKeyExchange = value;
			}

		}

		/// <summary>
		/// Version line sent without its CR LF; when null, SendVersion uses SshParameters.sdhmu()
		/// instead.
		/// </summary>
		public string wgzet
		{
			get
			{
				return this.localVersion;
			}

			set
			{
				this.localVersion = value;
			}

		}

		/// <summary>
		/// Largest total packet length ProcessReceived accepts from a decoded header. It is 131072
		/// unless changed, and a larger header ends the session.
		/// </summary>
		public int fvifg
		{
			get
			{
				return this.maxPacketLength;
			}

			set
			{
				this.maxPacketLength = value;
			}

		}

		/// <summary>
		/// Drops the message when its level is below the writer's Level; otherwise it prefixes the
		/// session id and writes under the "SSH" category.
		/// </summary>
		public void nmwdt(LogLevel level, string message)
		{
			if ((this.pzzot == null))
			{
				return;
			}

			if (((int) level) < ((int) this.pzzot.Level))
			{
				return;
			}

			this.pzzot.Write(level, this.loggingType, this.loggingId, "SSH", apdrl.esukn("Session {0}: {1}", this.id, message));
		}

		/// <summary>
		/// Repeats the checks of nmwdt, so format and args are formatted only for messages that
		/// will be written.
		/// </summary>
		public void sggmq(LogLevel level, string format, params object[] args)
		{
			if ((this.pzzot == null))
			{
				return;
			}

			if (((int) level) < ((int) this.pzzot.Level))
			{
				return;
			}

			this.nmwdt(level, apdrl.dagav(format, args));
		}

		/// <summary>
		/// Both endpoints are read from the wrapped socket once here and kept in fields. Each tick
		/// counter starts at construction, so the timeouts in OnTimer count from here until traffic
		/// moves them. Both codecs start as InitialPacketCodec until esrhz and hhamd replace them.
		/// </summary>
		internal SshSession(Socket socket, Type loggingType, int loggingId, int id, uhoth kind)
		{
			if ((socket == null))
			{
				throw new ArgumentNullException("socket");
			}

			// Only these two kinds are accepted. Later, kind decides which side accepts service
			// requests and which side starts authentication in FinishKeyExchange.
			if (((kind != uhoth.riwkk) && (kind != uhoth.zzdne)))
			{
				throw new ArgumentOutOfRangeException("kind");
			}

			this.syncRoot = new object();
			this.startTime = DateTime.Now.ToUniversalTime();
			this.lastActivityTick = this.lastDataTick = this.lastKeyExchangeTick = Environment.TickCount;
			this.connection = new AsyncSocket(socket);
			this.loggingType = loggingType;
			this.loggingId = loggingId;
			this.kind = kind;
			this.remoteEndPoint = this.connection.euxad;
			this.localEndPoint = this.connection.eublm;
			this.id = id;
			this.receiveBuffer = new SshBuffer();
			this.receiveCodec = new InitialPacketCodec();
			this.sendBuffer = new SshBuffer();
			this.sendBytes = new byte[0];
			this.sendCodec = new InitialPacketCodec();
			this.ignorePacket = new IgnorePacket((byte[])null);
			// A due time of -1 leaves the timer stopped until wkdoy starts it, after the version
			// line has gone out.
			this.timer = new Timer(this.OnTimer, null, -1, TimerPeriod);
			this.status = mmoxh.zeawf;
			this.maxPacketLength = 131072;
		}

		/// <summary>
		/// Replaces the codec that mamst uses for every later packet; esrhz does the same for the
		/// receive side.
		/// </summary>
		internal void hhamd(PacketCodec codec)
		{
			this.sendCodec = codec;
		}

		internal PacketCodec xfcdl
		{
			get
			{
				return this.sendCodec;
			}
		}

		internal void esrhz(PacketCodec codec)
		{
			this.receiveCodec = codec;
		}

		internal PacketCodec ryesz
		{
			get
			{
				return this.receiveCodec;
			}
		}

		/// <summary>
		/// Serializes a packet, encodes it with sendCodec and hands it to the connection, with the
		/// state deciding first whether it may go. Packets at or above sydcj wait during
		/// renegotiation for peers flagged in ProcessVersion, and they are refused before the
		/// channel is secured. While Disconnecting, only a DISCONNECT passes; once Closed, every
		/// packet is dropped and logged as ignored. afterSend runs inside the lock right after the
		/// bytes are handed on.
		/// </summary>
		internal void mamst(SshPacket packet, System.Action afterSend = null)
		{
			Thread currentThread = Thread.CurrentThread;
			bool ignored = false;
			fpsfw packetType = default(fpsfw);

			try
			{
				ILogWriter writer = this.pzzot;
				packetType = packet.enpkj;
				byte[] rawData = null;
				int length;

				// attempt grows only when a packet must wait for renegotiation. Each wait sleeps
				// 100 ms outside the lock, so 300 waits, about 30 s, pass before attempt 301
				// throws.
				for (int attempt = 0; true; )
				{
					if (attempt > 0)
					{
						if (attempt == 1)
						{
							this.nmwdt(LogLevel.Debug, "Pausing data transmission due to renegotiation.");
						}
						else if (attempt > 300)
						{
							throw new SshException(false, jwrva.nvufm, "Renegotiation took too long.");
						}

						Thread.Sleep(100);
					}

					// sendBuffer, sendBytes and sendCodec are shared, so serializing, encoding and
					// writing happen under one hold of the lock. That keeps each packet whole and
					// keeps packets in the order the codec encoded them.
					lock (this.syncRoot)
					{
						SessionState current = this.state;

						switch (current)
						{
							case SessionState.Secured:
							{
								if ((this.noDataDuringRenegotiation && (this.keyExchange != null) && (packetType >= fpsfw.sydcj)))
								{
									attempt++;
									continue;
								}

								break;
							}

							case SessionState.VersionExchange:
							case SessionState.Unsecured:
							{
								if ((packetType >= fpsfw.sydcj))
								{
									throw new SshException(false, jwrva.nvufm, "Cannot send high-level protocol packet over unsecure channel.");
								}

								break;
							}

							case SessionState.Disconnecting:
							{
								if ((packetType != fpsfw.shhrj))
								{
									ignored = true;
									return;
								}

								break;
							}

							case SessionState.Closed:
							{
								ignored = true;
								return;
							}

							default:
							{
								throw new SshException(false, jwrva.nvufm, "Cannot send packet over channel in invalid state.");
							}
						}

						int tick = Environment.TickCount;
						this.sendBuffer.vvmkc();
						((xmafh) packet).vpymu(this.sendBuffer);
						length = this.sendBuffer.dlrra;

						// Plain packets of 35000 bytes or more are refused before encoding.
						if ((length >= 35000))
						{
							throw new SshException(false, jwrva.nvufm, "Outgoing packet is too long.");
						}

						// sendBytes only grows, to the plain length plus 8192 bytes of room for
						// the output of ooiyr. For example, a 1000-byte packet meeting a 4096-byte
						// array reallocates it to 9192 bytes.
						if ((this.sendBytes.Length < (length + 8192)))
						{
							this.sendBytes = new byte[length + 8192];
						}

						// The plain bytes are copied only for writer levels below 10, and they are
						// logged after the lock has been released.
						if (((writer != null) && (((int) writer.Level) < 10))) rawData = this.sendBuffer.bzhuz();
						int encodedLength = this.sendCodec.ooiyr(this.sendBuffer.vdwfu(), length, this.sendBytes);
						this.connection.dzoli(this.sendBytes, 0, encodedLength);
						// transferredBytes counts encoded bytes and uses Interlocked because
						// OnTimer reads it on the timer thread. bytesSinceKeyExchange counts the
						// plain length instead.
						Interlocked.Add(ref this.transferredBytes, encodedLength);
						this.bytesSinceKeyExchange += length;
						this.lastActivityTick = tick;

						// After a DISCONNECT, the send direction of the socket is shut down.
						if ((packetType == fpsfw.shhrj))
						{
							this.connection.sxmti(System.Net.Sockets.SocketShutdown.Send);
						}

						if ((afterSend != null)) afterSend();
					}

					break;
				}

				if (((writer != null) && (((int) writer.Level) <= 10)))
				{
					this.sggmq(LogLevel.Verbose, "Sent packet {0} ({1} bytes).", GetPacketName(packetType), length);

					if ((rawData != null))
					{
						writer.Write(0, this.loggingType, this.loggingId, "SSH", "Sent packet data:", rawData, 0, rawData.Length);
					}
				}
			}
			catch (SshException error)
			{
				// processingThread equals this thread only while ProcessPacket runs. Errors from
				// sends made while handling a received packet are therefore left to that path to
				// report, while sends from other threads log here.
				if ((this.processingThread != currentThread))
				{
					this.sggmq(LogLevel.Error, "Error while sending packet: {0}", error);
				}

				throw new SshException(error);
			}
			catch (System.Net.Sockets.SocketException error)
			{
				if ((this.processingThread != currentThread))
				{
					if ((fbpgm.moupj(error) == 10053))
					{
						this.nmwdt(LogLevel.Info, error.Message);
					}
					else
					{
						this.sggmq(LogLevel.Error, "Error while sending packet data: {0}", error);
					}

					// When avrqy is false for this packet, a socket failure on another thread is
					// only logged and mamst returns normally.
					if ((!packet.avrqy))
					{
						return;
					}

					throw new SshException(false, jwrva.wwwtt, "Error while sending packet data.");
				}

				// On the processing thread, the socket exception is rethrown unchanged and
				// ProcessPacket wraps it.
				throw;
			}
			catch (Exception error)
			{
				if ((this.processingThread != currentThread))
				{
					if (((!packet.avrqy) && (error is System.ObjectDisposedException)))
					{
						return;
					}

					this.sggmq(LogLevel.Error, "Error while sending packet: {0}", error);
				}

				throw new SshException(false, jwrva.nvufm, "Error while sending packet.", error);
			}
			finally
			{
				// Runs even after the state checks leave through return, so every dropped packet
				// is logged.
				if ((ignored))
				{
					this.sggmq(LogLevel.Debug, "Ignoring outgoing packet {0}.", GetPacketName(packetType));
				}
			}
		}

		/// <summary>
		/// localVersionBytes excludes the CR LF and later feeds CreateCipher, while the line on the
		/// wire ends with CR LF. At this point the peer's version is unknown, so a KEXINIT started
		/// here goes out with remoteSoftware null and strictKex false.
		/// </summary>
		private void SendVersion()
		{
			string version = this.localVersion ?? Rebex.Net.SshParameters.sdhmu();
			this.sggmq(LogLevel.Debug, "Local SSH version: {0}", version);
			this.localVersionBytes = Encoding.UTF8.GetBytes(version);
			byte[] data = Encoding.UTF8.GetBytes((version + "\r\n"));
			this.connection.dzoli(data, 0, data.Length);

			if (this.initiateKeyExchange)
			{
				this.vzswh();
			}
		}

		/// <summary>
		/// Makes sure at least required unread bytes follow jrdfk, and reads only when they are not
		/// there yet. When they already are, ProcessQueued is handed to ThreadPoolRunner.lfajz.
		/// Before a read, a fully consumed buffer is reset, and a consumed prefix over 36000 bytes
		/// is dropped. Example: offset 40000, end 40100 and required 200 become offset 0 and end
		/// 100; room for 200 bytes is then requested and the read fills from 100.
		/// </summary>
		private void BeginReceive(int required)
		{
			int end = this.receiveBuffer.dlrra;
			int offset = this.receiveBuffer.jrdfk;

			if ((end - offset) >= required)
			{
				ThreadPoolRunner.lfajz(this.ProcessQueued);
				return;
			}

			if (offset > 0)
			{
				if (end == offset)
				{
					this.receiveBuffer.vvmkc();
					end = 0;
					offset = 0;
				}
				else if (offset > 36000)
				{
					this.receiveBuffer.fcebi(offset);
					end = this.receiveBuffer.dlrra;
					offset = 0;
				}
			}

			this.receiveBuffer.ivlpz(offset + required);
			byte[] data = this.receiveBuffer.vdwfu();

			// The lambda captures the offset, end and required of this call, which OnReceived uses
			// to judge what the read added.
			this.connection.ckyjh(data, end, data.Length - end, (SocketException error, int received) =>
			{
				this.OnReceived(offset, end, required, received, error);
			});
		}

		/// <summary>
		/// Completion of one read. The socket error codes in the switch count as an ordinary end of
		/// connection: they are logged at Info and closed through Abort(null), with no DISCONNECT
		/// attempted. Any other code is rethrown into HandleError. Example: offset 0, end 10,
		/// required 16 and received 4 give end 14, which is still short, so another read starts.
		/// </summary>
		private void OnReceived(int offset, int end, int required, int received, System.Net.Sockets.SocketException error)
		{
			try
			{
				if ((error != null))
				{
					int code = fbpgm.moupj(error);
					string message;

					switch (code)
					{
						case 10060:
						{
							message = "Connection timed out.";
							break;
						}

						case 10058:
						{
							message = "Connection already closed.";
							break;
						}

						case 995:
						case 10053:
						{
							message = "Connection aborted.";
							break;
						}

						case 10054:
						{
							message = "Connection reset by peer.";
							break;
						}

						case 10004:
						{
							message = "Connection terminated.";
							break;
						}

						default:
						{
							throw error;
						}
					}

					this.nmwdt(LogLevel.Info, message);
					this.Abort(null);
					return;
				}

				// A completed read of 0 bytes means the peer has closed its side.
				if ((received == 0))
				{
					this.nmwdt(LogLevel.Info, "Connection closed by the remote host.");
					this.Abort(null);
					return;
				}

				if ((this.state == SessionState.Secured))
				{
					// Only bytes received once Secured count toward the rekey byte limit, while
					// every received byte counts toward transferredBytes.
					this.bytesSinceKeyExchange += received;
				}

				Interlocked.Add(ref this.transferredBytes, received);

				end += received;

				// dlrra is updated in both branches, so bytes already read stay visible to the
				// next BeginReceive.
				if (((end - offset) < required))
				{
					this.receiveBuffer.dlrra = end;
					this.BeginReceive(required);
					return;
				}

				this.receiveBuffer.dlrra = end;
				this.ProcessReceived();
			}
			catch (Exception ex)
			{
				this.HandleError(ex);
			}
		}

		/// <summary>
		/// Entry point used when BeginReceive found enough bytes already buffered; errors take the
		/// same HandleError path as in OnReceived.
		/// </summary>
		private void ProcessQueued(object queueState)
		{
			try
			{
				this.ProcessReceived();
			}
			catch (Exception ex)
			{
				this.HandleError(ex);
			}
		}

		/// <summary>
		/// Logs at Info for an SshException whose IsSafe is set and at Error otherwise. The empty
		/// catch means a logging failure cannot stop Abort from running.
		/// </summary>
		private void HandleError(System.Exception error)
		{
			try
			{
				if ((error is SshException sshError))
				{
					if ((sshError.IsSafe))
					{
						this.nmwdt(LogLevel.Info, error.Message);
					}
					else
					{
						this.sggmq(LogLevel.Error, "{0} Error: {1}", error.Message, error);
					}
				}
				else
				{
					this.sggmq(LogLevel.Error, "Error while processing packet: {0}", error);
				}
			}
			catch
			{
			}

			this.Abort(error);
		}

		/// <summary>
		/// Scans for a line feed from the start of the buffer; without one, it asks for one byte
		/// more than is buffered and scans again. Lines of 3 bytes or less, or lines not starting
		/// with "SSH-", are dropped and reading continues, so text before the version line is
		/// skipped. Example: for "SSH-2.0-X\r\n" the LF is at 10, the CR is cut to give lineLength
		/// 9, fchvu gets 9 and mtljn gets the 2 terminator bytes.
		/// </summary>
		private void ProcessVersion()
		{
			bool found = false;
			int lineEnd;

			for (lineEnd = 0; (lineEnd < this.receiveBuffer.dlrra); lineEnd++)
			{
				if ((this.receiveBuffer[lineEnd] == 10))
				{
					found = true;
					break;
				}
			}

			if ((!found))
			{
				this.BeginReceive((this.receiveBuffer.dlrra + 1));
				return;
			}

			string line = null;
			byte[] lineBytes = null;
			found = false;

			if ((lineEnd > 3))
			{
				int lineLength = lineEnd;

				if ((this.receiveBuffer[(lineLength - 1)] == 13))
				{
					lineLength--;
				}

				lineBytes = this.receiveBuffer.fchvu(lineLength);
				line = EncodingTools.iefoz(Encoding.UTF8, lineBytes, 0, lineLength);

				if ((line.StartsWith("SSH-")))
				{
					this.receiveBuffer.mtljn(((lineEnd + 1) - lineLength));
					found = true;
				}
			}

			if ((!found))
			{
				this.receiveBuffer.fcebi((lineEnd + 1));
				this.BeginReceive((this.receiveBuffer.dlrra + 1));
				return;
			}

			this.remoteVersionBytes = lineBytes;
			string version = line;
			this.sggmq(LogLevel.Debug, "Remote SSH version: {0}", version);
			// Unsecured is set before the version is checked; a rejected version throws, and the
			// session is closed through HandleError.
			this.state = SessionState.Unsecured;

			// Only versions starting "SSH-1.99" or "SSH-2." are accepted.
			if ((!version.StartsWith("SSH-1.99")))
			{
				if ((!version.StartsWith("SSH-2.")))
				{
					throw new SshException(true, jwrva.lykoo, "Unsupported protocol version.");
				}
			}

			// remoteSoftware is everything after the first hyphen at index 4 or later, and that
			// hyphen must not be the last character. "SSH-2.0-Foo" gives 8 and "Foo"; a line with
			// no such hyphen gives 0 and is rejected.
			int softwareStart = (version.IndexOf('-', 4) + 1);

			if ((softwareStart < 4) || (softwareStart >= version.Length))
			{
				throw new SshException(true, jwrva.yypzu, "Invalid welcome message.");
			}

			this.remoteSoftware = version.Substring(softwareStart);

			if ((this.remoteSoftware.Length == 0))
			{
				throw new SshException(true, jwrva.yypzu, "Invalid welcome message.");
			}

			// A peer matching the first prefix gets noDataDuringRenegotiation, which makes mamst
			// hold high-level packets during a key exchange. Peers matching the other prefixes get
			// rekeyDisabled, which stops OnTimer from starting rekeys.
			if ((this.remoteSoftware.StartsWith("Renci.SshNet.SshClient.0.0.1", StringComparison.Ordinal)))
			{
				this.nmwdt(LogLevel.Debug, "Client is unable to receive data during renegotiation.");
				this.noDataDuringRenegotiation = true;
			}
			else if (((this.remoteSoftware.StartsWith("OpenSSH_4.", StringComparison.Ordinal)) || (this.remoteSoftware.StartsWith("OpenSSH_5.", StringComparison.Ordinal)) || (this.remoteSoftware.StartsWith("Sun_SSH_1.", StringComparison.Ordinal)) || (this.remoteSoftware.StartsWith("JSCH-0.1.", StringComparison.Ordinal))))
			{
				this.rekeyDisabled = true;
			}

			// vzswh returns at once if asxfr has already started the exchange. The next read asks
			// for nfsgd bytes, the count that ProcessReceived passes to lthpv for a header.
			this.vzswh();
			this.BeginReceive(this.receiveCodec.nfsgd);
		}

		/// <summary>
		/// Starts the session exactly once; a second call throws. Any failure marks the session
		/// Closed and shuts both the connection and the timer. A socket exception is rethrown as it
		/// is, and any other error is wrapped.
		/// </summary>
		public void wkdoy()
		{
			lock (this.syncRoot)
			{
				if ((this.state != SessionState.NotStarted))
				{
					throw new InvalidOperationException("Session has already been started.");
				}
			}

			try
			{
				// The state is set before the version goes out, so an initial KEXINIT can be
				// sent; OnTimer's 30-second initialization timeout applies once the timer starts.
				this.state = SessionState.VersionExchange;
				this.SendVersion();
				this.timer.Change(TimerPeriod, TimerPeriod);
				this.BeginReceive(1);
				// Registering with a token that is already cancelled runs OnCancelled at once,
				// which closes the session that has just started.
				this.cancellationRegistration = this.cancellationToken.Register(this.OnCancelled);
				this.closingRegistration = this.connectionClosingToken.Register(this.OnCancelled);
			}
			catch (System.Exception error)
			{
				this.status = mmoxh.dxlkv;
				this.state = SessionState.Closed;
				this.connection.loqhq();
				this.timer.Dispose();

				if ((error is System.Net.Sockets.SocketException))
				{
					throw;
				}

				throw new SshException(false, jwrva.nvufm, "Session initialization failure.", error);
			}
		}

		/// <summary>
		/// The state chooses the handler: version parsing, nothing once Closed, or packet framing
		/// in every other state. Each branch that keeps the session running ends by starting the
		/// next BeginReceive.
		/// </summary>
		private void ProcessReceived()
		{
			SessionState current = this.state;

			switch (current)
			{
				case SessionState.VersionExchange:
				{
					this.ProcessVersion();
					break;
				}
				case SessionState.Closed:
				{
					this.nmwdt(LogLevel.Info, "Session closed.");
					break;
				}
				default:
				{
					byte[] data = this.receiveBuffer.vdwfu();
					int offset = this.receiveBuffer.jrdfk;

					// The header is decoded only while pendingPacketLength is 0. When a packet
					// arrives over several reads, the saved length is reused rather than decoding
					// the header again.
					if ((this.pendingPacketLength == 0))
					{
						int headerLength = this.receiveCodec.lthpv(data, offset, this.receiveCodec.nfsgd);
						this.pendingPacketLength = this.receiveCodec.twfot(data, offset, headerLength);
						// Accepted lengths run from nfsgd to fvifg inclusive; with the default of
						// 131072, a header claiming 200000 bytes ends the session.
						if ((this.pendingPacketLength > this.fvifg))
						{
							throw new SshException(true, jwrva.yypzu, apdrl.kmceu("Packet is too long ({0} bytes).", this.pendingPacketLength));
						}

						if ((this.pendingPacketLength < this.receiveCodec.nfsgd))
						{
							throw new SshException(true, jwrva.yypzu, apdrl.kmceu("Packet is too short ({0} bytes).", this.pendingPacketLength));
						}
					}

					// The packet is incomplete, so the read asks for its whole length counted from
					// jrdfk.
					if ((this.pendingPacketLength > (this.receiveBuffer.dlrra - this.receiveBuffer.jrdfk)))
					{
						this.BeginReceive(this.pendingPacketLength);
						break;
					}

					byte[] payload;
					// cauln is read right after yydro and passed on as the sequence number of this
					// packet, which UNIMPLEMENTED replies use.
					int payloadLength = this.receiveCodec.yydro(new ArraySegment<byte>(data, offset, this.pendingPacketLength), out payload);
					int sequenceNumber = this.receiveCodec.cauln;
					this.receiveBuffer.mtljn(this.pendingPacketLength);
					// The bytes are consumed before the packet is handled, and pendingPacketLength
					// returns to 0 afterwards. A false result means a DISCONNECT was received, and
					// the session is then aborted.
					bool keepOpen = this.ProcessPacket(payload, payloadLength, sequenceNumber);
					this.pendingPacketLength = 0;

					if ((!keepOpen))
					{
						this.nmwdt(LogLevel.Info, "Connection close requested.");
						this.Abort(null);
						break;
					}

					this.BeginReceive(this.receiveCodec.nfsgd);
					break;
				}
			}
		}

		/// <summary>
		/// The first payload byte is the type. group = type / 10 routes it: 0–29 to
		/// ProcessTransportPacket, 30–49 to keyExchange.nqecm, 50–79 to authentication, and 80 or
		/// above to the service. A received DISCONNECT is the only case that returns false.
		/// </summary>
		private bool ProcessPacket(byte[] payload, int length, int sequenceNumber)
		{
			int tick = Environment.TickCount;
			this.lastActivityTick = tick;
			SshBuffer packet = new SshBuffer(payload, length);
			fpsfw packetType = ((fpsfw) packet.ihzvt());

			switch (packetType)
			{
				case fpsfw.shhrj:
				{
					this.status = mmoxh.kwauj;
					this.state = SessionState.Disconnecting;
					break;
				}
				case fpsfw.xsyzq:
				case fpsfw.hcnkc:
				{
					this.lastDataTick = tick;
					break;
				}
			}

			ILogWriter writer = this.pzzot;

			if ((((writer != null) && (((int) writer.Level) <= 10))))
			{
				this.sggmq(LogLevel.Verbose, "Received packet {0} ({1} bytes).", GetPacketName(packetType), length);

				if ((((int) writer.Level) < 10))
				{
					writer.Write(0, this.loggingType, this.loggingId, "SSH", "Received packet data:", packet.vdwfu(), 0, packet.dlrra);
				}
			}

			// Only packets received before the first KEXINIT matter here; ProcessTransportPacket
			// checks this flag when a strict exchange is announced.
			if (((packetType != fpsfw.iaeog) && (!this.kexInitReceived)))
			{
				this.otherPacketReceived = true;
			}

			int group = (((int) packetType) / 10);
			// Set so that mamst can recognise sends made while handling this packet; the finally
			// block clears it.
			this.processingThread = Thread.CurrentThread;

			try
			{
				switch (group)
				{
					case 0:
					case 1:
					case 2:
						return this.ProcessTransportPacket(packetType, packet, sequenceNumber);
					case 3:
					case 4:
					{
						if ((this.keyExchange == null))
						{
							throw new SshException(true, jwrva.yypzu, "No negotiation in progress.");
						}

						this.keyExchange.nqecm(packetType, packet);
						return true;
					}
					case 5:
					case 6:
					case 7:
					{
						if ((this.authentication == null))
						{
							throw new SshException(true, jwrva.yypzu, "No authentication in progress.");
						}

						// Authentication packets are refused while a key exchange runs. mxnls
						// returning false means authentication is complete, and the service then
						// starts.
						if ((this.keyExchange != null))
						{
							throw new SshException(true, jwrva.yypzu, "Authentication protocol packet received while negotiation was in progress.");
						}

						if ((!this.authentication.mxnls(packetType, packet)))
						{
							this.FinishAuthentication();
						}

						return true;
					}
					default:
					{
						if ((this.strictKexPending))
						{
							throw new SshException(true, jwrva.yypzu, "Unexpected packet " + ((int) packetType) + ".");
						}

						// Before a service exists, type numbers not defined in fpsfw get an
						// UNIMPLEMENTED reply carrying this packet's sequence number, while
						// defined ones end the session.
						if ((this.service == null))
						{
							if ((!Enum.IsDefined(typeof(fpsfw), packetType)))
							{
								this.mamst(new UnimplementedPacket(sequenceNumber));
								return true;
							}

							throw new SshException(true, jwrva.yypzu, "Received packet " + ((int) packetType) + " but no service started yet.");
						}

						this.service.fivnu(packetType, packet, sequenceNumber);
						return true;
					}
				}
			}
			catch (Exception error)
			{
				// Errors are rewrapped with the packet name added to the message. An SshException
				// whose IsPublic is set keeps its own message, so that Abort can send it to the
				// peer.
				string message = apdrl.kmceu("Error while processing packet {0}.", GetPacketName(packetType));

				if ((error is SshException sshError))
				{
					if ((sshError.IsPublic))
					{
						throw new SshException(sshError);
					}

					throw new SshException(false, sshError.Reason, message + " " + sshError.Message, sshError);
				}

				throw new SshException(false, jwrva.yypzu, message, error);
			}
			finally
			{
				this.processingThread = null;
			}
		}

		/// <summary>
		/// Gives names for log and error text; unnamed values become "SSH_MSG_PACKET" plus the
		/// number, such as "SSH_MSG_PACKET200".
		/// </summary>
		private static String GetPacketName(fpsfw packetType)
		{
			switch (packetType)
			{
				case fpsfw.shhrj:
				{
					return "SSH_MSG_DISCONNECT";
				}
				case fpsfw.pbxxv:
				{
					return "SSH_MSG_IGNORE";
				}
				case fpsfw.ulvvd:
				{
					return "SSH_MSG_UNIMPLEMENTED";
				}
				case fpsfw.feyla:
				{
					return "SSH_MSG_DEBUG";
				}
				case fpsfw.fclif:
				{
					return "SSH_MSG_SERVICE_REQUEST";
				}
				case fpsfw.advgy:
				{
					return "SSH_MSG_SERVICE_ACCEPT";
				}
				case fpsfw.iaeog:
				{
					return "SSH_MSG_KEXINIT";
				}
				case fpsfw.fzdlk:
				{
					return "SSH_MSG_NEWKEYS";
				}
				case fpsfw.uubbr:
				{
					return "SSH_MSG_KEXDH_INIT";
				}
				case fpsfw.cawjw:
				{
					return "SSH_MSG_KEXDH_REPLY";
				}
				case fpsfw.sydcj:
				{
					return "SSH_MSG_USERAUTH_REQUEST";
				}
				case fpsfw.mwxsa:
				{
					return "SSH_MSG_USERAUTH_FAILURE";
				}
				case fpsfw.orcbp:
				{
					return "SSH_MSG_USERAUTH_SUCCESS";
				}
				case fpsfw.abcrl:
				{
					return "SSH_MSG_USERAUTH_BANNER";
				}
				case fpsfw.rbhyl:
				{
					return "SSH_MSG_USERAUTH_INFO_RESPONSE";
				}
				case fpsfw.fysxr:
				{
					return "SSH_MSG_GLOBAL_REQUEST";
				}
				case fpsfw.nzatj:
				{
					return "SSH_MSG_REQUEST_SUCCESS";
				}
				case fpsfw.acmax:
				{
					return "SSH_MSG_REQUEST_FAILURE";
				}
				case fpsfw.akxee:
				{
					return "SSH_MSG_CHANNEL_OPEN";
				}
				case fpsfw.ipggr:
				{
					return "SSH_MSG_CHANNEL_OPEN_CONFIRMATION";
				}
				case fpsfw.shpyh:
				{
					return "SSH_MSG_CHANNEL_OPEN_FAILURE";
				}
				case fpsfw.pghcx:
				{
					return "SSH_MSG_CHANNEL_WINDOW_ADJUST";
				}
				case fpsfw.xsyzq:
				{
					return "SSH_MSG_CHANNEL_DATA";
				}
				case fpsfw.hcnkc:
				{
					return "SSH_MSG_CHANNEL_EXTENDED_DATA";
				}
				case fpsfw.oesoi:
				{
					return "SSH_MSG_CHANNEL_EOF";
				}
				case fpsfw.vptwk:
				{
					return "SSH_MSG_CHANNEL_CLOSE";
				}
				case fpsfw.aqefc:
				{
					return "SSH_MSG_CHANNEL_REQUEST";
				}
				case fpsfw.fikzf:
				{
					return "SSH_MSG_CHANNEL_SUCCESS";
				}
				case fpsfw.qvncv:
				{
					return "SSH_MSG_CHANNEL_FAILURE";
				}

				default:
				{
					return "SSH_MSG_PACKET" + (int) packetType;
				}
			}
		}

		/// <summary>
		/// Handles types 0–29. While strictKexPending is set, every case except KEXINIT and NEWKEYS
		/// leaves the switch and reaches the "Unexpected packet" exception at the end; type value 0
		/// always does.
		/// </summary>
		private bool ProcessTransportPacket(fpsfw packetType, SshBuffer packet, int sequenceNumber)
		{
			switch (packetType)
			{
				case default(fpsfw):
				{
					break;
				}
				// The DISCONNECT moves the session to Disconnecting, so Disconnect answers with a
				// DISCONNECT of its own and then closes. Returning false makes ProcessReceived
				// call Abort(null), which finds the session already closed.
				case fpsfw.shhrj:
				{
					this.status = mmoxh.kwauj;
					this.state = SessionState.Disconnecting;
					new DisconnectPacket(packet);

					try
					{
						this.Disconnect("Disconnect requested by the remote side.", jwrva.nvufm);
					}
					catch (SocketException)
					{
					}

					return false;
				}
				case fpsfw.pbxxv:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					return true;
				}
				case fpsfw.ulvvd:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					new UnimplementedPacket(packet);
					throw new SshException(false, jwrva.nvufm, "Not implemented by the remote end.");
				}
				case fpsfw.feyla:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					new DebugPacket(packet);
					return true;
				}
				case fpsfw.fclif:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					// Service requests are accepted only by a riwkk session, only once Secured and
					// only while no authentication runs, and "ssh-userauth" is the only service
					// name accepted.
					if (this.kind != uhoth.riwkk)
					{
						throw new SshException(true, jwrva.yypzu, "Only the client can initiate an authentication.");
					}

					if ((this.state != SessionState.Secured))
					{
						throw new SshException(true, jwrva.nvufm, "Authentication is only allowed over a secure channel.");
					}

					if ((this.authentication != null))
					{
						throw new SshException(true, jwrva.yypzu, "Authentication is already in progress.");
					}

					ServiceRequestPacket request = new ServiceRequestPacket(packet);

					if ((request.cdgwh != "ssh-userauth"))
					{
						throw new SshException(true, jwrva.nvlho, "Requested service not supported.");
					}

					this.nmwdt(LogLevel.Debug, "Performing authentication.");
					// The authentication object exists before the accept is sent, so
					// authentication packets that follow the accept find it.
					this.authentication = this.sfwck();
					this.authentication.spytm();
					ServiceAcceptPacket accept = new ServiceAcceptPacket(request.cdgwh);
					this.mamst(accept);
					return true;
				}
				case fpsfw.advgy:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					if ((this.authentication == null))
					{
						throw new SshException(true, jwrva.yypzu, "No authentication in progress.");
					}

					this.authentication.mxnls(packetType, packet);
					return true;
				}
				case fpsfw.iaeog:
				{
					// Only one remote KEXINIT may be outstanding at a time; FinishKeyExchange
					// clears it.
					if ((this.remoteKexInit != null))
					{
						throw new SshException(true, jwrva.yypzu, "Key exchange is already in progress.");
					}

					this.remoteKexInit = new KexInitPacket(packet);

					// The strict-exchange check runs on the first KEXINIT only. When agviu()
					// holds, that KEXINIT must have been the first packet received, and strictKex
					// takes the subclass value fqmyk.
					if ((!this.kexInitReceived))
					{
						this.kexInitReceived = true;

						if ((this.remoteKexInit.agviu()))
						{
							if ((this.otherPacketReceived))
							{
								throw new SshException(true, jwrva.yypzu, "SSH_MSG_KEX_INIT was not the first packet.");
							}

							this.strictKex = this.fqmyk;
							this.strictKexPending = true;
						}
					}

					// When the peer started the exchange, CreateCipher first sends the local
					// KEXINIT.
					this.cipher = this.CreateCipher();
					return true;
				}
				case fpsfw.fzdlk:
				{
					if ((this.keyExchange == null))
					{
						throw new SshException(true, jwrva.yypzu, "No negotiation in progress.");
					}

					this.keyExchange.nqecm(packetType, packet);
					// NEWKEYS is passed to the exchange before FinishKeyExchange clears it and
					// returns to Secured.
					this.FinishKeyExchange();
					return true;
				}
				default:
				{
					if ((this.strictKexPending))
					{
						break;
					}

					this.mamst(new UnimplementedPacket(sequenceNumber));
					return true;
				}
			}

			throw new SshException(true, jwrva.yypzu, "Unexpected packet " + ((int) packetType) + ".");
		}

		/// <summary>
		/// Starts a key exchange unless one is already running. It holds syncRoot throughout, so
		/// sends from other threads wait until the local KEXINIT is out and keyExchange is set.
		/// Both the timer and a remote KEXINIT can trigger it.
		/// </summary>
		public void vzswh()
		{
			lock (this.syncRoot)
			{
				if ((this.keyExchange != null))
				{
					return;
				}

				this.nmwdt(LogLevel.Debug, "Performing algorithm negotiation and key exchange.");
				this.status = mmoxh.evqmp;
				SshKeyExchange exchange = this.fxxcv(this.remoteSoftware, this.strictKex);
				this.localKexInit = exchange.eikbi();
				this.mamst(this.localKexInit);
				this.bytesSinceKeyExchange = 0;
				this.keyExchange = exchange;
			}
		}

		/// <summary>
		/// Needs both KEXINITs and both version lines, which is why it runs only after the remote
		/// KEXINIT has been stored.
		/// </summary>
		private SshCipher CreateCipher()
		{
			this.vzswh();
			return this.keyExchange.xracn(this.localVersionBytes, this.remoteVersionBytes, this.localKexInit, this.remoteKexInit);
		}

		/// <summary>
		/// Clears the exchange state and returns to Secured, restarting the rekey counters. While
		/// no service exists, which covers the first exchange and any rekey before authentication
		/// ends, Initialized is raised each time and a zzdne session starts authentication if none
		/// exists. Once a service exists, only the status changes. Handler errors are logged, not
		/// thrown.
		/// </summary>
		private void FinishKeyExchange()
		{
			lock (this.syncRoot)
			{
				if ((this.sessionId == null))
				{
					this.sessionId = this.keyExchange.udrfd;
				}

				this.keyExchange = null;
				this.remoteKexInit = null;
				this.localKexInit = null;
				this.state = SessionState.Secured;
				this.lastKeyExchangeTick = Environment.TickCount;
				this.bytesSinceKeyExchange = 0;
				this.strictKexPending = false;
			}

			this.nmwdt(LogLevel.Debug, "Key exchange finished.");

			if ((this.service == null))
			{
				this.status = mmoxh.hmfwq;

				try
				{
					System.EventHandler handler = this.initializedHandler;

					if ((handler != null))
					{
						handler(this, System.EventArgs.Empty);
					}
				}
				catch (Exception error)
				{
					this.sggmq(LogLevel.Error, "Error while raising 'Initialized' event: {0}", error);
				}

				if ((this.kind == uhoth.zzdne) && (this.authentication == null))
				{
					this.authentication = this.sfwck();
					this.authentication.spytm();
				}
			}
			else
			{
				this.status = mmoxh.flzhh;
			}
		}

		/// <summary>
		/// Takes the user name and the service from the authentication object under the lock, then
		/// drops that object so that later authentication packets are refused.
		/// </summary>
		private void FinishAuthentication()
		{
			string userName;

			lock (this.syncRoot)
			{
				userName = this.authentication.dwgun;
				this.service = this.authentication.ilsdn();
				this.authentication = null;
			}

			if ((this.kind == uhoth.riwkk))
			{
				this.sggmq(LogLevel.Debug, "Authenticated as '{0}' for '{1}'.", userName, this.service.yzpsi);
			}
			else
			{
				this.sggmq(LogLevel.Debug, "Authentication for '{0}' succeeded.", this.service.yzpsi);
			}

			this.status = mmoxh.flzhh;
			// The service is given the session before Authenticated is raised, so handlers see a
			// running service.
			this.service.lyzln(this);

			try
			{
				System.EventHandler handler = this.authenticatedHandler;

				if ((handler != null))
				{
					handler(this, System.EventArgs.Empty);
				}
			}
			catch (Exception error)
			{
				this.sggmq(LogLevel.Error, "Error while raising 'Authenticated' event: {0}", error);
			}
		}

		/// <summary>
		/// Runs every 20 s. The duration and byte limits are checked first; after them, exactly one
		/// phase applies: version exchange, key exchange, waiting for authentication, or the
		/// authenticated session with its idle timeout, rekey and keep-alive checks.
		/// </summary>
		private void OnTimer(object timerState)
		{
			// The catch discards every exception, so a failing tick does not stop later ones.
			try
			{
				int now = Environment.TickCount;
				// Subtracting TickCount values as int keeps the difference correct across
				// wraparound, as long as it stays under the int range in milliseconds.
				int idleSeconds = ((now - this.lastActivityTick) / 1000);

				// The session limits handed on by the host apply in every state; 0 or less
				// disables them.
				if ((this.maxDuration > 0) && ((DateTime.UtcNow - this.startTime).TotalSeconds >= this.maxDuration))
				{
					this.sggmq(LogLevel.Info, "Closing session because it reached its maximum duration of {0} seconds.", this.maxDuration);
					this.Disconnect("Maximum session duration reached.", jwrva.nvufm);
					return;
				}

				if ((this.maxTransferredBytes > 0) && (Interlocked.Read(ref this.transferredBytes) >= this.maxTransferredBytes))
				{
					this.sggmq(LogLevel.Info, "Closing session because it transferred its maximum of {0} bytes.", this.maxTransferredBytes);
					this.Disconnect("Maximum session transferred bytes reached.", jwrva.nvufm);
					return;
				}

				if ((this.state == SessionState.VersionExchange))
				{
					if ((idleSeconds >= InitializationTimeout))
					{
						this.sggmq(LogLevel.Info, "Session initialization timed out after {0} seconds of inactivity.", idleSeconds);
						this.Disconnect("Session initialization timed out.", jwrva.nvufm);
					}
				}
				else if ((this.keyExchange != null))
				{
					if ((idleSeconds >= KeyExchangeTimeout))
					{
						this.sggmq(LogLevel.Info, "Key exchange timed out after {0} seconds of inactivity.", idleSeconds);
						this.Disconnect("Key exchange timed out.", jwrva.wdftt);
					}
				}
				else if ((this.service == null))
				{
					// The authentication limit counts from the last finished key exchange, so a
					// rekey before authentication restarts it.
					int secondsSinceKeyExchange = ((now - this.lastKeyExchangeTick) / 1000);

					if ((this.authenticationTimeout >= 10) && (secondsSinceKeyExchange >= this.authenticationTimeout))
					{
						this.sggmq(LogLevel.Info, "Closing session because of incomplete authentication after {0} seconds.", secondsSinceKeyExchange);
						this.Disconnect("Closing session because of incomplete authentication.", jwrva.nvufm);
					}
				}
				else
				{
					if ((this.idleTimeout >= 10))
					{
						int inactiveSeconds = ((this.idleTimeoutOnData) ? ((now - this.lastDataTick) / 1000) : idleSeconds);

						if ((inactiveSeconds >= this.idleTimeout))
						{
							this.sggmq(LogLevel.Info, "Closing session because of inactivity after {0} seconds.", inactiveSeconds);
							this.Disconnect("Closing session because of inactivity.", jwrva.nvufm);
							return;
						}
					}

					if ((!this.rekeyDisabled))
					{
						int secondsSinceKeyExchange = ((now - this.lastKeyExchangeTick) / 1000);

						// For example, with xaiio at 3600 and the last exchange 3620 s ago, vzswh
						// starts a rekey and this tick ends.
						if (((this.rekeyInterval >= 10) && (secondsSinceKeyExchange >= this.rekeyInterval)) || ((this.rekeyByteLimit > 0) && (this.bytesSinceKeyExchange >= this.rekeyByteLimit)))
						{
							this.vzswh();
							return;
						}
					}

					// Sending the keep-alive moves lastActivityTick, so the next one goes out only
					// after another full interval.
					if ((this.keepAliveInterval >= 10) && (idleSeconds >= this.keepAliveInterval))
					{
						this.nmwdt(LogLevel.Debug, "Sending keep-alive packet.");
						this.mamst(new IgnorePacket(CryptoHelper.GetRandomBytes(4)));
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs when the host's CancellationToken or ConnectionClosingToken is cancelled.
		/// </summary>
		private void OnCancelled()
		{
			try
			{
				this.nmwdt(LogLevel.Info, "Closing session on request of the server.");
				this.fctpv();
			}
			catch (System.Exception error)
			{
				this.sggmq(LogLevel.Debug, "Error while closing session: {0}", error);
			}
		}

		/// <summary>
		/// Graceful close: a DISCONNECT is sent where the state allows it, and then the session
		/// closes.
		/// </summary>
		public void fctpv()
		{
			lock (this.syncRoot)
			{
				this.Disconnect("Session closed.", jwrva.nvufm);
			}
		}

		/// <summary>
		/// Closes without sending a DISCONNECT, and passes no error on to Closed.
		/// </summary>
		public void Dispose()
		{
			this.Close(null);
		}

		/// <summary>
		/// Sends a disconnect message when the state allows it, then always disposes. Before the
		/// version exchange, the reason is written as raw ASCII, since there is no packet framing
		/// yet. Socket errors other than 10053 are rethrown. The error that caused it, if any, goes
		/// on to the Closed event.
		/// </summary>
		private void Disconnect(string message, jwrva reason, System.Exception cause = null)
		{
			// Once Closed, nothing is sent, but Close still runs. In VersionExchange neither
			// branch sends anything.
			if ((this.state != SessionState.Closed))
			{
				try
				{
					SessionState current = this.state;

					if ((current != SessionState.NotStarted))
					{
						if ((((current == SessionState.Unsecured)) || ((current == SessionState.Secured)) || ((current == SessionState.Disconnecting))))
						{
							DisconnectPacket disconnect = new DisconnectPacket(reason, message);
							this.mamst(disconnect);
						}
					}
					else
					{
						byte[] data = Encoding.ASCII.GetBytes(message);
						this.connection.dzoli(data, 0, data.Length);
					}
				}
				catch (ObjectDisposedException)
				{
					this.nmwdt(LogLevel.Debug, "Disconnect message not sent, session already closed.");
				}
				catch (System.Net.Sockets.SocketException error)
				{
					int code = fbpgm.moupj(error);

					if ((code != 10053))
					{
						throw new System.Net.Sockets.SocketException(code);
					}

					this.nmwdt(LogLevel.Debug, "Disconnect message not sent, session already closed.");
				}
			}

			this.Close(cause);
		}

		/// <summary>
		/// A public SshException sends its own message to the peer, and any other non-socket error
		/// sends a generic one. A null error or a socket error closes silently. Failures while
		/// sending are ignored, so Close is always reached.
		/// </summary>
		private void Abort(System.Exception error)
		{
			try
			{
				SshException sshError = (error as SshException);

				try
				{
					if ((error != null))
					{
						if ((sshError != null) && (sshError.IsPublic))
						{
							this.Disconnect(sshError.Message, sshError.Reason, error);
						}
						else if ((!(error is System.Net.Sockets.SocketException)))
						{
							this.Disconnect("Internal server error.", jwrva.nvufm, error);
						}
					}
				}
				catch
				{
				}

				this.Close(error);
			}
			catch
			{
			}
		}

		/// <summary>
		/// The closed flag, checked under the lock, makes repeat calls return before the event, so
		/// Closed fires once, with the error of the first caller. The service is told after the
		/// lock is released.
		/// </summary>
		private void Close(System.Exception error)
		{
			try
			{
				lock (this.syncRoot)
				{
					if ((this.closed))
					{
						return;
					}

					this.status = mmoxh.dxlkv;
					this.state = SessionState.Closed;
					this.connection.loqhq();
					this.timer.Dispose();
					// Unregister does not wait for a callback that is running, so a cancellation
					// racing this close cannot deadlock on the lock held here.
					this.cancellationRegistration.Unregister();
					this.closingRegistration.Unregister();
					this.closed = true;
				}

				if ((this.service != null))
				{
					this.service.ywrnu();
				}
			}
			catch (System.Exception ex)
			{
				this.nmwdt(LogLevel.Error, ex.Message);
			}

			try
			{
				System.EventHandler<ValueEventArgs<System.Exception>> handler = this.closedHandler;

				if ((handler != null))
				{
					handler(this, new ValueEventArgs<System.Exception>(error));
				}
			}
			catch (System.Exception ex)
			{
				this.sggmq(LogLevel.Error, "Error while raising 'Closed' event: {0}", ex);
			}
		}

		/// <summary>
		/// Numeric order matches the order the session passes through; mamst and Disconnect check
		/// each value separately.
		/// </summary>
		internal enum SessionState
		{
			NotStarted = 0,
			VersionExchange,
			Unsecured,
			Secured,
			Disconnecting,
			Closed
		}

		/// <summary>
		/// fqmyk is the strictKex value taken on a qualifying first KEXINIT; fxxcv builds the key
		/// exchange that vzswh starts; sfwck builds the authentication object.
		/// </summary>
		internal abstract bool fqmyk
		{
			get;
		}
		internal abstract SshKeyExchange fxxcv(string remoteSoftware, bool strictKex);
		internal abstract wsrtt srrmr(string first, string second);
		internal abstract UserAuthentication sfwck();
		/// <summary>
		/// Each event updates its handler with a CompareExchange retry loop, so concurrent add and
		/// remove calls do not overwrite each other without a lock.
		/// </summary>
		public event System.EventHandler ylhgu
		{
			add
			{
				System.EventHandler current = this.initializedHandler;
				System.EventHandler previous;

				do
				{
					previous = current;
					System.EventHandler combined = ((System.EventHandler) System.Delegate.Combine(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.initializedHandler, combined, previous);
				}
				while ((current != previous));
			}

			remove
			{
				System.EventHandler current = this.initializedHandler;
				System.EventHandler previous;

				do
				{
					previous = current;
					System.EventHandler remaining = ((System.EventHandler) System.Delegate.Remove(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.initializedHandler, remaining, previous);
				}
				while ((current != previous));
			}

		}

		public event System.EventHandler jvhkn
		{
			add
			{
				System.EventHandler current = this.authenticatedHandler;
				System.EventHandler previous;

				do
				{
					previous = current;
					System.EventHandler combined = ((System.EventHandler) System.Delegate.Combine(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.authenticatedHandler, combined, previous);
				}
				while ((current != previous));
			}

			remove
			{
				System.EventHandler current = this.authenticatedHandler;
				System.EventHandler previous;

				do
				{
					previous = current;
					System.EventHandler remaining = ((System.EventHandler) System.Delegate.Remove(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.authenticatedHandler, remaining, previous);
				}
				while ((current != previous));
			}

		}

		public event System.EventHandler<ValueEventArgs<System.Exception>> mbdop
		{
			add
			{
				System.EventHandler<ValueEventArgs<System.Exception>> current = this.closedHandler;
				System.EventHandler<ValueEventArgs<System.Exception>> previous;

				do
				{
					previous = current;
					System.EventHandler<ValueEventArgs<System.Exception>> combined = ((System.EventHandler<ValueEventArgs<System.Exception>>) System.Delegate.Combine(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.closedHandler, combined, previous);
				}
				while ((current != previous));
			}

			remove
			{
				System.EventHandler<ValueEventArgs<System.Exception>> current = this.closedHandler;
				System.EventHandler<ValueEventArgs<System.Exception>> previous;

				do
				{
					previous = current;
					System.EventHandler<ValueEventArgs<System.Exception>> remaining = ((System.EventHandler<ValueEventArgs<System.Exception>>) System.Delegate.Remove(previous, value));
					current = System.Threading.Interlocked.CompareExchange(ref this.closedHandler, remaining, previous);
				}
				while ((current != previous));
			}

		}

		internal AsyncSocket miqio
		{
			get
			{
				return this.connection;
			}
		}

		public int mykul
		{
			get
			{
				return this.id;
			}
		}

		/// <summary>
		/// Before the first remote KEXINIT there is no cipher, so SshCipher.btwko is returned in
		/// its place.
		/// </summary>
		public SshCipher pmygg
		{
			get
			{
				SshCipher result = this.cipher;

				if ((result == null))
				{
					result = SshCipher.btwko;
				}

				return result;
			}
		}

		public object fidwf
		{
			get
			{
				return this.tag;
			}

			set
			{
				this.tag = value;
			}

		}

		public string cvjdr
		{
			get
			{
				return this.remoteSoftware;
			}
		}

		public byte[] pokvs
		{
			get
			{
				return this.sessionId;
			}
		}

		EndPoint IConnection.jjtvc
		{
			get
			{
				return this.remoteEndPoint;
			}
		}

		EndPoint IConnection.lwndu
		{
			get
			{
				return this.localEndPoint;
			}
		}

		/// <summary>
		/// Returns an empty array until authentication has produced a service.
		/// </summary>
		IChannelInformation[] IConnection.fugnl()
		{
			if ((this.service == null))
			{
				return new IChannelInformation[0];
			}

			return this.service.ozyrm();
		}

		/// <summary>
		/// Gives a value only when the service is a cimkg; otherwise null.
		/// </summary>
		object IConnection.fnzcy
		{
			get
			{
				if ((!(this.service is cimkg sessionService)))
				{
					return null;
				}

				return sessionService.owodp();
			}
		}

		mmoxh IConnection.dsuvo
		{
			get
			{
				return this.status;
			}
		}

		System.DateTime IConnection.qboxs
		{
			get
			{
				return this.startTime;
			}
		}

		private ILogWriter logWriter;
		private bool idleTimeoutOnData;
		private bool extraOption;
		private int idleTimeout;
		private int keepAliveInterval;
		private int authenticationTimeout;
		private int rekeyInterval;
		private long rekeyByteLimit;
		private bool initiateKeyExchange;
		private EventHandler initializedHandler;
		private EventHandler authenticatedHandler;
		private EventHandler<ValueEventArgs<Exception>> closedHandler;
		private object tag;
		/// <summary>
		/// Counts encoded bytes sent and raw bytes received; OnTimer reads it with
		/// Interlocked.Read.
		/// </summary>
		private long transferredBytes;
		private long maxTransferredBytes;
		private int maxDuration;
		private CancellationToken cancellationToken;
		private CancellationToken connectionClosingToken;
		/// <summary>
		/// Created in wkdoy after the first read starts, and unregistered in Close.
		/// </summary>
		private CancellationTokenRegistration cancellationRegistration;
		private CancellationTokenRegistration closingRegistration;
		private SshParameters baseSshParameters;

		/// <summary>
		/// Bytes sent and received after which OnTimer closes the session; 0 or less for no limit.
		/// </summary>
		public long MaxTransferredBytes
		{
			get
			{
				return this.maxTransferredBytes;
			}

			set
			{
				this.maxTransferredBytes = value;
			}

		}

		/// <summary>
		/// Seconds after the start at which OnTimer closes the session; 0 or less for no limit.
		/// </summary>
		public int MaxDuration
		{
			get
			{
				return this.maxDuration;
			}

			set
			{
				this.maxDuration = value;
			}

		}

		/// <summary>
		/// Cancelling this token closes the session once it runs.
		/// </summary>
		public CancellationToken CancellationToken
		{
			get
			{
				return this.cancellationToken;
			}

			set
			{
				this.cancellationToken = value;
			}

		}

		/// <summary>
		/// Cancelling this token closes the session once it runs.
		/// </summary>
		public CancellationToken ConnectionClosingToken
		{
			get
			{
				return this.connectionClosingToken;
			}

			set
			{
				this.connectionClosingToken = value;
			}

		}

		/// <summary>
		/// The copy of the host's SSH parameters taken when the session was created.
		/// </summary>
		public SshParameters BaseSshParameters
		{
			get
			{
				return this.baseSshParameters;
			}

			set
			{
				this.baseSshParameters = value;
			}

		}

		public bool boozc
		{
			get
			{
				return this.extraOption;
			}

			set
			{
				this.extraOption = value;
			}

		}
	}
}
