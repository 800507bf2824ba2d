using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rebex.Net;
using Rebex.Net.Servers;
using Rebex.Net.Servers.Core;

namespace Security.Tests
{
    /// <summary>
    /// A FileServer whose module host gets the sockets that the test accepts on 127.0.0.1:
    /// Start() refuses (no licence exists), so tests begin behind the check through the public
    /// ServerModuleHost.Accept.
    /// </summary>
    internal sealed class TestServer : FileServer, IDisposable
    {
        private static readonly Lazy<SshPrivateKey> HostKey = new Lazy<SshPrivateKey>(() => SshPrivateKey.Generate(SshHostKeyAlgorithm.RSA, 2048));

        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private ServerModuleHost host;

        public TestServer()
        {
            Keys.Add(HostKey.Value);
            Root = Path.Combine(Path.GetTempPath(), "sftp-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        /// <summary>The physical root folder of the test user.</summary>
        public string Root { get; }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Creates a module host for the protocols and starts accepting connections for it.</summary>
        public TestServer Listen(params FileServerProtocol[] protocols)
        {
            host = CreateModuleHost(protocols);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return this;
        }

        /// <summary>Adds the user "tester" with password "secret" rooted at <see cref="Root"/>.</summary>
        public TestServer WithUser()
        {
            Users.Add("tester", "secret", Root);
            return this;
        }

        private void AcceptLoop()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                host.Accept(socket);
            }
        }

        /// <summary>Stops accepting, disposes the server and deletes the root folder.</summary>
        public new void Dispose()
        {
            listener.Stop();
            base.Dispose();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
