/*
 * Handles handshake messages that reach the client after the TLS 1.3 handshake has completed:
 * session tickets, post-handshake certificate requests, and key updates. Each handler chains its
 * steps through query clauses in the order listed, usually registering the message first. It ends
 * with a StateOutput that names this same state, so the connection stays connected. The handlers
 * share inherited state, chiefly applicationTrafficSecret, transcriptHash and
 * clientCertificateChain, and key updates replace the stored traffic secret in place.
 */
using System;
using System.Collections.Generic;
using Rebex;
using Rebex.Net;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.Handshake;
using Rebex.Net.Tls13.Proprietary.ConnectionInformation;
using Rebex.Net.Tls13.TlsProtocol;
using Rebex.Net.Tls13.Handshake.Extensions;
using Rebex.Net.Tls13.Handshake.Extensions.Client;
using Rebex.Net.Tls13.Utilities;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Net.Tls13.CryptoServices.PskKeyExchange;

namespace Rebex.Net.Tls13.Handshake.ConnectedState {
	internal class ClientConnectedState : MessageHandlerState {
		/// <summary>
		/// Text of the failure returned by CheckPostHandshakeAuthAllowed when a server asks for a
		/// certificate the client never offered to send.
		/// </summary>
		private const string postHandshakeAuthenticationNotAllowed = "Post-Handshake Authentication is not allowed. ClientHello does not contain post_handshake_auth extension.";
		private readonly CertificateService certificateService;
		private readonly ClientVerifyFinishedDataService clientVerifyFinishedDataService;
		private readonly KeyScheduleService keyScheduleService;
		private readonly PskSessionTicketService pskSessionTicketService;
		private readonly TlsConnectionInfo tlsConnectionInfo;

		/// <summary>
		/// Every service argument must be non-null; the base class is told this state is
		/// HandshakeState.Connected.
		/// </summary>
		public ClientConnectedState(
			HandshakeConnectionStateFactory handshakeConnectionStateFactory,
			MessageHandlerState previousState,
			HandshakeSerializer handshakeSerializer,
			KeyScheduleService keyScheduleService,
			CertificateService certificateService,
			ClientVerifyFinishedDataService clientVerifyFinishedDataService,
			PskSessionTicketService pskSessionTicketService,
			TlsConnectionInfo tlsConnectionInfo)
		: base(handshakeConnectionStateFactory, handshakeSerializer, previousState, HandshakeState.Connected) {
			if (keyScheduleService == null) {
				throw new ArgumentNullException("keyScheduleService");
			}
			if (certificateService == null) {
				throw new ArgumentNullException("certificateService");
			}
			if (clientVerifyFinishedDataService == null) {
				throw new ArgumentNullException("clientVerifyFinishedDataService");
			}
			if (pskSessionTicketService == null) {
				throw new ArgumentNullException("pskSessionTicketService");
			}
			if (tlsConnectionInfo == null) {
				throw new ArgumentNullException("tlsConnectionInfo");
			}

			this.keyScheduleService = keyScheduleService;
			this.certificateService = certificateService;
			this.clientVerifyFinishedDataService = clientVerifyFinishedDataService;
			this.pskSessionTicketService = pskSessionTicketService;
			this.tlsConnectionInfo = tlsConnectionInfo;
		}

		/// <summary>
		/// Produces no outgoing messages; the ticket only becomes a pre-shared key kept in the
		/// connection info.
		/// </summary>
		protected override Result<StateOutput> NewSessionTicketHandler(NewSessionTicket newSessionTicket) {
			return from registered in RegisterMessage(newSessionTicket)
				   from preSharedKey in StoreSessionTicket(newSessionTicket)
				   select new StateOutput(this);
		}

