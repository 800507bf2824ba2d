/*
 * Runs one SOCKS5 server session over a client channel. giypb drives it: it negotiates the
 * authentication method, optionally checks a user name and password through a settings callback,
 * and reads a CONNECT or BIND request. It then obtains an outbound connection or a listener from
 * settings handlers, sends the reply, and relays bytes both ways. All handshake reads share one
 * ubmcc reader over the client channel. orggk tears down the shared channels, socket and
 * cancellation source, and Dispose calls it, so teardown also happens when a handshake step
 * returns early.
 */
namespace jalleza
{
    using Rebex;
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    internal class cqsip : IDisposable
    {
        private const int BufferSize = 65536;

        /// <summary>
        /// Written as the first byte of every request reply and of the method-selection reply, and
        /// required as the first byte of the greeting and of the request.
        /// </summary>
        private const byte SocksVersion = 5;

        /// <summary>
        /// Version byte of the user name and password sub-negotiation, required from the client and
        /// echoed in the status reply.
        /// </summary>
        private const byte AuthVersion = 0x1;

        private const string VersionErrorMessage = "Expected SOCKS protocol version.";

        /// <summary>
        /// Shared by every session in the process; Interlocked.Increment gives each new session a
        /// distinct id, starting at 1.
        /// </summary>
        private static int _sessionCounter;

        /// <summary>
        /// Cancelled by orggk; its token is handed to the bind handler so a pending bind can see
        /// that the session has ended.
        /// </summary>
        private readonly CancellationTokenSource _cancellation;

        private wajqj _clientChannel;

        /// <summary>
        /// Set only by the socket constructor; when the session is built from a channel it stays
        /// null and the log lines print "-" for both client endpoints.
        /// </summary>
        private Socket _clientSocket;

        /// <summary>
        /// Set only after a connect or bind succeeds; it is disposed together with the client
        /// channel in orggk.
        /// </summary>
        private wajqj _hostChannel;

        private readonly nwwes _settings;

        private readonly rwvih _server;

        private readonly ntgic _logger;

        private int _sessionId;

        private System.Net.EndPoint _destinationAddress;

        private System.Net.EndPoint _proxyAddress;

        internal int qgrcp
        {
            get
            {
                return _sessionId;
            }
            private set
            {
                _sessionId = value;
            }
        }

        /// <summary>
        /// The chained constructor runs first, so new tecsr(socket) is evaluated before this null
        /// check is reached.
        /// </summary>
        public cqsip(Socket socket, rwvih server)
            : this(new tecsr(socket), server)
        {
            if (socket == null)
            {
                throw new ArgumentNullException();
            }
            _clientSocket = socket;
        }

        public cqsip(wajqj clientChannel, rwvih server)
        {
            if (clientChannel == null)
            {
                throw new ArgumentNullException("clientChannel");
            }
            if (server == null)
            {
                throw new ArgumentNullException("server");
            }
            _clientChannel = clientChannel;
            _cancellation = new CancellationTokenSource();
            _settings = server.kerec;
            _server = server;
            qgrcp = Interlocked.Increment(ref _sessionCounter);
            // Per-session logger keyed by this type and the session id, so log lines from
            // concurrent sessions can be told apart.
            _logger = server.kerec.frhfy.gpgoa(typeof(cqsip), qgrcp);
            zjooi.augdh(_logger, LogLevel.Debug, "SocksServer", "Creating SOCKS5 session #{0} (server #{1}).", (object)qgrcp, (object)_server.oqovj);
        }

        /// <summary>
        /// Destination requested by the client, recorded only after a CONNECT succeeds; it stays
        /// null for BIND and for failed requests.
        /// </summary>
        public System.Net.EndPoint btkmf
        {
            get
            {
                return _destinationAddress;
            }
            private set
            {
                _destinationAddress = value;
            }
        }

        /// <summary>
        /// Endpoint reported by the connect handler, which is also sent back to the client in the
        /// success reply.
        /// </summary>
        public System.Net.EndPoint eznnj
        {
            get
            {
                return _proxyAddress;
            }
            private set
            {
                _proxyAddress = value;
            }
        }

        /// <summary>
        /// Cancels first so that a waiting bind handler can stop, then disposes each resource.
        /// Because DisposeSafely swaps every field to null before disposing it, repeated calls,
        /// including the one made from Dispose after a relay has ended, dispose nothing twice.
        /// </summary>
        public void orggk()
        {
            _cancellation.Cancel();
            DisposeSafely(ref _clientChannel, "client channel");
            DisposeSafely(ref _clientSocket, "client socket");
            DisposeSafely(ref _hostChannel, "host channel");
        }

        public void Dispose()
        {
            orggk();
            zjooi.fpoxs(_logger, LogLevel.Debug, "SocksServer", "SOCKS5 session #{0} ended.", (object)qgrcp);
        }

        /// <summary>
        /// One 1024-byte buffer backs the reader for greeting, authentication and request. Method
        /// byte 0 skips authentication, cvuxa runs it, and any other result ends the session after
        /// the method reply is sent. The method returns without tearing down on early exits, so the
        /// caller must dispose the session.
        /// </summary>
        public async Task giypb()
        {
            dwbyt<byte> buffer = new dwbyt<byte>(1024);
            ubmcc reader = new ubmcc(buffer, _clientChannel);
            akzta method = await NegotiateMethodAsync(reader, _clientChannel).ConfigureAwait(false);
            if ((byte)method != 0)
            {
                if (method != akzta.cvuxa)
                {
                    return;
                }
                bool authenticated = await AuthenticateAsync(reader, _clientChannel, _settings.knzgp).ConfigureAwait(false);
                if (!authenticated)
                {
                    return;
                }
            }
            SocksRequest request = await ReadRequestAsync(reader).ConfigureAwait(false);
            if (request == null)
            {
                return;
            }
            switch (request.Command)
            {
                case fxkyq.buteh:
                    await ConnectAsync(request.Destination).ConfigureAwait(false);
                    break;
                // BIND is accepted only when lccim is set; otherwise the request falls through to
                // the default reply, just like an unknown command.
                case fxkyq.rndtr when _settings.lccim:
                    await BindAsync(request.Destination).ConfigureAwait(false);
                    break;
                default:
                    await SendReplyAsync(zlbpw.tizas, null).ConfigureAwait(false);
                    break;
            }
        }

        /// <summary>
        /// Starts both directions at once with 64 KiB buffers and hands both tasks to azepi.wvbsz;
        /// each direction ends independently when its source reaches end of stream.
        /// </summary>
        private Task RelayAsync(wajqj hostChannel)
        {
            return azepi.wvbsz(new Task[]
            {
                CopyAsync(_clientChannel, hostChannel, 65536, true),
                CopyAsync(hostChannel, _clientChannel, 65536, false)
            });
        }

        /// <summary>
        /// Rents a pooled buffer through the lease and loops until a receive returns 0. Each chunk
        /// is written in full before the next receive, then the target is shut down so its peer
        /// sees end of data while the opposite direction can keep running.
        /// </summary>
        private async Task CopyAsync(wajqj source, wajqj target, int bufferSize, bool fromClient)
        {
            using (var lease = btoqa.jzqaa<byte>(gqnpy<byte>.pmzir, bufferSize))
            {
                ArraySegment<byte> buffer = lease.mowjc;
                while (true)
                {
                    int received = await source.ReceiveAsync(buffer).ConfigureAwait(false);
                    if (received == 0)
                    {
                        break;
                    }
                    await abfrm.zhizp(target, new holxl<byte>(buffer.Array, 0, received)).ConfigureAwait(false);
                }
            }
            await target.ShutdownAsync().ConfigureAwait(false);
        }

        private static byte[] EncodeAddress(System.Net.EndPoint endPoint, out bpfby addressType, out ushort port)
        {
            switch (endPoint)
            {
                case null:
                    addressType = bpfby.eyvnp;
                    port = 0;
                    return IPAddress.Any.GetAddressBytes();
                case System.Net.IPEndPoint ipEndPoint:
                    byte[] addressBytes = ipEndPoint.Address.GetAddressBytes();
                    addressType = (addressBytes.Length == 4) ? bpfby.eyvnp : bpfby.wemfw;
                    port = (ushort)ipEndPoint.Port;
                    return addressBytes;
                case System.Net.DnsEndPoint dnsEndPoint:
                    byte[] hostBytes = new byte[1 + dnsEndPoint.Host.Length];
                    hostBytes[0] = (byte)dnsEndPoint.Host.Length;
                    Encoding.ASCII.GetBytes(dnsEndPoint.Host, 0, dnsEndPoint.Host.Length, hostBytes, 1);
                    addressType = bpfby.avkms;
                    port = (ushort)dnsEndPoint.Port;
                    return hostBytes;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A missing handler or a null binding gets a dawxy reply. Otherwise two success replies
        /// follow: the first carries the listening endpoint from uvjdq, and the second carries the
        /// peer endpoint from the accepted connection. Relaying and teardown come after that.
        /// </summary>
        private async Task BindAsync(System.Net.EndPoint destination)
        {
            yuolv binding = null;
            suvdr bindHandler = _settings.rkzzw;
            if (bindHandler != null)
            {
                binding = bindHandler(destination, _cancellation.Token);
            }
            if (binding == null)
            {
                await SendReplyAsync(zlbpw.dawxy, null).ConfigureAwait(false);
                return;
            }
            System.Net.EndPoint bindAddress = await binding.uvjdq.ConfigureAwait(false);
            await SendReplyAsync(zlbpw.dfvwq, bindAddress).ConfigureAwait(false);
            zjooi.qfxwy(_logger, LogLevel.Info, "SocksServer", "SOCKS5 Bind on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> (waiting for connection).", new object[4]
            {
                qgrcp,
                _clientSocket != null ? _clientSocket.RemoteEndPoint : ((object)"-"),
                _clientSocket != null ? _clientSocket.LocalEndPoint : ((object)"-"),
                bindAddress
            });
            // Nothing here limits how long this wait lasts; only the bind handler, through the
            // cancellation token, can end it early.
            frqlt connection = await binding.ahckh.ConfigureAwait(false);
            _hostChannel = connection.bcogz;
            await SendReplyAsync(zlbpw.dfvwq, connection.hnqfx).ConfigureAwait(false);
            await RelayAsync(connection.bcogz).ConfigureAwait(false);
            orggk();
        }

        /// <summary>
        /// A missing handler or a null connection gets a dawxy reply and ends the request. On
        /// success the endpoints are recorded, a dfvwq reply carries the connection's lgogs
        /// endpoint, and the relay runs until both directions finish before teardown.
        /// </summary>
        private async Task ConnectAsync(System.Net.EndPoint destination)
        {
            srniq connectHandler = _settings.iwazo;
            frqlt connection = null;
            if (connectHandler != null)
            {
                connection = await connectHandler(destination).ConfigureAwait(false);
            }
            if (connection == null)
            {
                await SendReplyAsync(zlbpw.dawxy, null).ConfigureAwait(false);
                return;
            }
            btkmf = destination;
            eznnj = connection.lgogs;
            _hostChannel = connection.bcogz;
            await SendReplyAsync(zlbpw.dfvwq, connection.lgogs).ConfigureAwait(false);
            zjooi.qfxwy(_logger, LogLevel.Info, "SocksServer", "SOCKS5 Connect on session #{0}: (client) {1} <==> {2} (proxy) {3} <==> {4} (target).", new object[5]
            {
                qgrcp,
                _clientSocket != null ? _clientSocket.RemoteEndPoint : ((object)"-"),
                _clientSocket != null ? _clientSocket.LocalEndPoint : ((object)"-"),
                connection.lgogs != null ? connection.lgogs : ((object)"-"),
                destination
            });
            await RelayAsync(connection.bcogz).ConfigureAwait(false);
            orggk();
        }

        /// <summary>
        /// Reads the version and method-count bytes, and pvuyp rejects a count of zero. It then
        /// scans the offered methods in order and takes the first acceptable one. Method 0 is
        /// acceptable only when no authenticator (knzgp) is configured, and cvuxa only when one is.
        /// If a client offers 0 and cvuxa while an authenticator is set, 0 is skipped and cvuxa is
        /// chosen; if nothing matches, cveop is sent.
        /// </summary>
        private async Task<akzta> NegotiateMethodAsync(ubmcc reader, jghxm channel)
        {
            await reader.cnowx(2).ConfigureAwait(false);
            reader.dsjgm(SocksVersion, VersionErrorMessage);
            byte methodCount = reader.pvuyp(count => count != 0, "At least one SOCKS5 method is expected.");
            await reader.cnowx(methodCount).ConfigureAwait(false);
            akzta result = akzta.cveop;
            holxl<byte>.ltgne methods = reader.aowgj.fossh(methodCount).gqswt();
            try
            {
                while (methods.MoveNext())
                {
                    akzta method = (akzta)methods.Current;
                    if ((_settings.knzgp == null && (byte)method == 0) || (_settings.knzgp != null && method == akzta.cvuxa))
                    {
                        result = method;
                        break;
                    }
                }
            }
            finally
            {
                methods.Dispose();
            }
            // The method bytes were only examined through the enumerator; this moves past them so
            // the next read begins at the following message.
            reader.aowgj.byfab(methodCount);
            await SendStatusAsync(channel, SocksVersion, (byte)result).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// The fixed header is four bytes: version, command, a reserved byte that must be 0, and
        /// the address type. The remaining length then depends on the type: 6 bytes for IPv4 (4
        /// address and 2 port), 18 for IPv6, and length plus 2 for a domain name. An unknown type
        /// gets a tmgrx reply and returns null, which makes giypb stop.
        /// </summary>
        private async Task<SocksRequest> ReadRequestAsync(ubmcc reader)
        {
            await reader.cnowx(4).ConfigureAwait(false);
            reader.dsjgm(SocksVersion, VersionErrorMessage);
            fxkyq command = reader.ounux<fxkyq>();
            reader.dsjgm(0, null);
            switch (reader.ounux<bpfby>())
            {
                case bpfby.eyvnp:
                    await reader.cnowx(6).ConfigureAwait(false);
                    {
                        byte[] addressBytes = reader.esyet(4);
                        ushort port = reader.lsnvq();
                        System.Net.EndPoint destination = new System.Net.IPEndPoint(new System.Net.IPAddress(addressBytes), port);
                        return new SocksRequest
                        {
                            Command = command,
                            Destination = destination
                        };
                    }
                case bpfby.wemfw:
                    await reader.cnowx(18).ConfigureAwait(false);
                    {
                        byte[] addressBytes = reader.esyet(16);
                        ushort port = reader.lsnvq();
                        System.Net.EndPoint destination = new System.Net.IPEndPoint(new System.Net.IPAddress(addressBytes), port);
                        return new SocksRequest
                        {
                            Command = command,
                            Destination = destination
                        };
                    }
                case bpfby.avkms:
                    {
                        // The domain name's length byte is read on its own first, because the
                        // number of bytes still to wait for depends on it.
                        byte hostLength = await reader.bkima().ConfigureAwait(false);
                        await reader.cnowx(hostLength + 2).ConfigureAwait(false);
                        string host = reader.yuytf<string>(hostLength, data => Encoding.ASCII.GetString(data.gaobb, data.lcqmj, hostLength));
                        ushort port = reader.lsnvq();
                        System.Net.EndPoint destination = new System.Net.DnsEndPoint(host, port);
                        return new SocksRequest
                        {
                            Command = command,
                            Destination = destination
                        };
                    }
                default:
                    await SendReplyAsync(zlbpw.tmgrx, null).ConfigureAwait(false);
                    return null;
            }
        }

        /// <summary>
        /// The exchange hands the instance to a single caller even under concurrent teardown. A
        /// failure while disposing is logged rather than thrown, so the remaining resources are
        /// still released.
        /// </summary>
        private void DisposeSafely<T>(ref T target, string description) where T : class
        {
            IDisposable disposable = Interlocked.Exchange<T>(ref target, default(T)) as IDisposable;
            if (disposable != null)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception error)
                {
                    zjooi.augdh(_logger, LogLevel.Info, "SocksServer", "Unexpected error while disposing {0}: {1}", description, error);
                }
            }
        }

        /// <summary>
        /// The reply layout is version, status, reserved 0, address type, address bytes and a
        /// 2-byte port, giving 6 plus the address length. An IPv4 or null address gives 10 bytes,
        /// and IPv6 gives 22. Only the first length bytes of the pooled buffer are sent, and the
        /// buffer is returned even if the send fails.
        /// </summary>
        private async Task SendReplyAsync(zlbpw status, System.Net.EndPoint address)
        {
            bpfby addressType;
            ushort port;
            byte[] addressBytes = EncodeAddress(address, out addressType, out port);
            int length = 6 + addressBytes.Length;
            byte[] buffer = gqnpy<byte>.pmzir.dxiti(length);
            try
            {
                buffer[0] = SocksVersion;
                buffer[1] = (byte)status;
                buffer[2] = 0;
                buffer[3] = (byte)addressType;
                Array.Copy(addressBytes, 0, buffer, 4, addressBytes.Length);
                // The port goes right after the address bytes, at offset 4 plus the address
                // length.
                ByteArrayHelper.liyye(buffer, 4 + addressBytes.Length, port);
                await abfrm.zhizp(_clientChannel, new holxl<byte>(buffer, 0, length)).ConfigureAwait(false);
            }
            finally
            {
                gqnpy<byte>.pmzir.lhdrt(buffer, false);
            }
        }

        /// <summary>
        /// Reads the version and user-name length, then the name together with the password-length
        /// byte, and then the password, decoding both strings as ASCII. A zero length gives an
        /// empty string. The reply pairs AuthVersion with dfvwq on success or dawxy on failure, and
        /// giypb ends the session when this returns false.
        /// </summary>
        private async Task<bool> AuthenticateAsync(ubmcc reader, jghxm channel, zbqyb authenticate)
        {
            await reader.cnowx(2).ConfigureAwait(false);
            reader.dsjgm(AuthVersion, null);
            byte userNameLength = reader.gdrtf();
            await reader.cnowx(userNameLength + 1).ConfigureAwait(false);
            string userName = reader.yuytf<string>(userNameLength, data => Encoding.ASCII.GetString(data.gaobb, data.lcqmj, userNameLength));
            byte passwordLength = reader.gdrtf();
            string password = await reader.ijxzx<string>(passwordLength, data => Encoding.ASCII.GetString(data.gaobb, data.lcqmj, passwordLength)).ConfigureAwait(false);
            // authenticate is knzgp, which is non-null here because NegotiateMethodAsync picks
            // cvuxa only when knzgp is set.
            bool result = await authenticate(userName, password).ConfigureAwait(false);
            await SendStatusAsync(channel, AuthVersion, result ? (byte)zlbpw.dfvwq : (byte)zlbpw.dawxy).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Sends a two-byte version and status reply, used for both method selection and the
        /// authentication result, through a pooled buffer that is returned in the finally block.
        /// </summary>
        private static async Task SendStatusAsync(jghxm channel, byte version, byte status)
        {
            byte[] buffer = gqnpy<byte>.pmzir.dxiti(2);
            buffer[0] = version;
            buffer[1] = status;
            try
            {
                await abfrm.zhizp(channel, new holxl<byte>(buffer, 0, 2)).ConfigureAwait(false);
            }
            finally
            {
                gqnpy<byte>.pmzir.lhdrt(buffer, false);
            }
        }

        private class SocksRequest
        {
            public fxkyq Command;

            public System.Net.EndPoint Destination;
        }
    }
}
