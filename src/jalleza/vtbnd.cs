/*
 * Runs the server side of SSH user authentication for one session: mxnls takes each authentication
 * packet, ProcessRequest sends a request to the none, password, keyboard-interactive or public-key
 * branch, and each branch answers through session.mamst with a success, failure, partial-success
 * or follow-up message. The user and service of the latest request choose an ISshAuthenticator
 * from the ISessionStarter. The fields remainingMethods, attemptsLeft and messageSent carry state
 * across packets. Keyboard-interactive runs through an IKeyboardInteractiveExchange, by default
 * the nested class, which asks for a password and then, if the user supplies a verifier, for a
 * code. Once a user is set, ilsdn hands the requested service to the session.
 */
using System;
using Rebex;
using Rebex.Net;
using System.Collections.Generic;
using Rebex.Net.Servers;
using SshException = Rebex.Net.Protocols.Ssh.SshException;

namespace jalleza
{
	/// <summary>
	/// mxnls returns false only after authenticatedUser is set and limvs is sent. True means more
	/// packets are expected, and fatal cases throw SshException.
	/// </summary>
	class vtbnd : UserAuthentication
	{
		private readonly SshServerSession session;
		private readonly ISessionStarter provider;
		private readonly bjsmv context;

		/// <summary>
		/// Sets the message sent to the client once before authentication.
		/// </summary>
		public void qlwhv(string value)
		{
			// Carriage returns are dropped and the text is trimmed, so "  Welcome\r\n" becomes
			// "Welcome\n", while null or all-whitespace input clears the banner and nothing is
			// sent.
			if (value != null)
			{
				value = value.Replace("\r", "").Trim();
			}

			if (string.IsNullOrEmpty(value))
			{
				this.bannerMessage = null;
			}
			else
			{
				this.bannerMessage = value + "\n";
			}
		}

		private ISshAuthenticator authenticationProvider;

		public override SshSessionService ilsdn()
		{
			// The service can only be started after one of the success paths has set
			// authenticatedUser.
			if (authenticatedUser == null)
			{
				throw new SshException(true, jwrva.nvufm, "Not authenticated yet.");
			}

			return session.zsaiu(serviceName, authenticatedUser);
		}

		public override string dwgun
		{
			get
			{
				return userName;
			}
		}


		public vtbnd(SshServerSession session, ISessionStarter provider, bjsmv context)
		{
			this.session = session;
			this.provider = provider;
			this.context = context;

			// A limit of zero or less means practically unlimited. With a limit of 3, the first
			// two rejected attempts send a failure and the third throws.
			this.attemptsLeft = session.sheal;
			if (attemptsLeft <= 0)
			{
				this.attemptsLeft = short.MaxValue;
			}
		}

		private string userName, serviceName;
		private List<string> remainingMethods;
		private umcaf authenticatedUser;
		/// <summary>
		/// Default keyboard-interactive exchange: one password prompt, followed by
		/// verification-code rounds while the authenticated FileServerUser supplies a verifier.
		/// </summary>
		private class PasswordInteractiveAuthentication : IKeyboardInteractiveExchange
		{
			private readonly ISshAuthenticator authenticationProvider;
			private readonly string serviceName;
			private readonly string userName;
			private bool prompted;
			private ycayd attempt;
			private Func<string, bool?> verifier;
			private IDictionary<string, object> properties;

			public PasswordInteractiveAuthentication(ISshAuthenticator authenticationProvider, string serviceName, string userName)
			{
				this.authenticationProvider = authenticationProvider;
				this.serviceName = serviceName;
				this.userName = userName;
			}

			void IKeyboardInteractiveExchange.fdrky(out string name, out string instruction, out string[] prompts, out bool[] echoes)
			{
				// While a verifier is pending, the prompt texts come from the user's property
				// dictionary, with fixed fallbacks and echo off unless "echo" is the boolean true.
				if (verifier != null)
				{
					name = this.GetProperty("name") as string ?? "";
					instruction = this.GetProperty("instruction") as string ?? "Verification code:";
					prompts = new string[] { this.GetProperty("prompt") as string ?? "Enter code:" };
					var echo = this.GetProperty("echo");
					echoes = new bool[] { echo is bool && (bool)echo };
				}
				else
				{
					// Nulls here mean there is nothing more to ask once the single password prompt
					// has been used.
					if (this.prompted)
					{
						// Password already asked for -- give up.
						name = null;
						instruction = null;
						prompts = null;
						echoes = null;
					}
					else
					{
						this.prompted = true;
						name = "";
						instruction = "";
						prompts = new string[] { "Password: " };
						// The new bool[1] array holds false, so the password is not echoed.
						echoes = new bool[1];
					}
				}
			}
			private object GetProperty(string name)
			{
				return properties != null && properties.TryGetValue(name, out object o) ? o : null;
			}

