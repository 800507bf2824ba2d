using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rebex.Internal;
using Rebex.Net;
using Rebex.Net.Servers;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Security;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The login methods through vtbnd and AuthenticationRequestHooks: public key with an Authentication handler,
    /// PreAuthentication, two-step login and keyboard-interactive with the MFA code prompt.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Each call makes a new 2048-bit key, so a second call never shares a public key with an
        /// earlier one.
        /// </summary>
        private static PrivateKeyFile NewKey()
        {
            using (var rsa = RSA.Create(2048))
            {
                return new PrivateKeyFile(new MemoryStream(Encoding.ASCII.GetBytes(rsa.ExportRSAPrivateKeyPem())));
            }
        }

        /// <summary>The SSH public key blob of an SSH.NET key, as the server sees it in AuthenticationEventArgs.Key.</summary>
        private static byte[] Blob(PrivateKeyFile key)
        {
            // The first host key algorithm's Data is the public key blob, which the Authentication
            // handler compares byte for byte with e.Key.GetPublicKey().
            return key.HostKeyAlgorithms.First().Data;
        }

        /// <summary>A key that shows the public key of one key and signs with another.</summary>
        private sealed class ForgedKey : HostAlgorithm, IPrivateKeySource
        {
            private readonly HostAlgorithm shown, signer;

            /// <summary>
            /// The algorithm name comes from the shown key, so the announced name matches the blob
            /// the server sees.
            /// </summary>
            public ForgedKey(PrivateKeyFile shown, PrivateKeyFile signer)
                : base(shown.HostKeyAlgorithms.First().Name)
            {
                this.shown = shown.HostKeyAlgorithms.First();
                this.signer = signer.HostKeyAlgorithms.First();
            }

            /// <summary>
            /// It lists only itself, so the authentication method takes its blob from Data and its
            /// signature from Sign here.
            /// </summary>
            public IReadOnlyCollection<HostAlgorithm> HostKeyAlgorithms => new[] { this };

            public override byte[] Data => shown.Data;

            public override byte[] Sign(byte[] data) => signer.Sign(data);

            /// <summary>
            /// Returns true for any input, so no check on this side keeps the forged signature from
            /// being sent; refusing it is left to the server.
            /// </summary>
            public override bool VerifySignature(byte[] data, byte[] signature) => true;
        }

        /// <summary>
        /// Only an authentication failure gives false; any other exception escapes and fails the
        /// test. The listing shows the session really works after login.
        /// </summary>
        private static bool Login(TestServer server, params AuthenticationMethod[] methods)
        {
            var info = new ConnectionInfo("127.0.0.1", server.Port, "tester", methods) { Timeout = TimeSpan.FromSeconds(20) };
            using (var client = new SftpClient(info))
            {
                try
                {
                    client.Connect();
                }
                catch (SshAuthenticationException)
                {
                    return false;
                }
                client.ListDirectory("/").ToList();
                return true;
            }
        }

        [Fact]
        public void PublicKeyAcceptedByHandlerLogsInAndOtherKeyOrForgedSignatureIsRefused()
        {
            var known = NewKey();
            using (var server = new TestServer())
            {
                var user = server.Users.Add("tester", "secret", server.Root);
                server.Settings.AllowedAuthenticationMethods = AuthenticationMethods.PublicKey;
                server.Authentication += (sender, e) =>
                {
                    // e.Key is null when the request carries no public key, and then the request
                    // is rejected.
                    if (e.Key != null && e.Key.GetPublicKey().SequenceEqual(Blob(known)))
                        e.Accept(user);
                    else
                        e.Reject();
                };
                server.Listen(FileServerProtocol.Sftp);

                Assert.True(Login(server, new PrivateKeyAuthenticationMethod("tester", known)));
                // A fresh key's blob never matches the known one, so the handler rejects it.
                Assert.False(Login(server, new PrivateKeyAuthenticationMethod("tester", NewKey())));
                // The accepted key with a signature made by another key is refused.
                Assert.False(Login(server, new PrivateKeyAuthenticationMethod("tester", new ForgedKey(known, NewKey()))));
            }
        }

        [Fact]
        public void PreAuthenticationOfferingOnlyPublicKeyMakesPasswordLoginFail()
        {
            using (var server = new TestServer().WithUser())
            {
                server.Settings.AllowedAuthenticationMethods = AuthenticationMethods.Password | AuthenticationMethods.PublicKey;
                // Narrows the offered methods to public key even though the settings also allow
                // password.
                server.PreAuthentication += (sender, e) => e.Accept(AuthenticationMethods.PublicKey);
                server.Listen(FileServerProtocol.Sftp);

                Assert.False(Login(server, new PasswordAuthenticationMethod("tester", "secret")));
            }
        }

        [Fact]
        public void PreAuthenticationAcceptWithoutAuthenticationLogsIn()
        {
            using (var server = new TestServer())
            {
                var user = server.Users.Add("tester", "secret", server.Root);
                // The user is accepted before any method runs, so the "none" method is enough to
                // log in.
                server.PreAuthentication += (sender, e) => e.AcceptWithoutAuthentication(user);
                server.Listen(FileServerProtocol.Sftp);

                Assert.True(Login(server, new NoneAuthenticationMethod("tester")));
            }
        }

        [Fact]
        public void AcceptPartiallyThenPasswordLogsIn()
        {
            var known = NewKey();
            using (var server = new TestServer())
            {
                var user = server.Users.Add("tester", "secret", server.Root);
                server.Settings.AllowedAuthenticationMethods = AuthenticationMethods.Password | AuthenticationMethods.PublicKey;
                var steps = new List<string>();
                server.Authentication += (sender, e) =>
                {
                    // Records which kind of request each handler call carried.
                    steps.Add(e.Key != null ? "key" : "password");
                    // A key only ever earns a partial accept, and a password is accepted only
                    // after that. A password on its own is never accepted.
                    if (e.Key != null && !e.PartiallyAccepted)
                        e.AcceptPartially();
                    else if (e.Password == "secret" && e.PartiallyAccepted)
                        e.Accept(user);
                };
                server.Listen(FileServerProtocol.Sftp);

                // The key alone is not enough: the client is told to go on with a password.
                Assert.False(Login(server, new PrivateKeyAuthenticationMethod("tester", known)));
                // Cleared so the check below sees only the second login.
                steps.Clear();
                Assert.True(Login(server, new PrivateKeyAuthenticationMethod("tester", known), new PasswordAuthenticationMethod("tester", "secret")));
                // The last call was the password one, so the key came first and the password
                // finished the login.
                Assert.Equal("password", steps.Last());
            }
        }

        [Theory]
        [InlineData("secret", "123456", true)]
        [InlineData("secret", "000000", false)]
        [InlineData("wrong", null, false)]
        public void KeyboardInteractiveWithMfaCode(string password, string code, bool loggedIn)
        {
            using (var server = new TestServer())
            {
                var user = server.Users.Add("tester", "secret", server.Root);
                ((IUserOptions)user).SetOption("GetMfaProviderFunc", new Func<Func<string, bool?>>(() => c => c == "123456"));
                ((IUserOptions)user).SetOption("MfaOptions", new Dictionary<string, object> { { "prompt", "Code: " } });
                // The options above make the server ask for a code after the password, and the
                // check accepts only "123456".
                server.Listen(FileServerProtocol.Sftp);

                var prompts = new List<string>();
                var method = new KeyboardInteractiveAuthenticationMethod("tester");
                method.AuthenticationPrompt += (sender, e) =>
                {
                    foreach (var prompt in e.Prompts)
                    {
                        prompts.Add(prompt.Request);
                        // Answers by prompt text: the code prompt gets the code and every other
                        // prompt gets the password.
                        prompt.Response = prompt.Request == "Code: " ? code : password;
                    }
                };

                Assert.Equal(loggedIn, Login(server, method));
                Assert.Equal("Password: ", prompts[0]);
                // Only the wrong-password case has a null code, and there the code prompt never
                // comes.
                Assert.Equal(code != null, prompts.Contains("Code: "));
            }
        }
    }
}