		protected override Result<StateOutput> CertificateRequestHandler(CertificateRequest certificateRequest) {
			// The certificate and Finished steps hash into a forked copy of the transcript, and
			// the fork is disposed when the method returns.
			using (var transcript = transcriptHash.GetValue().Fork()) {
				// Checks run before RegisterMessage, so a disallowed or malformed request is not
				// added to the transcript. SendCertificateAndVerify is given an empty candidate
				// chain list and every signature scheme, and both Send calls append to the same
				// outputs list, which is copied into the result. The chain that was actually sent
				// is recorded last.
				return from allowed in CheckPostHandshakeAuthAllowed()
					   from contextChecked in ClientAuthentication.ValidateRequestContext(certificateRequest)
					   from extensionsChecked in ClientAuthentication.ValidateExtensions(certificateRequest)
					   from registered in RegisterMessage(certificateRequest)
					   let outputs = new List<HandshakeOutput>()
					   let trafficSecret = applicationTrafficSecret.GetValue()
					   from clientCertificateChain in ClientAuthentication.SendCertificateAndVerify(
						   (Option<CertificateRequest>)certificateRequest,
						   FrozenArray<CertificateChain>.Empty,
						   trafficSecret,
						   TlsRole.IsClient,
						   outputs,
						   certificateService,
						   transcript,
						   this,
						   (FrozenArray<SignatureScheme>)SignatureSchemes.All,
						   (FrozenArray<SignatureScheme>)SignatureSchemes.All,
						   recordWriter)
					   from finishedOutputs in ClientAuthentication.SendFinished(
						   outputs,
						   TlsRole.IsClient,
						   clientVerifyFinishedDataService.ComputeVerifyData,
						   trafficSecret,
						   false,
						   transcript,
						   this)
					   from certificateHandled in HandleClientCertificate(clientCertificateChain)
					   select new StateOutput(this, (ReadOnlyList<HandshakeOutput>)outputs.ToArray());
			}
		}

		/// <summary>
		/// A reply is produced only when the peer asked for one; otherwise the output list is
		/// empty.
		/// </summary>
		protected override Result<StateOutput> KeyUpdateHandler(KeyUpdate keyUpdate) {
			return from checkedUpdate in CheckKeyUpdate(keyUpdate)
				   from registered in RegisterMessage(keyUpdate)
				   from response in HandleKeyUpdate(keyUpdate)
				   select new StateOutput(this, response.HasValue ? (ReadOnlyList<HandshakeOutput>)response.GetValue() : ReadOnlyList.Empty<HandshakeOutput>());
		}

		/// <summary>
		/// A locally started update sends UpdateRequested, and the outgoing message carries a clone
		/// of the sending secret.
		/// </summary>
		protected override Result<StateOutput> InitiateKeyUpdateHandler(InitiateKeyUpdate initiateKeyUpdate) {
			return from registered in RegisterMessage(initiateKeyUpdate)
				   from keyUpdate in CreateKeyUpdateRequest()
				   from secret in UpdateSendingSecret()
				   select new StateOutput(this, (ReadOnlyList<HandshakeOutput>)new HandshakeOutput(keyUpdate, (Option<TrafficSecret>)secret.Clone(), false, TlsRole.IsClient));
		}

		private Result<KeyUpdate> CreateKeyUpdateRequest() {
			// The message is created here, so it is verified and registered like an incoming one
			// before it is sent.
			return from keyUpdate in ResultExtensions.Success(new KeyUpdate(KeyUpdateRequest.UpdateRequested))
				   from verified in VerifyMessage(keyUpdate)
				   from registered in RegisterMessage(keyUpdate)
				   select keyUpdate;
		}

		private Result<TrafficSecret> UpdateSendingSecret() {
			// The secret is read before the field is replaced, so the returned value is the one in
			// use before the update.
			Option<TrafficSecret> nextSecret = GetTrafficSecret(KeyScheduleType.Application);
			TrafficSecret secret = nextSecret.GetValue();
			applicationTrafficSecret = (Option<TrafficSecret>)keyScheduleService.UpdateSendingTrafficSecret(secret);
			return (Result<TrafficSecret>)secret;
		}

		private Result<PreSharedKey> StoreSessionTicket(NewSessionTicket newSessionTicket) {
			// The key is built from the ticket, the current application secret and the negotiated
			// suite. Each new ticket overwrites the connection info's previous PreSharedKey, so
			// only the latest ticket is kept.
			PreSharedKey preSharedKey = pskSessionTicketService.CreatePreSharedKey(newSessionTicket.GetTicket(), applicationTrafficSecret.GetValue(), negotiatedCipherSuite);
			tlsConnectionInfo.PreSharedKey = preSharedKey;
			return (Result<PreSharedKey>)preSharedKey;
		}