			ycayd IKeyboardInteractiveExchange.ihgpv()
			{
				// Returning null while a code is still pending makes ProcessInfoResponse send
				// another info request instead of finishing.
				if (this.verifier != null)
				{
					return null;
				}

				return this.attempt;
			}

			bool IKeyboardInteractiveExchange.yzxmx(string[] responses)
			{
				var currentVerifier = this.verifier;
				if (currentVerifier != null)
				{
					if (responses.Length != 1)
					{
						return false;
					}

					var code = responses[0];
					var result = currentVerifier.Invoke(code);
					// If the verifier returns true, the stored attempt becomes the result. If it
					// returns false, both the attempt and the verifier are dropped and the
					// response is rejected. If it returns null, the verifier is kept, the response
					// counts as accepted, and the code is asked for again.
					if (result == true)
					{
						this.verifier = null;
						return true;
					}
					else if (result == false)
					{
						this.attempt = null;
						this.verifier = null;
						return false;
					}

					return true;
				}

				// Only one password is accepted per exchange, and any later password response is
				// rejected.
				if (responses.Length != 1 || this.attempt != null)
				{
					return false;
				}

				var password = responses[0];
				this.attempt = this.authenticationProvider.cwqli(password);
				// A second factor applies only when the attempt's user resolves through tapjz to a
				// FileServerUser whose shqpk yields a verifier.
				if (this.attempt != null && this.attempt.spdol != null && this.attempt.spdol.tapjz() is FileServerUser fsu)
				{
					this.verifier = fsu.shqpk?.Invoke();
					if (this.verifier != null)
					{
						this.properties = fsu.himds;
					}
				}

				return this.attempt != null;
			}

			/// <summary>
			/// Clears everything so that a replaced exchange keeps no attempt or pending code.
			/// </summary>
			void IKeyboardInteractiveExchange.doytw()
			{
				this.attempt = null;
				this.verifier = null;
				this.properties = null;
			}
		}
		private bool messageSent;
		private int attemptsLeft;
		private string bannerMessage;

		public override bool mxnls(fpsfw type, SshBuffer reader)
		{
			switch (type)
			{
				case fpsfw.sydcj:
					{
						var data = new lwqrq(reader);
						return this.ProcessRequest(data);
					}

				case fpsfw.rbhyl:
					{
						// Info responses are only valid while an interactive exchange is open.
						// Otherwise control falls through to the protocol error.
						if (this.interactiveAuthentication != null)
						{
							var data = new shwhl(reader);
							return this.ProcessInfoResponse(data);
						}
					}
					break;
			}

			throw new SshException(true, jwrva.yypzu, "Unexpected packet.");
		}

