using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Rebex.Net;
using Rebex.Net.Servers;
using Rebex.Net.Servers.Core;
using Renci.SshNet;
using Renci.SshNet.Common;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The server core as a caller uses it: bindings, the licence check of Start, users.
    /// </summary>
    public class ServerCoreTests
    {
        private static IPEndPoint FreeEndPoint()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped so Bind can take that
            // port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var endPoint = (IPEndPoint)probe.LocalEndpoint;
            probe.Stop();
            return endPoint;
        }

        /// <summary>Hands the next connection to the port to the host, as a started listener would.</summary>
        private static int AcceptInto(ServerModuleHost host)
        {
            // Start refuses in these tests, so this listener accepts in its place.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                // Disposing the listening socket after one accept means each call serves exactly
                // one connection.
                using (listener.Server)
                    host.Accept(listener.AcceptSocket());
            });
            // The listener is already started, so a client may connect before the accept task
            // runs.
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void StartRefusesForTheLicenceWhileBindUnbindBindingsAndDisposeWork()
        {
            var endPoint = FreeEndPoint();
            var server = new TestServer();
            server.Bind(endPoint, FileServerProtocol.Sftp);
            server.Bind(endPoint, FileServerProtocol.Shell);

            // Both modules share the endpoint's one host; SCP's subsystem name is the shell's.
            Assert.Equal(2, server.Bindings.Count);
            Assert.Single(server.LockHosts());
            Assert.All(server.Bindings, b => Assert.Equal(endPoint, b.EndPoint));
            // Refused, and the bindings stay at two.
            Assert.Throws<InvalidOperationException>(() => server.Bind(endPoint, FileServerProtocol.Scp));
            Assert.Equal(2, server.Bindings.Count);

            // Keys and bindings are there: only the licence refuses, and nothing listens.
            var error = Assert.Throws<InvalidOperationException>(() => server.Start());
            Assert.Contains("license", error.Message);
            Assert.False(server.IsRunning);
            // Nothing listens on the endpoint, so the connect is refused.
            Assert.Throws<SocketException>(() => new TcpClient().Connect(endPoint));

            // The host stays while the other module is still bound to it.
            server.Unbind(server.Bindings.First().Module);
            Assert.Single(server.Bindings);
            Assert.Single(server.LockHosts());
            // Unbinding by endpoint removes every remaining module and then the host.
            server.Unbind(endPoint);
            Assert.Empty(server.Bindings);
            Assert.Empty(server.LockHosts());
            Assert.Throws<InvalidOperationException>(() => server.Unbind(endPoint));

            server.Dispose();
            // After Dispose, Bind throws ObjectDisposedException, while Start still reports the
            // licence.
            Assert.Throws<ObjectDisposedException>(() => server.Bind(endPoint, FileServerProtocol.Sftp));
            Assert.Contains("license", Assert.Throws<InvalidOperationException>(() => server.Start()).Message);
        }

        /// <summary>A shell module of its own shell process type, as a derived module makes it.</summary>
        private sealed class NamedShellModule : ShellModule
        {
            public NamedShellModule()
                : base("custom")
            {
            }
        }

        [Fact]
        public void HostMadeByBindGetsTheServersSshParameters()
        {
            using (var server = new TestServer().WithUser())
            {
                // Set before Bind, because the test checks that the host Bind creates carries it.
                server.Settings.SshParameters.KeyExchangeAlgorithms = SshKeyExchangeAlgorithm.DiffieHellmanGroupExchangeSHA256;
                var endPoint = FreeEndPoint();
                server.Bind(endPoint, FileServerProtocol.Sftp);
                server.Bind(endPoint, new NamedShellModule());

                // Both modules sit on one host, so the connection can reach either of them.
                int port = AcceptInto(server.LockHosts().Single());
                using (var client = new SshClient("127.0.0.1", port, "tester", "secret"))
                {
                    client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    client.Connect();
                    Assert.Equal("diffie-hellman-group-exchange-sha256", client.ConnectionInfo.CurrentKeyExchangeAlgorithm);

                    // A shell module that names its own process type still answers shell requests.
                    SshCommand pwd = client.CreateCommand("pwd");
                    pwd.CommandTimeout = TimeSpan.FromSeconds(10);
                    // The working directory is the user's root, and the output ends with a
                    // newline.
                    Assert.Equal("/\n", pwd.Execute());
                }
            }
        }

        [Fact]
        public void UserAddedThroughFileServerUsersIsTheOneServerLooksUp()
        {
            using (var server = new TestServer())
            {
                // Added as "Tester", found as "tester" and logged into as "TESTER", so the lookup
                // ignores case.
                FileServerUser user = server.Users.Add("Tester", "secret", server.Root);
                Assert.Same(user, ((Server)server).Users["tester"]);
                server.Bind(FreeEndPoint(), FileServerProtocol.Sftp);
                var host = server.LockHosts().Single();

                using (var client = new SftpClient("127.0.0.1", AcceptInto(host), "TESTER", "secret"))
                {
                    client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    client.Connect();
                    Assert.Same(user, server.Sessions.Single().User);
                }

                // A plain user added through the server's collection is listed as a FileServerUser.
                ((Server)server).Users.Add("plain", "secret");
                Assert.Contains(server.Users.ToArray(), u => u.Name == "plain");

                ((Server)server).Users.Remove(user);
                // Once the user is removed from the server's collection, the same name and
                // password no longer log in.
                using (var client = new SshClient("127.0.0.1", AcceptInto(host), "tester", "secret"))
                {
                    client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    Assert.Throws<SshAuthenticationException>(() => client.Connect());
                }
            }
        }
    }
}
