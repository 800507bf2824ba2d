using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using TinySftpServer;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The program's start: it sets up the key file and the root folder, then Start() refuses
    /// because no licence exists, and the program reports it and fails. A second start keeps
    /// the saved host key.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void StartCreatesKeyAndRootThenReportsLicenceRefusal()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string folder = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string root = Path.Combine(folder, "data");
            string keyFile = Path.Combine(folder, "server-key.pem");
            TextWriter error = Console.Error;
            var output = new StringWriter();
            try
            {
                Console.SetError(output);
                int code = Program.Main(new[] { port.ToString(), "tester", "secret", root, keyFile });

                Assert.NotEqual(0, code);
                Assert.Contains("license", output.ToString());
                Assert.True(Directory.Exists(root));
                Assert.Equal(Rebex.Net.SshHostKeyAlgorithm.RSA, new Rebex.Net.SshPrivateKey(keyFile).KeyAlgorithm);

                // A second start loads the saved key instead of making a new one.
                string saved = File.ReadAllText(keyFile);
                Assert.NotEqual(0, Program.Main(new[] { port.ToString(), "tester", "secret", root, keyFile }));
                Assert.Equal(saved, File.ReadAllText(keyFile));
            }
            finally
            {
                Console.SetError(error);
                Directory.Delete(folder, true);
            }
        }
    }
}
