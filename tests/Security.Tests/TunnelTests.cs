using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Rebex.Net.Servers;
using Renci.SshNet;
using Xunit;

namespace Security.Tests
{
    public class TunnelTests
    {
        /// <summary>A TCP listener on 127.0.0.1 that sends back whatever each connection sends.</summary>
        private sealed class EchoListener : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port; Port reads it back after Start.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public EchoListener()
            {
                listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // Stop makes AcceptSocket throw; the empty catch lets the loop thread
                            // end quietly.
                            Socket socket = listener.AcceptSocket();
                            // A thread per connection keeps a long echo from blocking further
                            // accepts.
                            new Thread(() => Echo(socket)) { IsBackground = true }.Start();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            private static void Echo(Socket socket)
            {
                using (socket)
                {
                    var buffer = new byte[4096];
                    int n;
                    try
                    {
                        // Receive returns 0 when the peer shuts down, ending the echo and closing
                        // the socket.
                        while ((n = socket.Receive(buffer)) > 0)
                            socket.Send(buffer, n, SocketFlags.None);
                    }
                    catch (SocketException)
                    {
                    }
                }
            }

            public void Dispose() => listener.Stop();
        }

        private static SshClient Connect(TestServer server)
        {
            var client = new SshClient("127.0.0.1", server.Port, "tester", "secret");
            client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
            client.Connect();
            return client;
        }

        /// <summary>Sends text to 127.0.0.1:port and returns what comes back, or null when the connection is closed or reset first.</summary>
        private static string RoundTrip(int port, string text)
        {
            using (var socket = new TcpClient())
            {
                // A stalled tunnel then fails the read after 10 s instead of hanging the test;
                // that timeout error is not a reset, so it propagates.
                socket.ReceiveTimeout = 10000;
                socket.Connect(IPAddress.Loopback, port);
                NetworkStream stream = socket.GetStream();
                byte[] data = Encoding.ASCII.GetBytes(text);
                stream.Write(data, 0, data.Length);
                var received = new MemoryStream();
                var buffer = new byte[4096];
                // Echoed bytes may arrive split across several reads, so keep reading until as
                // many bytes came back as were sent; waiting for end of stream instead would hang,
                // since the echo side keeps the connection open.
                while (received.Length < data.Length)
                {
                    int n;
                    try
                    {
                        // A rejected channel can surface either as a reset or as a clean close (n
                        // == 0); both count as "closed first" and give null.
                        n = stream.Read(buffer, 0, buffer.Length);
                    }
                    catch (IOException ex) when (ex.InnerException is SocketException { SocketErrorCode: SocketError.ConnectionReset })
                    {
                        return null;
                    }
                    if (n == 0)
                        return null;
                    received.Write(buffer, 0, n);
                }
                return Encoding.ASCII.GetString(received.ToArray());
            }
        }

        [Fact]
        public void LocalForwardCarriesBytesBothWays()
        {
            using (var echo = new EchoListener())
            using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Tunneling))
            using (var client = Connect(server))
            {
                var forward = new ForwardedPortLocal("127.0.0.1", 0, "127.0.0.1", (uint)echo.Port);
                client.AddForwardedPort(forward);
                forward.Start();

                Assert.Equal("hello through the tunnel", RoundTrip((int)forward.BoundPort, "hello through the tunnel"));
            }
        }

        [Fact]
        public void RejectingHandlerClosesTheLocalAndTheRemoteForwardChannel()
        {
            using (var echo = new EchoListener())
            using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Tunneling))
            {
                server.Settings.EnableReverseTunneling = true;
                var seen = new System.Collections.Generic.List<TunnelRequestType>();
                server.TunnelRequested += (sender, e) =>
                {
                    lock (seen)
                        seen.Add(e.Type);
                    // Accepting only StartListening lets the remote forward bind while every
                    // channel opened through either forward is refused.
                    e.Accept = e.Type == TunnelRequestType.StartListening;
                };
                using (var client = Connect(server))
                {
                    var local = new ForwardedPortLocal("127.0.0.1", 0, "127.0.0.1", (uint)echo.Port);
                    client.AddForwardedPort(local);
                    local.Start();
                    var remote = new ForwardedPortRemote(IPAddress.Loopback, 0, IPAddress.Loopback, (uint)echo.Port);
                    client.AddForwardedPort(remote);
                    remote.Start();

                    Assert.Null(RoundTrip((int)local.BoundPort, "refused"));
                    Assert.Null(RoundTrip((int)remote.BoundPort, "refused"));
                    // Only the remote Start sends a request to the server up front; each round
                    // trip then opens one channel, local first, so this order follows the calls
                    // above.
                    Assert.Equal(new[] { TunnelRequestType.StartListening, TunnelRequestType.OutgoingTunnel, TunnelRequestType.IncomingTunnel }, seen);
                }
            }
        }

        [Fact]
        public void RemoteForwardCarriesBytesBothWaysUntilCancelled()
        {
            using (var echo = new EchoListener())
            using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Tunneling))
            {
                server.Settings.EnableReverseTunneling = true;
                using (var client = Connect(server))
                {
                    // Port 0: the server chooses the port and tells it in its reply.
                    var forward = new ForwardedPortRemote(IPAddress.Loopback, 0, IPAddress.Loopback, (uint)echo.Port);
                    client.AddForwardedPort(forward);
                    forward.Start();
                    int port = (int)forward.BoundPort;

                    // Zero here would mean the server never reported the port it chose.
                    Assert.NotEqual(0, port);
                    Assert.Equal("hello back through the tunnel", RoundTrip(port, "hello back through the tunnel"));

                    forward.Stop();
                    // With the remote listener gone, Connect itself is refused, which throws
                    // before the reset handling around Read applies.
                    Assert.Throws<SocketException>(() => RoundTrip(port, "after cancel"));
                }
            }
        }

        [Fact]
        public void RemoteForwardIsRefusedWithoutReverseTunnelingOrOnAPortInUse()
        {
            using (var echo = new EchoListener())
            using (var server = new TestServer().WithUser().Listen(FileServerProtocol.Tunneling))
            using (var client = Connect(server))
            {
                var forward = new ForwardedPortRemote(IPAddress.Loopback, 0, IPAddress.Loopback, (uint)echo.Port);
                client.AddForwardedPort(forward);
                // Reverse tunneling has not been enabled yet, so the server refuses the request.
                Assert.Throws<Renci.SshNet.Common.SshException>(() => forward.Start());

                server.Settings.EnableReverseTunneling = true;
                // The echo listener holds this port: the request fails and the session goes on.
                forward = new ForwardedPortRemote(IPAddress.Loopback, (uint)echo.Port, IPAddress.Loopback, (uint)echo.Port);
                client.AddForwardedPort(forward);
                Assert.Throws<Renci.SshNet.Common.SshException>(() => forward.Start());

                // A fresh port-0 forward after two refusals shows the session is still usable.
                forward = new ForwardedPortRemote(IPAddress.Loopback, 0, IPAddress.Loopback, (uint)echo.Port);
                client.AddForwardedPort(forward);
                forward.Start();
                Assert.Equal("still served", RoundTrip((int)forward.BoundPort, "still served"));
            }
        }
    }
}