		private bool ProcessRequest(lwqrq message)
		{
			// Restart authentication process if needed.
			var remote = this.session.miqio.eublm;
			// A new user or service restarts authentication with a fresh provider and method list.
			// Repeated requests for the same pair keep the list, so methods that have already
			// succeeded stay removed.
			if (this.userName != message.oisso || this.serviceName != message.nimkj)
			{
				this.authenticationProvider = this.provider.nzzba(this.session, remote, message.nimkj, message.oisso);
				if (this.authenticationProvider == null)
				{
					throw new SshException(true, jwrva.nvufm, "Authentication is not possible.");
				}

				this.userName = message.oisso;
				this.serviceName = message.nimkj;
				if (this.interactiveAuthentication != null)
				{
					this.interactiveAuthentication.doytw();
					this.interactiveAuthentication = null;
				}

				this.session.sggmq(LogLevel.Debug, "Starting authentication as '{0}' for '{1}'.", this.userName, this.serviceName);
				this.remainingMethods = new List<string>(this.authenticationProvider.ibkst());
			}

			// Check requested service.
			if (!this.authenticationProvider.gmcek())
			{
				throw new SshException(true, jwrva.nvlho, "Unsupported service.");
			}

			// Send the message, but only once.
			if (!this.messageSent)
			{
				if (this.bannerMessage != null)
				{
					var g = new anvqn(this.bannerMessage);
					this.session.mamst(g, null);
				}

				this.messageSent = true;
			}

			// Check served and supported method.
			var methodName = message.wpexi;
			// A method that is not offered, or has already been completed, is replaced by an empty
			// name before the branches are compared. A null name is kept for the RetryOrFail
			// branch at the end.
			if (methodName != null && !this.remainingMethods.Contains(methodName))
			{
				methodName = "";
			}

			// No authentication?
			if (methodName == ugrcx)
			{
				// Authentication without credentials succeeds only if the provider returns a user.
				// A refusal sends a failure without using up an attempt.
				this.authenticatedUser = this.authenticationProvider.xnotl();
				if (this.authenticatedUser == null)
				{
					this.SendFailure();
					return true;
				}

				this.session.mamst(new limvs(), null);
				return false;
			}

			// Password authentication?
			if (methodName == fkhxp)
			{
				var password = message.gdevr;

				// Password changed?
				if (message.byrpb != null)
				{
					var pwd = message.byrpb;
					// The new password replaces the old one for the check below only if the
					// provider accepted the change.
					if (!this.authenticationProvider.rjblo(password, pwd))
					{
						this.RetryOrFail();
						return true;
					}

					this.session.sggmq(LogLevel.Debug, "Password changed for '{0}'.", this.userName);

					password = pwd;
				}

				var attempt = this.authenticationProvider.cwqli(password);
				if (attempt == null)
				{
					this.session.sggmq(LogLevel.Debug, "Invalid password for '{0}'.", this.userName);

					// Retry
					this.RetryOrFail();
					return true;
				}

				// The method counts as done even on partial success, so khcqf(true, ...) lists
				// only the methods that still have to succeed.
				this.remainingMethods.Remove(fkhxp);
				if (attempt.ecnhz)
				{
					this.session.sggmq(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
					this.session.mamst(new khcqf(true, attempt.tbhsk), null);
					return true;
				}

				this.authenticatedUser = attempt.spdol;

				this.session.mamst(new limvs(), null);
				return false;
			}

			// Keyboard-interactive authentication?
			if (methodName == rqjzj)
			{
				this.interactiveAuthentication = this.authenticationProvider.hkyfr();
				if (this.interactiveAuthentication == null)
				{
					this.interactiveAuthentication = new PasswordInteractiveAuthentication(this.authenticationProvider, this.serviceName, this.userName);
				}

				this.SendInfoRequest();
				return true;
			}

			// Public-key authentication?
			if (methodName == urasm)
			{
				// Choose algorithm according to the SSH specification.
				var algorithm = SshPublicKey.rysnr(message.xnfyh);
				// Unsupported or unknown key algorithms answer with a plain failure and do not
				// decrease attemptsLeft.
				switch (algorithm)
				{
					case SshHostKeyAlgorithm.RSA:
					case SshHostKeyAlgorithm.DSS:
						break;

					case SshHostKeyAlgorithm.Certificate:
						break;

					case SshHostKeyAlgorithm.ED25519:
						if (!Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.EdDsa, "1.3.101.112", 0))
						{
							this.SendFailure();
							return true;
						}
						break;

					case SshHostKeyAlgorithm.ECDsaNistP256:
						if (!Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.2.840.10045.3.1.7", 0))
						{
							this.SendFailure();
							return true;
						}
						break;

					case SshHostKeyAlgorithm.ECDsaNistP384:
						if (!Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.34", 0))
						{
							this.SendFailure();
							return true;
						}
						break;

					case SshHostKeyAlgorithm.ECDsaNistP521:
						if (!Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.35", 0))
						{
							this.SendFailure();
							return true;
						}
						break;

					case SshHostKeyAlgorithm.ECDsaSecp256k1:
						if (!Rebex.Security.Cryptography.AsymmetricKeyAlgorithm.IsSupported(Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId.ECDsa, "1.3.132.0.10", 0))
						{
							this.SendFailure();
							return true;
						}
						break;

					default:
						this.SendFailure();
						return true;
				}

				var key = message.ubwcs;
				SshPublicKey requestKey;
				// Certificate keys are parsed with the algorithm name and must carry a
				// certificate. Plain keys must parse to the same algorithm the client named, or
				// the request is a protocol error.
				if (algorithm == SshHostKeyAlgorithm.Certificate)
				{
					requestKey = SshPublicKey.tolhu(key, message.xnfyh);
					if (requestKey?.GetCertificate() == null)
					{
						throw new SshException(true, jwrva.yypzu, "Unexpected key algorithm.");
					}
				}
				else
				{
					requestKey = new SshPublicKey(key);
					if (requestKey.KeyAlgorithm != algorithm)
					{
						throw new SshException(true, jwrva.yypzu, "Unexpected key algorithm.");
					}
				}

				// No signature means "key check only"
				var signature = message.poull;
				if (signature == null)
				{
					// A key that the provider accepts gets a zizds reply echoing the algorithm and
					// key blob, and the client then sends the same request with a signature.
					if (!this.authenticationProvider.nuoay(requestKey))
					{
						this.SendFailure();
						return true;
					}

					// Request a signature from the client.
					this.session.mamst(new zizds(message.xnfyh, key), null);
					return true;
				}

				// Create signature data.
				var w = new SshBuffer();
				// These fields are written in this order to rebuild the exact bytes the client
				// signed. Any change to order or content makes every signature check fail.
				w.wevyj(this.session.pokvs);
				w.zpmsz(50); // SSH_MSG_USERAUTH_REQUEST
				w.gufjw(this.userName);
				w.gufjw(this.serviceName);
				w.gufjw(message.wpexi);
				w.xhxwt(true);
				w.gufjw(message.xnfyh);
				w.wevyj(key);
				var signatureData = w.bzhuz();

				// Authenticate
				var attempt = this.authenticationProvider.qmfmt(requestKey, signatureData, signature, message.xnfyh);

				if (attempt == null)
				{
					this.session.sggmq(LogLevel.Debug, "Unable to authenticate '{0}' using a private key.", this.userName);

					// Retry
					this.RetryOrFail();
					return true;
				}

				this.remainingMethods.Remove(urasm);
				if (attempt.ecnhz)
				{
					this.session.sggmq(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);
					this.session.mamst(new khcqf(true, attempt.tbhsk), null);
					return true;
				}

				this.authenticatedUser = attempt.spdol;

				this.session.mamst(new limvs(), null);
				return false;
			}

			// No method given?
			if (methodName == null)
			{
				this.RetryOrFail();
				return true;
			}

			this.SendFailure();
			return true;
		}

		private void SendFailure()
		{
			// Lists the remaining methods without partial success. Unlike RetryOrFail, this does
			// not decrease attemptsLeft.
			this.session.mamst(new khcqf(false, this.remainingMethods.ToArray()), null);
		}

		void RetryOrFail()
		{
			// The counter is decremented before the test, so the request that brings it to zero
			// throws instead of sending a failure.
			if (--this.attemptsLeft <= 0)
			{
				throw new SshException(true, true, jwrva.nvufm, "Too many authentication attempts.");
			}

			this.SendFailure();
		}

		IKeyboardInteractiveExchange interactiveAuthentication;

		private bool ProcessInfoResponse(shwhl message)
		{
			// Check valid response.
			if (!this.interactiveAuthentication.yzxmx(message.xiyxz))
			{
				this.session.sggmq(LogLevel.Debug, "Response from '{0}' not accepted.", this.userName);

				// Retry
				this.RetryOrFail();
				return true;
			}

			// Check for end of challenges
			var authentication = this.interactiveAuthentication.ihgpv();
			// A null here means the exchange still has challenges, as with a pending verification
			// code.
			if (authentication == null)
			{
				this.SendInfoRequest();
				return true;
			}

			this.remainingMethods.Remove(rqjzj);
			if (authentication.ecnhz)
			{
				this.session.sggmq(LogLevel.Debug, "Partially authenticated '{0}'.", this.userName);

				this.session.mamst(new khcqf(true, authentication.tbhsk), null);
				return true;
			}

			this.authenticatedUser = authentication.spdol;
			this.session.mamst(new limvs(), null);

			return false;
		}

		private void SendInfoRequest()
		{
			// Sends whatever the exchange supplies, including the null fields that the default
			// exchange returns after its single prompt.
			this.interactiveAuthentication.fdrky(out string name, out string instruction, out string[] challenges, out bool[] echo);
			this.session.mamst(new rfrtz(name, instruction, challenges, echo), null);
		}
	}
}
