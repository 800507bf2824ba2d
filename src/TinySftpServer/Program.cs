using System;
using System.IO;
using System.Threading;
using Rebex;
using Rebex.Net;
using Rebex.Net.Servers;

namespace TinySftpServer
{
    /// <summary>
    /// Starts a file server: Program [port] [user] [password] [root folder] [host key file].
    /// </summary>
    internal static class Program
    {
        public static int Main(string[] args)
        {
            // Arguments are positional, so giving a later one requires all earlier ones. A
            // non-numeric port makes int.Parse throw before anything starts.
            int port = args.Length > 0 ? int.Parse(args[0]) : 2222;
            string userName = args.Length > 1 ? args[1] : "tester";
            string password = args.Length > 2 ? args[2] : "secret";
            // The root is resolved against the working directory at start, so it stays fixed if
            // that directory changes later.
            string root = Path.GetFullPath(args.Length > 3 ? args[3] : "data");
            string keyFile = args.Length > 4 ? args[4] : "server-key.pem";

            // The host key is kept in its file, so that it stays the same across starts.
            SshPrivateKey key;
            if (File.Exists(keyFile))
            {
                key = new SshPrivateKey(keyFile);
            }
            else
            {
                key = SshPrivateKey.Generate(SshHostKeyAlgorithm.RSA, 2048);
                // The key is saved before the server starts, so even a failed start leaves the
                // same key for the next run.
                key.Save(keyFile, SshPrivateKeyFormat.Pkcs8);
            }
            Directory.CreateDirectory(root);

            using (var server = new FileServer())
            {
                server.Keys.Add(key);
                server.Users.Add(userName, password, root);
                server.Bind(port, FileServerProtocol.Sftp);
                server.Bind(port, FileServerProtocol.Shell);
                server.Bind(port, FileServerProtocol.Tunneling);
                server.LogWriter = new ConsoleLogWriter(LogLevel.Info);
                try
                {
                    server.Start();
                }
                catch (InvalidOperationException ex)
                {
                    Console.Error.WriteLine("The server cannot start: " + ex.Message);
                    return 1;
                }

                var stop = new ManualResetEvent(false);
                // Cancelling the default exit lets Stop run and lets the using block dispose the
                // server.
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                // The thread is background, so while blocked in ReadLine it cannot keep the
                // process alive. End of input also stops the server.
                new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
                Console.WriteLine("Listening on port " + port + "; press Enter or Ctrl+C to stop.");
                stop.WaitOne();
                server.Stop();
            }
            return 0;
        }
    }
}
