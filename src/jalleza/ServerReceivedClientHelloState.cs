/*
 * Checks a received ClientHello against the TLS 1.3 rules and the server's configuration, then
 * chooses the handshake's next step. The rules cover the legacy fields, supported versions, SNI,
 * ALPN, PSK tickets, cipher suite, named group and signature algorithms. ejdof runs these checks
 * in a fixed order, carrying an anonymous record that grows with each selected value. Its results
 * then go either into a HelloRetryRequest or into a vvose parameter set for the state built with
 * xhpwh.axjfu. bnweq links the two passes: a HelloRetryRequest already recorded there pins the
 * cipher suite and forbids a second retry.
 */
namespace jalleza
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Handshake state built with xhpwh.ufuve; ejdof is where the ClientHello is judged.
	/// </summary>
	internal class ServerReceivedClientHelloState : ksfhz
	{
		private const string SupportedVersionsCountMessage = "SupportedVersions extension - invalid number of extensions (expected 1).";
		private const string SupportedVersionsInvalidMessage = "SupportedVersions extension - SupportedVersions does not have valid Versions property.";
		private const string SupportedVersionsTls13Message = "SupportedVersions extension - expected Tls13 version.";
		public const string fuawm = "No common cipher suite found.";
		public const string qywah = "(Updated second) ClientHello does not contain cipher suite selected by the HelloRetryRequest message.";
		public const string ljpuf = "No common named group found.";
		public const string vmnua = "No common signature algorithms.";
		private const string KeyShareCountMessage = "KeyShare extension - invalid number of extensions (expected 1).";
		private const string SupportedGroupsCountMessage = "SupportedGroups (named group) extension - invalid number of extensions (expected 1).";
		private const string SupportedGroupsWithKeyShareMessage = "SupportedGroups (named group) extension - invalid number of extensions (expected 1 because Key Share Extension is not empty).";
		private const string SignatureAlgorithmsCountMessage = "Signature algorithms extension - invalid number of extensions (expected 1).";
		private const string LegacyCompressionMessage = "ClientHello.LegacyCompressionMethods must contain exactly one byte, set to zero.";
		private const string PresharedKeyLastMessage = "PresharedKey must be the last extension in the ClientHello.";
		private const string PskModesCountMessage = "PresharedKey exchange modes extension  - invalid number of extensions (expected 1 beacuse PresharedKeyExtension is present).";
		private const string LegacyVersionMessage = "The ClientHello legacy_version field must be set to 0x0303 (TLS 1.2).";
		private const string AlpnEmptyMessage = "Application-Layer Protocol Negotiation extension (ALPN) - empty extension data is not allowed.";
		private const string SniEmptyMessage = "Server Name Indication extension (SNI) - empty extension data is not allowed.";
		private const string SniUniqueMessage = "Server Name Indication extension - server name types shall be unique.";
		private const string InvalidKeyShareMessage = "KeyShare extension - invalid client key share (public key).";

		private const qirzk Tls13Version = (qirzk)0x0304;
		private const bqrsw ServerHelloMessage = (bqrsw)2;

		/// <summary>
		/// Pairs the chosen named group with the client's one matching llidg key share entry.
		/// PresharedKey is empty when the client sent no share for the group.
		/// </summary>
		private struct NamedGroupAndPresharedKey
		{
			private hbjdx? m_namedGroup;
			private fgfsd<llidg> m_presharedKey;
			public NamedGroupAndPresharedKey(hbjdx? namedGroup, fgfsd<llidg> presharedKey)
			{
				// Assigning default first gives every field a definite value, so the property
				// setters below may be called inside the struct constructor.
				this = default(NamedGroupAndPresharedKey);
				NamedGroup = namedGroup;
				PresharedKey = presharedKey;
			}
			public hbjdx? NamedGroup
			{
				get
				{
					return this.m_namedGroup;
				}
				private set
				{
					this.m_namedGroup = value;
				}
			}
			public fgfsd<llidg> PresharedKey
			{
				get
				{
					return this.m_presharedKey;
				}
				private set
				{
					this.m_presharedKey = value;
				}
			}
		}

		private readonly uoyvo m_hashServiceProvider;
		private readonly kgxhi m_pskSessionTicketService;
		private readonly xiiea m_clientHelloNotifyService;
		/// <summary>
		/// Used in SelectNamedGroup to check that the client's key share is acceptable for its
		/// group.
		/// </summary>
		private readonly xplqq m_keyPairGenerator;

		/// <summary>
		/// Three services are checked for null here; keyPairGenerator is stored as given.
		/// </summary>
		public ServerReceivedClientHelloState(
			hppih handshakeConnectionStateFactory,
			tzkix messageSerializer,
			ksfhz previousState,
			uoyvo hashServiceProvider,
			kgxhi serverPskSessionTicketService,
			xiiea clientHelloNotifyService,
			xplqq keyPairGenerator)
			: base(
				handshakeConnectionStateFactory, messageSerializer, previousState,
				xhpwh.ufuve)
		{
			if (hashServiceProvider == null)
			{
				throw new ArgumentNullException("hashServiceProvider");
			}

			if (serverPskSessionTicketService == null)
			{
				throw new ArgumentNullException("serverPskSessionTicketService");
			}

			if (clientHelloNotifyService == null)
			{
				throw new ArgumentNullException("clientHelloNotifyService");
			}

			this.m_hashServiceProvider = hashServiceProvider;
			this.m_pskSessionTicketService = serverPskSessionTicketService;
			this.m_clientHelloNotifyService = clientHelloNotifyService;
			this.m_keyPairGenerator = keyPairGenerator;
		}

		protected override skwur<vzbal> oxion(tgodw message)
		{
			// The base result is kept as operation, and kvape.iwipu() is passed to ynzcq; the
			// final value is ynzcq's result.
			var withClientHello = rgntq.tvmil(base.oxion(message), operation => new { operation, clientHello = kvape.iwipu() });
			return rgntq.nijzc(withClientHello, x => ynzcq(x.clientHello), (x, result) => result);
		}

		protected override skwur<vzbal> ejdof(pyipi clientHello)
		{
			// Legacy version comes first, then supported_versions, so only the negotiated version
			// (Tls13Version) is carried forward.
			var withVersion = rgntq.nijzc(CheckLegacyVersion(clientHello), legacyVersion => CheckSupportedVersionExtension(clientHello), (legacyVersion, version) => new { legacyVersion, version });
			var withCompression = rgntq.nijzc(withVersion, x => CheckLegacyCompression(clientHello), (x, compression) => x);
			var withServerName = rgntq.nijzc(withCompression, x => ParseSniExtension(clientHello), (x, serverName) => new { x.version, serverName });
			var withAlpn = rgntq.nijzc(withServerName, x => ParseAlpnExtension(clientHello), (x, alpn) => new { x.version, x.serverName, alpn });
			var withSettings = rgntq.tvmil(withAlpn, x => new { x.version, x.serverName, x.alpn, settings = quywv<lxgoc>(bqrsw.mjxnm).iwipu() });
			var withConfiguration = rgntq.tvmil(withSettings, x => new { x.version, x.serverName, x.alpn, x.settings, configuration = x.settings.dqefa });
			// The cipher suite is chosen before the PSK because the PSK lookup filters tickets by
			// the suite's hashing algorithm.
			var withCipherSuite = rgntq.nijzc(withConfiguration, x => SelectCipherSuite(clientHello, x.configuration),
				(x, cipherSuite) => new { x.version, x.serverName, x.alpn, x.settings, x.configuration, cipherSuite });
			// A ticket is considered only when SNI was parsed, because its stored server names
			// must overlap the client's.
			var withPsk = rgntq.nijzc(withCipherSuite, x => TrySelectPskSessionTicket(clientHello, x.cipherSuite, x.serverName),
				(x, psk) => new { x.version, x.serverName, x.alpn, x.settings, x.configuration, x.cipherSuite, psk });
			// The named group step depends on the PSK: a ClientHello without supported_groups
			// passes only when a PSK is present and its jbyrp.vjdoj() holds.
			var withNamedGroup = rgntq.nijzc(withPsk, x => SelectNamedGroup(clientHello, x.configuration, x.psk, m_keyPairGenerator),
				(x, namedGroup) => new { x.version, x.serverName, x.alpn, x.settings, x.configuration, x.cipherSuite, x.psk, namedGroup });
			var withSignatureAlgorithms = rgntq.nijzc(withNamedGroup, x => CheckSignatureAlgorithmsExtension(clientHello, x.configuration),
				(x, signatureAlgorithms) => new { x.version, x.serverName, x.alpn, x.settings, x.configuration, x.cipherSuite, x.psk, x.namedGroup, signatureAlgorithms });
			// configuration drops out of the record here; later steps need only settings.
			var withCertificateAlgorithms = rgntq.nijzc(withSignatureAlgorithms, x => CheckCertificateSignatureAlgorithmsExtension(clientHello, x.configuration, x.signatureAlgorithms),
				(x, certificateSignatureAlgorithms) => new { x.version, x.serverName, x.alpn, x.settings, x.cipherSuite, x.psk, x.namedGroup, x.signatureAlgorithms, certificateSignatureAlgorithms });
			// The retry flag is computed once and drives both the log text and the branch in
			// CreateHandshakeOperation.
			var withRetryFlag = rgntq.tvmil(withCertificateAlgorithms,
				x => new { x.version, x.serverName, x.alpn, x.settings, x.cipherSuite, x.psk, x.namedGroup, x.signatureAlgorithms, x.certificateSignatureAlgorithms, helloRetryRequired = IsHelloRetryRequired(x.namedGroup, x.psk) });
			var withLog = rgntq.tvmil(withRetryFlag, x =>
			{
				LogNegotiation(x.helloRetryRequired, x.version, x.namedGroup, x.cipherSuite, x.psk);
				return x;
			});
			return rgntq.nijzc(withLog,
				x => CreateHandshakeOperation(clientHello, x.version, x.cipherSuite, x.namedGroup, x.psk, x.signatureAlgorithms, x.certificateSignatureAlgorithms, x.settings, x.serverName, x.alpn, x.helloRetryRequired),
				(x, operation) => operation);
		}

		/// <summary>
		/// A missing SNI extension is not an error and yields nlaop.dwdzr. A present one must list
		/// at least one name, and its name types must be unique (hdexp).
		/// </summary>
		private static skwur<fgfsd<tlegj>> ParseSniExtension(pyipi clientHello)
		{
			fgfsd<xznkx> extension = clientHello.rckuo(noxfr.rubqi);
			if (extension.wvusl)
			{
				return (skwur<fgfsd<tlegj>>)nlaop.dwdzr<tlegj>();
			}
			tlegj serverNames = extension.iwipu().vipvh<tlegj>();
			if (serverNames.shkuv())
			{
				return (skwur<fgfsd<tlegj>>)zmviz.tgdpt("ServerReceivedClientHelloState/parseSniExtension - " + SniEmptyMessage);
			}
			if (!serverNames.hdexp)
			{
				return (skwur<fgfsd<tlegj>>)zmviz.tgdpt("ServerReceivedClientHelloState/parseSniExtension - " + SniUniqueMessage);
			}
			return (skwur<fgfsd<tlegj>>)nlaop.qndnk<tlegj>(serverNames);
		}

		/// <summary>
		/// A missing ALPN extension yields fgfsd.qpudl. A present one fails when awzro is false or
		/// its protocol list enrwt is empty.
		/// </summary>
		private static skwur<fgfsd<xexfo>> ParseAlpnExtension(pyipi clientHello)
		{
			fgfsd<xznkx> extension = clientHello.rckuo(noxfr.cvydg);
			if (extension.wvusl)
			{
				return (skwur<fgfsd<xexfo>>)fgfsd<xexfo>.qpudl;
			}
			xexfo alpn = extension.iwipu().vipvh<xexfo>();
			if (!alpn.awzro || alpn.enrwt.ewrwk)
			{
				return (skwur<fgfsd<xexfo>>)zmviz.tgdpt("ServerReceivedClientHelloState/parseAlpnExtension - " + AlpnEmptyMessage);
			}
			return (skwur<fgfsd<xexfo>>)nlaop.qndnk<xexfo>(alpn);
		}

		/// <summary>
		/// Always returns vzkem.aaxnw, so it only writes log entries. A retry logs a single line;
		/// otherwise the version, group and suite are logged, followed by PSK details.
		/// </summary>
		private vzkem LogNegotiation(bool helloRetryRequired, qirzk version, NamedGroupAndPresharedKey namedGroup, Rebex.Net.Tls13.StandardCipherSuite cipherSuite, fgfsd<rfnyo> psk)
		{
			if (helloRetryRequired)
			{
				erbbf.olwlg(Rebex.LogLevel.Info, "TLS", "Sending Hello Retry Request.");
				return vzkem.aaxnw;
			}
			zjooi.qfxwy(erbbf, Rebex.LogLevel.Info, "TLS", "Negotiating {0}, {1}, {2}.", new object[]
			{
				sfwow.ulcqe(version),
				sfwow.ncmzl(namedGroup.NamedGroup),
				sfwow.jqapz(cipherSuite)
			});
			if (!psk.hzeyb)
			{
				return vzkem.aaxnw;
			}
			fgfsd<llidg> keyShare = namedGroup.PresharedKey;
			// The mode is pambd when a client key share was kept alongside the PSK, and hbiwx when
			// the PSK is used without one.
			iufdx mode = keyShare.hzeyb ? iufdx.pambd : iufdx.hbiwx;
			zjooi.fpoxs(erbbf, Rebex.LogLevel.Info, "TLS", "Resuming session using PSK ticket in {0} mode.", sfwow.wyupa(mode));
			// Checking the verbose level first skips formatting the ticket dates when that level
			// is off.
			if (!zjooi.ivprj(erbbf, Rebex.LogLevel.Verbose))
			{
				return vzkem.aaxnw;
			}
			rhysd ticket = psk.iwipu().cbnza;
			zjooi.anore(erbbf, Rebex.LogLevel.Verbose, "TLS", apdrl.esukn("PSK session ticket (created: {0:yyyy-MM-dd HH:mm:ss}, valid to: {1:yyyy-MM-dd HH:mm:ss}).", ticket.hqgyw, ticket.vcbaj), ticket.iwnom.rzzpo);
			return vzkem.aaxnw;
		}

		/// <summary>
		/// Yields no ticket when SNI or the PSK extension is absent. A present PSK extension must
		/// be the final extension and needs the PSK modes extension. Otherwise the first offered
		/// identity with a usable ticket wins.
		/// </summary>
		private skwur<fgfsd<rfnyo>> TrySelectPskSessionTicket(pyipi clientHello, Rebex.Net.Tls13.StandardCipherSuite cipherSuite, fgfsd<tlegj> serverName)
		{
			if (serverName.wvusl)
			{
				return (skwur<fgfsd<rfnyo>>)nlaop.dwdzr<rfnyo>();
			}
			tlegj serverNames = serverName.iwipu();
			fgfsd<xznkx> pskExtension = clientHello.rckuo(noxfr.ivpim);
			if (pskExtension.wvusl)
			{
				return (skwur<fgfsd<rfnyo>>)nlaop.dwdzr<rfnyo>();
			}
			// srijn is the ClientHello's final extension; any other extension after the PSK one is
			// rejected.
			fgfsd<xznkx> lastExtension = clientHello.srijn;
			if (lastExtension.wvusl || lastExtension.iwipu().qramj != noxfr.ivpim)
			{
				return (skwur<fgfsd<rfnyo>>)zmviz.tgdpt("ServerReceivedClientHelloState/trySelectPskSessionTicket - " + PresharedKeyLastMessage);
			}
			fgfsd<xznkx> modesExtension = clientHello.rckuo(noxfr.wswir);
			if (modesExtension.wvusl)
			{
				return (skwur<fgfsd<rfnyo>>)zmviz.fmkis("ServerReceivedClientHelloState/trySelectPskSessionTicket - " + PskModesCountMessage);
			}
			xfksx modes = modesExtension.iwipu().vipvh<xfksx>();
			hjtro presharedKey = pskExtension.iwipu().vipvh<hjtro>();
			// Tickets count only if their hashing algorithm equals the one tied to the selected
			// cipher suite.
			Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm = m_hashServiceProvider.yihhx(cipherSuite);
			sbgpr offeredKeys = presharedKey.szhlf;

			// Enumerable.Select is lazy, so hcurs is called only for identities up to the first
			// usable one. The index pairs each identity with the dmcgy entry at the same position;
			// for example, identity 2 takes szhlf.dmcgy[2].
			IEnumerable<fgfsd<rfnyo>> candidates = Enumerable.Select<kbide, fgfsd<rfnyo>>(offeredKeys.anxun, (identity, index) =>
				xbomz.kgfwv<rhysd, rfnyo>(
					xbomz.aciya<rhysd>(
						m_pskSessionTicketService.hcurs(identity.lpztf),
						ticket => ticket.olwcg.khvsx == hashAlgorithm && ticket.zgvij && ticket.rfwrk()),
					ticket => new rfnyo(ticket, presharedKey.szhlf.dmcgy[index], index, modes)));

			// A ticket is usable when its hash matches, zgvij is true and rfwrk() passes.
			return (skwur<fgfsd<rfnyo>>)xbomz.kgfwv<rfnyo, rfnyo>(
				Enumerable.FirstOrDefault<fgfsd<rfnyo>>(candidates, candidate => candidate.hzeyb),
				selected =>
				{
					// usyqn runs for the selected ticket before the server-name test, so it also
					// runs when the ticket is then rejected for a name mismatch.
					m_pskSessionTicketService.usyqn(selected.cbnza.tvwcj.hpmli);
					// The ticket is kept only if at least one of its seudw names equals a name the
					// client sent in SNI; otherwise the mapping yields null.
					if (Enumerable.Any<fkyum>(Enumerable.Intersect<fkyum>(selected.cbnza.olwcg.seudw, serverNames.fwqcq)))
					{
						return selected;
					}
					return null;
				});
		}

		/// <summary>
		/// A missing extension is a zhtum failure, and a malformed one (mdgfs false) a tgdpt
		/// failure. A well-formed list that fails fwino() is an fmkis failure; when it passes,
		/// Tls13Version is returned.
		/// </summary>
		private static skwur<qirzk> CheckSupportedVersionExtension(pyipi clientHello)
		{
			fgfsd<xznkx> extension = clientHello.rckuo(noxfr.gvlom);
			if (extension.wvusl)
			{
				return (skwur<qirzk>)zmviz.zhtum("ServerReceivedClientHelloState/checkSupportedVersionExtension - " + SupportedVersionsCountMessage);
			}
			rpsrr supportedVersions = extension.iwipu().vipvh<rpsrr>();
			if (!supportedVersions.mdgfs)
			{
				return (skwur<qirzk>)zmviz.tgdpt("ServerReceivedClientHelloState/checkSupportedVersionExtension - " + SupportedVersionsInvalidMessage);
			}
			if (supportedVersions.fwino())
			{
				return (skwur<qirzk>)Tls13Version;
			}
			return (skwur<qirzk>)zmviz.fmkis("ServerReceivedClientHelloState/checkSupportedVersionExtension - " + SupportedVersionsTls13Message);
		}

		/// <summary>
		/// Exactly one method byte, equal to zero, is accepted. For example, {0} passes, while
		/// {0,1} and {} fail; the count test runs first, so an empty list is never indexed.
		/// </summary>
		private static skwur<holxl<byte>> CheckLegacyCompression(pyipi clientHello)
		{
			holxl<byte> compressionMethods = clientHello.fkmec;
			if (compressionMethods.enwcm != 1 || compressionMethods[0] != 0)
			{
				return (skwur<holxl<byte>>)zmviz.tgdpt("ServerReceivedClientHelloState/checkLegacyCompression - " + LegacyCompressionMessage);
			}
			return (skwur<holxl<byte>>)clientHello.fkmec;
		}

		/// <summary>
		/// Only qirzk.ymvhp is accepted; the value itself is returned so the chain can continue.
		/// </summary>
		private static skwur<qirzk> CheckLegacyVersion(pyipi clientHello)
		{
			if (clientHello.wtenz != qirzk.ymvhp)
			{
				return (skwur<qirzk>)zmviz.tgdpt("ServerReceivedClientHelloState/checkLegacyVersion - " + LegacyVersionMessage);
			}
			return (skwur<qirzk>)clientHello.wtenz;
		}

		/// <summary>
		/// The retry branch builds, hashes and records a HelloRetryRequest and moves to the single
		/// xhpwh.lyjqp state. The other branch notifies the ClientHello observer and passes a vvose
		/// to a new xhpwh.axjfu state.
		/// </summary>
		private skwur<vzbal> CreateHandshakeOperation(pyipi clientHello, qirzk version, Rebex.Net.Tls13.StandardCipherSuite cipherSuite, NamedGroupAndPresharedKey namedGroup, fgfsd<rfnyo> psk, holxl<oklsv> signatureAlgorithms, holxl<oklsv> certificateSignatureAlgorithms, lxgoc settings, fgfsd<tlegj> serverName, fgfsd<xexfo> alpn, bool helloRetryRequired)
		{
			if (helloRetryRequired)
			{
				// NamedGroup.Value holds here: a null group comes only from the
				// no-supported_groups case, where a PSK with jbyrp.vjdoj() true makes
				// IsHelloRetryRequired return false.
				var hashed = rgntq.nijzc(CreateHelloRetryRequest(clientHello, cipherSuite, namedGroup.NamedGroup.Value),
					request => HashClientHello(clientHello, cipherSuite), (request, hashedClientHello) => request);
				var added = rgntq.nijzc(hashed, request => zuzio(request), (request, result) => request);
				var recorded = rgntq.nijzc(added, request => xxarm(request), (request, result) => request);
				// Enumerable.Single throws unless cppjb holds exactly one state with aqhkk equal
				// to xhpwh.lyjqp.
				var withState = rgntq.tvmil(recorded, request => new { request, state = Enumerable.Single<eikrv>(cppjb, s => s.aqhkk == xhpwh.lyjqp) });
				return rgntq.tvmil(withState, x => new vzbal(x.state, (ilkok<scqns>)(scqns)x.request));
			}
			uzgtp clientHelloInfo = CreateClientHelloInfo(serverName, alpn, psk);
			m_clientHelloNotifyService.kerwo(clientHelloInfo);
			// The hashing algorithm is derived from the cipher suite again, matching the one used
			// to filter PSK tickets.
			vvose parameters = new vvose(version, cipherSuite, m_hashServiceProvider.yihhx(cipherSuite), namedGroup.PresharedKey, psk, signatureAlgorithms, certificateSignatureAlgorithms, settings, serverName, clientHelloInfo.pjcbp, clientHelloInfo.ylnox);
			return (skwur<vzbal>)new vzbal(idbww.vbcng(this, xhpwh.axjfu, shbqa), (ilkok<scqns>)(scqns)parameters);
		}

		/// <summary>
		/// noPsk is true only when no ticket was selected.
		/// </summary>
		private static uzgtp CreateClientHelloInfo(fgfsd<tlegj> serverName, fgfsd<xexfo> alpn, fgfsd<rfnyo> psk)
		{
			string hostName = GetHostName(serverName);
			ilkok<string> alpnProtocols = GetAlpnProtocols(alpn);
			bool noPsk = psk.wvusl;
			return new uzgtp(hostName, alpnProtocols, noPsk);
		}

		private static string GetHostName(fgfsd<tlegj> serverName)
		{
			if (!serverName.hzeyb)
			{
				return null;
			}
			ilkok<fkyum> names = serverName.iwipu().fwqcq;
			// Only the first server name is reported. ParseSniExtension rejects an empty list, so
			// index 0 exists whenever SNI is present.
			fkyum first = names[0];
			return first.wyagc;
		}

		/// <summary>
		/// Without ALPN, or when awzro is false, an empty list from taqau.glutd is returned instead
		/// of null.
		/// </summary>
		private static ilkok<string> GetAlpnProtocols(fgfsd<xexfo> alpn)
		{
			if (!alpn.hzeyb || !alpn.iwipu().awzro)
			{
				return taqau.glutd<string>();
			}
			return alpn.iwipu().enrwt;
		}

		/// <summary>
		/// No retry when a usable client key share exists. Without one, a retry is needed when
		/// there is no PSK, or when the PSK's jbyrp.vjdoj() is false. For example, a group chosen
		/// without a share and no PSK gives true.
		/// </summary>
		private static bool IsHelloRetryRequired(NamedGroupAndPresharedKey namedGroup, fgfsd<rfnyo> psk)
		{
			if (!namedGroup.PresharedKey.wvusl)
			{
				return false;
			}
			if (psk.wvusl)
			{
				return true;
			}
			return !psk.iwipu().jbyrp.vjdoj();
		}

		/// <summary>
		/// Only one HelloRetryRequest is allowed per handshake; when bnweq already holds one, the
		/// result is zmviz.cjcpe().
		/// </summary>
		private skwur<gqjyg> CreateHelloRetryRequest(pyipi clientHello, Rebex.Net.Tls13.StandardCipherSuite cipherSuite, hbjdx namedGroup)
		{
			fgfsd<gqjyg> previousRequest = bnweq;
			if (previousRequest.hzeyb)
			{
				return (skwur<gqjyg>)zmviz.cjcpe();
			}
			// clientHello.xhxzp is copied into the request, and the fixed pbcmg.pwilj value fills
			// the byte field.
			return (skwur<gqjyg>)new gqjyg(qirzk.ymvhp, (holxl<byte>)pbcmg.pwilj, clientHello.xhxzp, (ushort)cipherSuite, 0, (vaoeg)CreateHelloRetryRequestExtensions(namedGroup));
		}

		/// <summary>
		/// Holds exactly two extensions, a supported-versions list with only Tls13Version and an
		/// oupvj naming the group, both built with ServerHelloMessage.
		/// </summary>
		private static juoml CreateHelloRetryRequestExtensions(hbjdx namedGroup)
		{
			juoml extensions = juoml.vidrx();
			extensions.tmips(new rpsrr((ilkok<qirzk>)Tls13Version, ServerHelloMessage));
			extensions.tmips(new oupvj(namedGroup, ServerHelloMessage));
			return extensions;
		}

		private skwur<pyipi> HashClientHello(pyipi clientHello, Rebex.Net.Tls13.StandardCipherSuite cipherSuite)
		{
			Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm = m_hashServiceProvider.yihhx(cipherSuite);
			// A hash object is created for each call and disposed by the using block, even if
			// zlltl throws.
			using (Rebex.Security.Cryptography.HashingAlgorithm hash = m_hashServiceProvider.yrrzm(hashAlgorithm))
			{
				return (skwur<pyipi>)clientHello.zlltl(hash);
			}
		}

		/// <summary>
		/// The signature algorithms extension is mandatory; its absence is a zhtum failure.
		/// </summary>
		private static skwur<holxl<oklsv>> CheckSignatureAlgorithmsExtension(pyipi clientHello, gwnlf configuration)
		{
			fgfsd<xznkx> extension = clientHello.rckuo(noxfr.boorw);
			if (extension.wvusl)
			{
				return (skwur<holxl<oklsv>>)zmviz.zhtum("ServerReceivedClientHelloState/checkSignatureAlgorithmsExtension - " + SignatureAlgorithmsCountMessage);
			}
			return SelectCommonSignatureAlgorithms(extension.iwipu(), configuration);
		}

		/// <summary>
		/// The certificate signature algorithms extension is optional; without it the list from the
		/// signature algorithms step is reused.
		/// </summary>
		private static skwur<holxl<oklsv>> CheckCertificateSignatureAlgorithmsExtension(pyipi clientHello, gwnlf configuration, holxl<oklsv> signatureAlgorithms)
		{
			fgfsd<xznkx> extension = clientHello.rckuo(noxfr.sqnaf);
			if (extension.wvusl)
			{
				return (skwur<holxl<oklsv>>)signatureAlgorithms;
			}
			return SelectCommonSignatureAlgorithms(extension.iwipu(), configuration);
		}

		private static skwur<holxl<oklsv>> SelectCommonSignatureAlgorithms(xznkx extension, gwnlf configuration)
		{
			gujyw signatureAlgorithmsExtension = extension.vipvh<gujyw>();
			// Intersect keeps the order of configuration.ropyv and drops duplicates, so server
			// preference wins. For example, server {A,B,C} and client {C,A} give {A,C}; no overlap
			// is an fmkis failure.
			holxl<oklsv> common = fzfnn.sxgrv<oklsv>(Enumerable.ToArray<oklsv>(Enumerable.Intersect<oklsv>(configuration.ropyv, signatureAlgorithmsExtension.pqgts)));
			if (common.ljzfm)
			{
				return (skwur<holxl<oklsv>>)zmviz.fmkis("ServerReceivedClientHelloState/selectCommonSignatureAlgorithms - " + vmnua);
			}
			return (skwur<holxl<oklsv>>)common;
		}

		/// <summary>
		/// A second ClientHello must offer the suite named in the earlier HelloRetryRequest.
		/// Otherwise the client's list is walked in its own order and the first suite the server
		/// supports is taken. For example, client {X,Y} and server {Y,X} give X.
		/// </summary>
		private skwur<Rebex.Net.Tls13.StandardCipherSuite> SelectCipherSuite(pyipi clientHello, gwnlf configuration)
		{
			ushort selected = 0;
			fgfsd<gqjyg> previousRequest = bnweq;
			if (previousRequest.hzeyb)
			{
				selected = bnweq.iwipu().pxdxd;
			}
			holxl<ushort> offered;
			// Zero means no earlier request; a recorded suite is returned as is, without checking
			// configuration.tasll again.
			if (selected != 0)
			{
				offered = clientHello.drbvq;
				if (!offered.xnnea(selected))
				{
					return (skwur<Rebex.Net.Tls13.StandardCipherSuite>)zmviz.fmkis("ServerReceivedClientHelloState/selectCipherSuite - " + qywah);
				}
				return (skwur<Rebex.Net.Tls13.StandardCipherSuite>)(Rebex.Net.Tls13.StandardCipherSuite)selected;
			}
			holxl<ushort> supported = configuration.tasll;
			offered = clientHello.drbvq;
			using (holxl<ushort>.ltgne enumerator = offered.gqswt())
			{
				while (enumerator.MoveNext())
				{
					ushort cipherSuite = enumerator.Current;
					if (supported.xnnea(cipherSuite))
					{
						return (skwur<Rebex.Net.Tls13.StandardCipherSuite>)(Rebex.Net.Tls13.StandardCipherSuite)cipherSuite;
					}
				}
			}
			return (skwur<Rebex.Net.Tls13.StandardCipherSuite>)zmviz.fmkis("ServerReceivedClientHelloState/selectCipherSuite - " + fuawm);
		}

		/// <summary>
		/// key_share is mandatory. Without supported_groups, only a PSK with jbyrp.vjdoj() true and
		/// an empty share list passes, giving no group. Otherwise the first common group is chosen,
		/// and the client's one share for it is validated.
		/// </summary>
		private static skwur<NamedGroupAndPresharedKey> SelectNamedGroup(pyipi clientHello, gwnlf configuration, fgfsd<rfnyo> psk, xplqq keyPairGenerator)
		{
			fgfsd<xznkx> supportedGroupsExtension = clientHello.rckuo(noxfr.sibxl);
			fgfsd<xznkx> keyShareExtension = clientHello.rckuo(noxfr.wbism);
			if (keyShareExtension.wvusl)
			{
				return (skwur<NamedGroupAndPresharedKey>)zmviz.zhtum("ServerReceivedClientHelloState/selectNamedGroup - " + KeyShareCountMessage);
			}
			gdcqp keyShare = keyShareExtension.iwipu().vipvh<gdcqp>();
			if (supportedGroupsExtension.wvusl)
			{
				if (psk.wvusl || !psk.iwipu().jbyrp.vjdoj())
				{
					return (skwur<NamedGroupAndPresharedKey>)zmviz.zhtum("ServerReceivedClientHelloState/selectNamedGroup - " + SupportedGroupsCountMessage);
				}
				if (keyShare.sanmx.ewrwk)
				{
					return (skwur<NamedGroupAndPresharedKey>)new NamedGroupAndPresharedKey(null, fgfsd<llidg>.qpudl);
				}
				return (skwur<NamedGroupAndPresharedKey>)zmviz.zhtum("ServerReceivedClientHelloState/selectNamedGroup - " + SupportedGroupsWithKeyShareMessage);
			}
			// The client's mwtpa list comes first in the Intersect, so its order decides. For
			// example, client {G1,G2} and server {G2,G1} give G1.
			hbjdx[] commonGroups = Enumerable.ToArray<hbjdx>(Enumerable.Intersect<hbjdx>(supportedGroupsExtension.iwipu().vipvh<lvrfl>().mwtpa, configuration.tmpvm));
			if (!Enumerable.Any<hbjdx>(commonGroups))
			{
				return (skwur<NamedGroupAndPresharedKey>)zmviz.fmkis("ServerReceivedClientHelloState/selectNamedGroup - " + ljpuf);
			}
			hbjdx selectedGroup = commonGroups[0];
			IEnumerable<llidg> matchingEntries = Enumerable.Where<llidg>(keyShare.sanmx, entry => entry.nmtti == selectedGroup);
			if (!Enumerable.Any<llidg>(matchingEntries))
			{
				// With no share for the chosen group, the group is returned without a key share;
				// IsHelloRetryRequired can then ask for a retry.
				return (skwur<NamedGroupAndPresharedKey>)new NamedGroupAndPresharedKey(selectedGroup, fgfsd<llidg>.qpudl);
			}
			// Two or more shares for the same group are rejected with the KeyShare count message.
			if (Enumerable.Count<llidg>(matchingEntries) != 1)
			{
				return (skwur<NamedGroupAndPresharedKey>)zmviz.tgdpt("ServerReceivedClientHelloState/selectNamedGroup - " + KeyShareCountMessage);
			}
			llidg clientKeyShareEntry = Enumerable.Single<llidg>(matchingEntries);
			// mrsel checks the client's cnupz for the group; a false result is a tgdpt failure.
			if (!keyPairGenerator.mrsel(clientKeyShareEntry.nmtti, clientKeyShareEntry.cnupz))
			{
				return (skwur<NamedGroupAndPresharedKey>)zmviz.tgdpt("ServerReceivedClientHelloState/selectNamedGroup - " + InvalidKeyShareMessage);
			}
			return (skwur<NamedGroupAndPresharedKey>)new NamedGroupAndPresharedKey(selectedGroup, (fgfsd<llidg>)clientKeyShareEntry);
		}
	}
}