		private Result<Unit> CheckPostHandshakeAuthAllowed() {
			// postHandshakeAuthAllowed is inherited state; the message text says it corresponds to
			// the post_handshake_auth extension in ClientHello.
			if (!postHandshakeAuthAllowed) {
				return (Result<Unit>)Failure.Create("ClientConnectedState/checkPostHandshakeAuthAllowed - " + postHandshakeAuthenticationNotAllowed);
			}

			return (Result<Unit>)Unit.Value;
		}

		private Result<Option<HandshakeOutput>> HandleKeyUpdate(KeyUpdate keyUpdate) {
			// Any request value other than UpdateRequested only advances the receiving key and
			// sends nothing back.
			if (keyUpdate.Request != KeyUpdateRequest.UpdateRequested) {
				return (Result<Option<HandshakeOutput>>)UpdateReceivingSecret();
			}

			return ResultExtensions.Select(RespondToKeyUpdate(), Option.Some<HandshakeOutput>);
		}

		/// <summary>
		/// The returned None means there is no message to send.
		/// </summary>
		private Option<HandshakeOutput> UpdateReceivingSecret() {
			Option<TrafficSecret> nextSecret = GetTrafficSecret(KeyScheduleType.Application);
			TrafficSecret secret = nextSecret.GetValue();
			applicationTrafficSecret = (Option<TrafficSecret>)keyScheduleService.UpdateReceivingTrafficSecret(secret);
			return Option<HandshakeOutput>.None;
		}

		/// <summary>
		/// The reply uses UpdateNotRequested, so the peer does not answer it with another update.
		/// </summary>
		private Result<HandshakeOutput> RespondToKeyUpdate() {
			// The reply is packaged with a clone of the pre-update secret and both flags set to
			// true.
			return from secret in UpdateTrafficSecrets()
				   let keyUpdate = new KeyUpdate(KeyUpdateRequest.UpdateNotRequested)
				   from verified in VerifyMessage(keyUpdate)
				   from registered in RegisterMessage(keyUpdate)
				   select new HandshakeOutput(keyUpdate, (Option<TrafficSecret>)secret.Clone(), true, true);
		}

		private Result<TrafficSecret> UpdateTrafficSecrets() {
			// nextSecret is captured before the Map replaces the field, so the secret returned is
			// the pre-update one. If the field is None, Map leaves it None.
			Option<TrafficSecret> nextSecret = GetTrafficSecret(KeyScheduleType.Application);
			applicationTrafficSecret = OptionExtensions.Map(applicationTrafficSecret, secret => keyScheduleService.DeriveNextTrafficSecret(secret));
			return (Result<TrafficSecret>)nextSecret.GetValue();
		}

		private static Result<Unit> CheckKeyUpdate(KeyUpdate keyUpdate) {
			// Performs no checks and succeeds for any KeyUpdate.
			return (Result<Unit>)Unit.Value;
		}

		private Result<Unit> HandleClientCertificate(Option<CertificateChain> certificateChain) {
			// An empty chain means no certificate was sent, so the connection info is left
			// unchanged.
			if (certificateChain.IsEmpty) {
				return (Result<Unit>)Unit.Value;
			}

			CertificateChain chain = certificateChain.GetValue();
			// The field, the connection info and the caller each hold their own duplicate, so no
			// chain instance is shared between them.
			clientCertificateChain = (Option<CertificateChain>)chain.Duplicate();

			Option<CertificateChain> currentChain = OptionExtensions.Map(clientCertificateChain, it => it.Duplicate());
			Option<ClientCertificateInfo> previousInfo = tlsConnectionInfo.ClientCertificate;
			// The chain of the previous ClientCertificateInfo, if there was one, is carried over.
			// The info therefore records both the new chain and the one it replaced.
			Option<CertificateChain> previousChain = OptionExtensions.Flatten(OptionExtensions.Map(previousInfo, it => it.CertificateChain));

			tlsConnectionInfo.ClientCertificate = (Option<ClientCertificateInfo>)new ClientCertificateInfo(currentChain, previousChain);

			return (Result<Unit>)Unit.Value;
		}
	}
}
