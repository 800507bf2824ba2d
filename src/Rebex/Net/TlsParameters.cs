/*
 * Holds one endpoint's TLS configuration and derives from it the sets a handshake actually uses:
 * versions, the TLS 1.2 suite mask, TLS 1.3 suites, PSK modes, named groups, signature schemes,
 * certificates, session and callbacks. Public setters validate their input and call CheckInUse, so
 * the sealed copy returned by SealForUse rejects most changes while the original stays editable.
 * Effective values are computed on demand. GetSupportedCipherSuite12 and
 * GetSupportedTls13CipherSuites mask the configured suites by vulnerability, cipher availability
 * and FIPS mode. Named groups and signature schemes are rebuilt under a lock whenever CryptoHelper
 * reports a new availability version, and platform defaults are published to shared statics by
 * compare-exchange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Rebex.Internal;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Net.Tls13;

namespace Rebex.Net
{
	#region TlsParameters

	/// <summary>
	/// Represents TLS parameters and properties of the negotiating entity.
	/// </summary>
	internal class TlsParameters : OptionCollection
	{
		#region

		/// <summary>
		/// Shared empty array used when no certificates are configured: the Certificate setter
		/// stores it for null, and the Certificates getter substitutes it for a null field.
		/// </summary>
		internal static readonly CertificateChain[] emptyCertificateList = new CertificateChain[0];
		/// <summary>
		/// Shared empty result that GetAcceptableAuthorities returns when no authorities were set.
		/// </summary>
		internal static readonly DistinguishedName[] emptyDNList = new DistinguishedName[0];
		/// <summary>
		/// Shared empty array for the application layer protocol list, both stored after a null set
		/// and returned when the list is empty.
		/// </summary>
		internal static readonly string[] EmptyStringArray = new string[0];

		/// <summary>
		/// Version stamp given to the static platform setups by the static constructor, before any
		/// availability data has been gathered.
		/// </summary>
		internal const int UninitializedAvailabilityVersion = -1;
		/// <summary>
		/// Default for RenegotiationMaxBytes, applied by the instance constructor.
		/// </summary>
		private const int RenegotiationMaxBytesDefaultValue = 2;

		// suites left out unless vulnerable suites are allowed
		private const TlsCipherSuite VulnerableSuites = (TlsCipherSuite)0xB0999L;

		// suites left out when the required cipher is not available
		private const TlsCipherSuite CipherDependentSuites = (TlsCipherSuite)0xFFC0000000000L;

		#endregion

		#region Fields

		/// <summary>
		/// Set only on the copy returned by SealForUse; while it is true, CheckInUse makes the
		/// guarded setters throw.
		/// </summary>
		private bool fInUse;
		private TlsOptions options;
		private bool allowDeprecatedVersions;
		private bool allowVulnerableSuites;

		/// <summary>
		/// Process-wide default that each new instance copies into ClientHelloMinSize. It is
		/// changed through the TLS_ClientHello_Min_Size_Option key, so only instances created
		/// afterwards see a new value.
		/// </summary>
		private static int defaultClientHelloMinSize = 512;
		/// <summary>
		/// Filter used in FIPS mode by GetSupportedTls13CipherSuites. It keeps any suite other than
		/// ChaCha20-Poly1305, but only when AES-GCM is supported; otherwise it rejects every suite.
		/// </summary>
		private static readonly Func<StandardCipherSuite, bool> isFipsTls13CipherSuite =
			suite => suite != StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256 && CryptoSupport.IsAesGcmSupported;
		/// <summary>
		/// Converts a suite to its 16-bit code by casting the enum value.
		/// </summary>
		private static readonly Func<StandardCipherSuite, ushort> toRawCipherSuite = suite => (ushort)suite;

		/// <summary>
		/// Static defaults built by InitializeDefaultCipherSuites. Every new instance references
		/// these same arrays until SetSymmetricCipherSuites replaces them.
		/// </summary>
		private static StandardCipherSuite[] defaultTls13CipherSuites;
		private static ushort[] defaultRawTls13CipherSuites;
		private static TlsSymmetricCipherSuite[] defaultSymmetricCipherSuites;
		/// <summary>
		/// Default PSK mode setup built by SetPskKeyModesPlatformDefaults and copied into every new
		/// instance.
		/// </summary>
		private static TlsPskKeyExchangeModeSetup platformPskExchangeModeSetup;
		/// <summary>
		/// Shared platform setup for named groups; it starts empty and is replaced by
		/// compare-exchange once availability data has been generated.
		/// </summary>
		private static TlsNamedGroupSetup platformNamedGroupSetup;

		/// <summary>
		/// Wire codes parallel to preferredTls13CipherSuites. The two are always assigned together,
		/// so index i in one matches index i in the other.
		/// </summary>
		private ArraySpan<ushort> preferredRawTls13CipherSuites;
		private TlsSymmetricCipherSuite[] symmetricCipherSuites;
		private StandardCipherSuite[] preferredTls13CipherSuites;
		private TlsPskKeyExchangeModeSetup supportedPskExchangeModes;
		/// <summary>
		/// Read and replaced under signatureSchemesLock by the setters and the availability
		/// methods.
		/// </summary>
		private TlsNamedGroupSetup supportedNamedGroups;
		/// <summary>
		/// Shared platform setup for signature schemes, handled the same way as
		/// platformNamedGroupSetup.
		/// </summary>
		private static TlsSignatureSchemeSetup platformSignatureSchemeSetup;
		private TlsSignatureSchemeSetup supportedSignatureSchemes;
		private TlsEllipticCurve supportedCurves;
		private string commonName;
		private IServerCertificateHandler serverCertificateHandler;
		private CertificateChain[] certificates;
		/// <summary>
		/// The Session getter prefers session and falls back to building a session from sessionID.
		/// </summary>
		private TlsSession session;
		private string sessionID;
		private DistinguishedName[] acceptableAuthorities;
		private TlsCertificatePolicy certificatePolicy;
		private DiffieHellmanParameters diffieHellmanParameters;
		private System.Security.Cryptography.RSAParameters rsaParameters;
		private bool forceRenegotiation;
		/// <summary>
		/// Private copy of the version order supplied through the SupportedProtocolsOptionKey
		/// option; null when none was given.
		/// </summary>
		private TlsVersion[] supportedVersions;
		private AsymmetricKeyAlgorithmCache cryptoAlgorithmAvailabilityCache;
		private CoreCertificateChainMode coreChainMode;
		private TlsCertificateChainMode certificateChainMode;
		private bool pskDheOnly;
		/// <summary>
		/// Never negative, because the property setter clamps negative input to zero.
		/// </summary>
		private int renegotiationMaxBytes;
		private bool algorithmsSet;
		/// <summary>
		/// Copied from defaultClientHelloMinSize by the constructor; a clone takes it from its
		/// source.
		/// </summary>
		private int clientHelloMinSize;
		private TlsSessionCache sessionCache;

		/// <summary>
		/// Defaults to TlsVersion.Any; GetSupportedVersions masks it down to the versions this code
		/// recognizes.
		/// </summary>
		private TlsVersion version = TlsVersion.Any;

		private TlsConnectionEnd entity = TlsConnectionEnd.Client;

		/// <summary>
		/// Default TLS 1.0–1.2 suite mask: AES in CBC and GCM modes with RSA, DHE_RSA, ECDHE_RSA
		/// and ECDHE_ECDSA key exchange. GetSupportedCipherSuite12 applies further masks to this
		/// value each time it is asked.
		/// </summary>
		private TlsCipherSuite supportedCipherSuites =
			TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA |
			TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA |
			TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA |
			TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA |

			TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256 |
			TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256 |
			TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256 |
			TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256 |

			TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA |
			TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA |
			TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256 |
			TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384 |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 |

			// AEAD suites available only in TLS 1.2:
			TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256 |
			TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384 |
			TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256 |
			TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384 |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 |
			TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 |
			TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256 |
			TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384;

		/// <summary>
		/// Backs SignatureAlgorithm; defaults to SHA-256.
		/// </summary>
		private SignatureHashAlgorithm rsaExportSignatureAlgorithm = SignatureHashAlgorithm.SHA256;

		/// <summary>
		/// Ordered list in which index 0 has the highest priority; empty by default.
		/// </summary>
		private TlsCipherSuite[] preferredCipherSuites = new TlsCipherSuite[0];

		/// <summary>
		/// Never null, because the CertificateVerifier setter replaces null with the default
		/// verifier.
		/// </summary>
		private ICertificateVerifier certificateVerifier = Rebex.Net.CertificateVerifier.Default;
		/// <summary>
		/// Never null, because the CertificateRequestHandler setter replaces null with the
		/// no-certificate handler.
		/// </summary>
		private ICertificateRequestHandler certificateRequestHandler = Rebex.Net.CertificateRequestHandler.NoCertificate;

		/// <summary>
		/// MinimumDiffieHellmanKeySize enforces the accepted range of 512 to 16384 bits.
		/// </summary>
		private int minimumDiffieHellmanKeySize = 1024;

		/// <summary>
		/// Despite its name, this lock guards both supportedSignatureSchemes and
		/// supportedNamedGroups, since GetSupportedNamedGroupsAndConfiguration rebuilds both inside
		/// one critical section.
		/// </summary>
		private readonly object signatureSchemesLock = new object();

		/// <summary>
		/// Never null: the setter stores either a copy or the shared empty array.
		/// </summary>
		private string[] applicationLayerProtocols = EmptyStringArray;

		#endregion

		#region Constructors

		/// <summary>
		/// Create default TLS parameters.
		/// </summary>
		public TlsParameters()
		{
			// New instances start by sharing the static defaults. The setters replace these
			// references with new arrays instead of writing into them, so the shared defaults are
			// never altered through an instance.
			this.preferredTls13CipherSuites = defaultTls13CipherSuites;
			this.preferredRawTls13CipherSuites = defaultRawTls13CipherSuites;
			this.symmetricCipherSuites = defaultSymmetricCipherSuites;
			this.supportedSignatureSchemes = platformSignatureSchemeSetup;
			this.supportedCurves = TlsEllipticCurve.NistP256 | TlsEllipticCurve.NistP384 | TlsEllipticCurve.NistP521 | TlsEllipticCurve.Curve25519;
			// AlgorithmsSet starts true; the AllowedCurves setter clears it.
			this.AlgorithmsSet = true;
			this.ClientHelloMinSize = defaultClientHelloMinSize;
			this.supportedPskExchangeModes = platformPskExchangeModeSetup;
			this.supportedNamedGroups = platformNamedGroupSetup;
			// Assigned through the property setter, which clamps negative values. CheckInUse
			// passes here because a new instance is not sealed.
			this.RenegotiationMaxBytes = RenegotiationMaxBytesDefaultValue;
		}

		/// <summary>
		/// Runs before the first instance is created, so the instance constructor always finds the
		/// static defaults populated.
		/// </summary>
		static TlsParameters()
		{
			InitializeDefaultCipherSuites();
			SetPskKeyModesPlatformDefaults();
			// Both the named group and signature scheme defaults start empty, flagged as platform
			// defaults and stamped with UninitializedAvailabilityVersion. The availability methods
			// recognize an empty platform-default setup and replace it with the generated platform
			// list.
			platformNamedGroupSetup = new TlsNamedGroupSetup(ArraySpan<TlsNamedGroup>.Empty, ArraySpan<NamedGroupInfo>.Empty, true, UninitializedAvailabilityVersion);
			platformSignatureSchemeSetup = new TlsSignatureSchemeSetup(ArraySpan<TlsSignatureScheme>.Empty, true, UninitializedAvailabilityVersion);
		}

		#endregion

		#region OptionsCollection

		/// <summary>
		/// Option keys accepted by AddOption and GetOption; any other key throws
		/// InvalidOperationException.
		/// </summary>
		private const string TlsSocket12_PreferTaskBasedCore_Option = "TlsSocket12_PreferTaskBasedCore_Option";
		private const string TLS13_AllowAsyncOperationResultInIO_Option = "TLS13_AllowAsyncOperationResultInIO_Option";
		private const string TLS13_UseSimpleDataFlowChannel_Option = "TLS13_UseSimpleDataFlowChannel_Option";
		private const string TLS_ClientHello_Min_Size_Option = "TLS_ClientHello_Min_Size_Option";
		internal const string SupportedProtocolsOptionKey = "TLS13_SupportedVersionExtension_TlsVersion_Order";

		/// <summary>
		/// Applies a named option. The three core-setting keys write to TlsCoreSettings rather than
		/// to this instance, and the ClientHello key changes the static default used by instances
		/// created later. Values are cast directly, so a value of the wrong type throws
		/// InvalidCastException, and null for a bool key throws NullReferenceException.
		/// </summary>
		void OptionCollection.AddOption(string option, object value)
		{
			if (option == TlsSocket12_PreferTaskBasedCore_Option)
			{
				TlsCoreSettings.PreferTaskBasedCore = (bool)value;
			}
			else if (option == SupportedProtocolsOptionKey)
			{
				// The SupportedVersions setter stores a copy, so later changes to the caller's
				// array have no effect.
				SupportedVersions = (TlsVersion[])value;
			}
			else if (option == TLS13_AllowAsyncOperationResultInIO_Option)
			{
				TlsCoreSettings.AllowAsyncOperationResultInIO = (bool)value;
			}
			else if (option == TLS13_UseSimpleDataFlowChannel_Option)
			{
				TlsCoreSettings.UseSimpleDataFlowChannel = (bool)value;
			}
			else if (option == TLS_ClientHello_Min_Size_Option)
			{
				// Values below -1 are raised to -1. For example, -5 is stored as -1, while 0 and
				// 600 are stored unchanged.
				defaultClientHelloMinSize = Math.Max(-1, (int)value);
			}
			else
			{
				throw new InvalidOperationException("Unsupported option.");
			}
		}

		/// <summary>
		/// Reads back the same keys as AddOption. The supported versions come back as a fresh copy,
		/// so the caller cannot modify the stored array.
		/// </summary>
		object OptionCollection.GetOption(string option)
		{
			if (option == TlsSocket12_PreferTaskBasedCore_Option)
			{
				return TlsCoreSettings.PreferTaskBasedCore;
			}
			else if (option == SupportedProtocolsOptionKey)
			{
				if (SupportedVersions == null)
				{
					return null;
				}
				return SupportedVersions.ToArray();
			}
			else if (option == TLS13_AllowAsyncOperationResultInIO_Option)
			{
				return TlsCoreSettings.AllowAsyncOperationResultInIO;
			}
			else if (option == TLS13_UseSimpleDataFlowChannel_Option)
			{
				return TlsCoreSettings.UseSimpleDataFlowChannel;
			}
			else if (option == TLS_ClientHello_Min_Size_Option)
			{
				return defaultClientHelloMinSize;
			}
			else
			{
				throw new InvalidOperationException("Unsupported option.");
			}
		}

		#endregion

		/// <summary>
		/// Make a copy.
		/// </summary>
		/// <returns>New object containing copy of this data.</returns>
		public TlsParameters Clone()
		{
			// Copies every configurable field except fInUse, so a clone of a sealed instance is
			// editable again. Arrays and setup objects are shared by reference, which holds up
			// because the setters replace them rather than modifying them in place.
			var clone = new TlsParameters()
			{
				version = version,
				entity = entity,
				options = options,
				allowDeprecatedVersions = allowDeprecatedVersions,
				allowVulnerableSuites = allowVulnerableSuites,
				supportedCipherSuites = supportedCipherSuites,
				supportedCurves = supportedCurves,
				AlgorithmsSet = AlgorithmsSet,
				commonName = commonName,
				certificateVerifier = certificateVerifier,
			};

			// A handler whose exact type is DefaultServerCertificateHandler is not copied: the
			// clone keeps null, and its ServerCertificateHandler getter supplies the default
			// lazily. A subclass of that type is still copied.
			clone.serverCertificateHandler =
				(serverCertificateHandler != null && serverCertificateHandler.GetType() != typeof(DefaultServerCertificateHandler))
					? serverCertificateHandler
					: null;
			clone.certificates = certificates;
			clone.certificateRequestHandler = certificateRequestHandler;
			clone.session = session;
			clone.sessionID = sessionID;
			clone.acceptableAuthorities = acceptableAuthorities;
			clone.certificatePolicy = certificatePolicy;
			clone.rsaParameters = rsaParameters;
			clone.diffieHellmanParameters = diffieHellmanParameters;
			clone.minimumDiffieHellmanKeySize = minimumDiffieHellmanKeySize;
			clone.preferredCipherSuites = preferredCipherSuites;
			// The property setters used from here on call CheckInUse, which succeeds because the
			// clone is not sealed yet.
			clone.ForceRenegotiation = forceRenegotiation;
			clone.rsaExportSignatureAlgorithm = rsaExportSignatureAlgorithm;
			clone.supportedSignatureSchemes = supportedSignatureSchemes;
			clone.cryptoAlgorithmAvailabilityCache = cryptoAlgorithmAvailabilityCache;
			clone.symmetricCipherSuites = symmetricCipherSuites;
			clone.preferredTls13CipherSuites = preferredTls13CipherSuites;
			clone.preferredRawTls13CipherSuites = preferredRawTls13CipherSuites;
			clone.applicationLayerProtocols = applicationLayerProtocols;
			clone.coreChainMode = coreChainMode;
			clone.certificateChainMode = certificateChainMode;
			clone.pskDheOnly = pskDheOnly;
			clone.supportedPskExchangeModes = supportedPskExchangeModes;
			clone.supportedNamedGroups = supportedNamedGroups;
			clone.RenegotiationMaxBytes = RenegotiationMaxBytes;
			clone.SessionCache = SessionCache;
			clone.supportedVersions = supportedVersions;
			clone.ClientHelloMinSize = ClientHelloMinSize;

			return clone;
		}

		/// <summary>
		/// The copy is sealed only after Clone returns. This keeps the caller's instance editable
		/// and lets every setter call inside Clone succeed before fInUse is set.
		/// </summary>
		internal TlsParameters SealForUse()
		{
			var clone = Clone();
			clone.fInUse = true;
			return clone;
		}

		/// <summary>
		/// Guard called by the public setters; it throws once the instance is sealed. Some members,
		/// such as Options, SetPreferredSuites, MinimumDiffieHellmanKeySize and the internal flags,
		/// do not call it.
		/// </summary>
		private void CheckInUse()
		{
			if (fInUse)
				throw new InvalidOperationException("Cannot change parameters that are being used for a socket at the moment.");
		}

		/// <summary>
		/// True only for copies produced by SealForUse.
		/// </summary>
		internal bool IsSealed { get { return fInUse; } }

		/// <summary>
		/// Gets or sets the protocol version(s) which should be negotiated.
		/// </summary>
		/// <value>The <see cref="TlsVersion"/> to be used.</value>
		public TlsVersion Version
		{
			get { return version; }
			set
			{
				CheckInUse();
				version = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to allow deprecated versions
		/// of the protocol.
		/// </summary>
		/// <value>True to allow deprecated versions; false to only allow secure versions.</value>
		public bool AllowDeprecatedVersions
		{
			get { return allowDeprecatedVersions; }
			set
			{
				CheckInUse();
				allowDeprecatedVersions = value;
			}
		}

		/// <summary>
		/// Returns "SSL" only when SSL 3.0 is the sole version, "TLS/SSL" when SSL 3.0 is combined
		/// with others, and "TLS" otherwise. For example, SSL30|TLS12 gives "TLS/SSL".
		/// </summary>
		internal string GetProtocolShortName()
		{
			if (version == TlsVersion.SSL30)
				return "SSL";

			if ((version & TlsVersion.SSL30) != 0)
				return "TLS/SSL";

			return "TLS";
		}

		/// <summary>
		/// Masks Version to the five known protocol versions, and in FIPS-only mode also drops SSL
		/// 3.0. Example: Version SSL30|TLS12 gives SSL30|TLS12 normally and TLS12 in FIPS mode. A
		/// result of zero means no version remains.
		/// </summary>
		internal TlsVersion GetSupportedVersions()
		{
			if (CryptoHelper.UseFipsAlgorithmsOnly)
				return Version & (TlsVersion.TLS10 |
					TlsVersion.TLS11 |
					TlsVersion.TLS12 |
					TlsVersion.TLS13);

			return Version & (
					TlsVersion.SSL30 |
					TlsVersion.TLS10 |
					TlsVersion.TLS11 |
					TlsVersion.TLS12 |
					TlsVersion.TLS13);
		}

		/// <summary>
		/// Clone shares this cache by reference; HasCryptoAlgtihmAvailabilityCache reports whether
		/// one has been set.
		/// </summary>
		internal AsymmetricKeyAlgorithmCache CryptoAlgtihmAvailabilityCache
		{
			get { return cryptoAlgorithmAvailabilityCache; }
			set { cryptoAlgorithmAvailabilityCache = value; }
		}

		internal bool HasCryptoAlgtihmAvailabilityCache
		{
			get { return cryptoAlgorithmAvailabilityCache != null; }
		}

		/// <summary>
		/// Gets or sets a value that indicates if the instance is client or server protocol entity.
		/// </summary>
		/// <value>The <see cref="TlsConnectionEnd"/> the connection handshake entity, client or server.</value>
		public TlsConnectionEnd Entity
		{
			get { return entity; }
			set
			{
				CheckInUse();
				entity = value;
			}
		}

		/// <summary>
		/// Gets or sets the options related to this TLS protocol.
		/// </summary>
		/// <value>A combination of <see cref="TlsOptions"/> values.</value>
		public TlsOptions Options
		{
			// Read by UseExtendedMasterSecret and GetSessionCache. The setter does not call
			// CheckInUse, so it can still change on a sealed instance.
			get { return options; }
			set { options = value; }
		}

		/// <summary>
		/// Computes the effective suite mask for TLS 1.2 and earlier from AllowedSuites. Vulnerable
		/// suites are removed unless AllowVulnerableSuites is set, and cipher-dependent suites are
		/// removed when the cipher check fails. In FIPS mode the result is then intersected with a
		/// fixed list: AES and 3DES suites when AES is available, only 3DES suites when it is not.
		/// The result can be zero.
		/// </summary>
		internal TlsCipherSuite GetSupportedCipherSuite12()
		{
			var supportedSuites = supportedCipherSuites;

			if (!allowVulnerableSuites)
				supportedSuites &= ~VulnerableSuites;
			// The cipher-dependent suites are masked out only when CryptoSupport.IsCipherSupported
			// reports no support for these arguments.
			if (!CryptoSupport.IsCipherSupported(16, 16))
				supportedSuites &= ~CipherDependentSuites;
			// Outside FIPS mode the masking ends here.
			if (!CryptoHelper.UseFipsAlgorithmsOnly)
				return supportedSuites;

			// FIPS with AES: this is an AND, so only configured suites that also appear in this
			// list survive, and suites listed here but absent from AllowedSuites are not added.
			if (SymmetricKeyAlgorithm.IsSupported(SymmetricKeyAlgorithmId.AES))
				return supportedSuites & (TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA |
					TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA |
					TlsCipherSuite.DHE_DSS_WITH_3DES_EDE_CBC_SHA |
					TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA |
					TlsCipherSuite.DHE_RSA_WITH_3DES_EDE_CBC_SHA |
					TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA |

					TlsCipherSuite.RSA_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.RSA_WITH_AES_256_CBC_SHA256 |
					TlsCipherSuite.DHE_DSS_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.DHE_RSA_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.DHE_DSS_WITH_AES_256_CBC_SHA256 |
					TlsCipherSuite.DHE_RSA_WITH_AES_256_CBC_SHA256 |

					TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA |
					TlsCipherSuite.ECDHE_RSA_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.ECDHE_RSA_WITH_AES_256_CBC_SHA384 |
					TlsCipherSuite.ECDHE_RSA_WITH_3DES_EDE_CBC_SHA |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_CBC_SHA384 |
					TlsCipherSuite.ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA |

					// AEAD suites available only in TLS 1.2:
					TlsCipherSuite.RSA_WITH_AES_128_GCM_SHA256 |
					TlsCipherSuite.RSA_WITH_AES_256_GCM_SHA384 |
					TlsCipherSuite.DHE_RSA_WITH_AES_128_GCM_SHA256 |
					TlsCipherSuite.DHE_RSA_WITH_AES_256_GCM_SHA384 |
					TlsCipherSuite.DHE_DSS_WITH_AES_128_GCM_SHA256 |
					TlsCipherSuite.DHE_DSS_WITH_AES_256_GCM_SHA384 |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_128_GCM_SHA256 |
					TlsCipherSuite.ECDHE_ECDSA_WITH_AES_256_GCM_SHA384 |
					TlsCipherSuite.ECDHE_RSA_WITH_AES_128_GCM_SHA256 |
					TlsCipherSuite.ECDHE_RSA_WITH_AES_256_GCM_SHA384 |

					TlsCipherSuite.DH_anon_WITH_3DES_EDE_CBC_SHA |
					TlsCipherSuite.DH_anon_WITH_AES_256_CBC_SHA256 |
					TlsCipherSuite.DH_anon_WITH_AES_128_CBC_SHA256 |
					TlsCipherSuite.DH_anon_WITH_AES_128_CBC_SHA |
					TlsCipherSuite.DH_anon_WITH_AES_256_CBC_SHA
				);

			// no AES at all
			return supportedSuites & (TlsCipherSuite.RSA_WITH_3DES_EDE_CBC_SHA |
				TlsCipherSuite.DHE_DSS_WITH_3DES_EDE_CBC_SHA |
				TlsCipherSuite.DHE_RSA_WITH_3DES_EDE_CBC_SHA |
				TlsCipherSuite.ECDHE_RSA_WITH_3DES_EDE_CBC_SHA |
				TlsCipherSuite.ECDHE_ECDSA_WITH_3DES_EDE_CBC_SHA |
				TlsCipherSuite.DH_anon_WITH_3DES_EDE_CBC_SHA);
		}

		/// <summary>
		/// Gets or sets a value indicating if connection should be established 
		/// even if using vulnerable suites.
		/// </summary>
		/// <value>True to allow vulnerable suites; false to prohibit vulnerable suites.</value>
		public bool AllowVulnerableSuites
		{
			// GetSupportedCipherSuite12 reads this flag on every call, so a change takes effect at
			// the next computation.
			get { return allowVulnerableSuites; }
			set
			{
				CheckInUse();
				allowVulnerableSuites = value;
			}
		}

		/// <summary>
		/// Specifies asymmetric cipher suites supported by this instance.
		/// </summary>
		/// <value>One or more of <see cref="TlsCipherSuite"/> elements.</value>
		public TlsCipherSuite AllowedSuites
		{
			// Returns the configured mask as stored; the filtered mask used for negotiation comes
			// from GetSupportedCipherSuite12.
			get { return supportedCipherSuites; }
			set
			{
				CheckInUse();
				supportedCipherSuites = value;
			}
		}

		/// <summary>
		/// Gets or sets supported ECC curves.
		/// </summary>
		/// <value>One or more of <see cref="TlsEllipticCurve"/> elements.</value>
		public TlsEllipticCurve AllowedCurves
		{
			get { return supportedCurves; }
			set
			{
				CheckInUse();

				supportedCurves = value;
				// Changing the curves clears AlgorithmsSet, which the constructor set to true.
				AlgorithmsSet = false;
			}
		}

		internal bool AlgorithmsSet { get { return algorithmsSet; } set { algorithmsSet = value; } }

		internal int RenegotiationMaxBytes
		{
			get { return renegotiationMaxBytes; }
			set
			{
				CheckInUse();

				// Negative values are stored as 0. For example, -3 becomes 0, while 2, the
				// default, is kept.
				renegotiationMaxBytes = value < 0 ? 0 : value;
			}
		}

		/// <summary>
		/// Sets the supported (and preferred) symmetric cipher suites for encryption/MAC and decryption/verification.
		/// </summary>
		/// <param name="schemes">The array of <see cref="TlsSymmetricCipherSuite"/> objects
		/// defining supported symmetric cipher suites.</param>
		public void SetSymmetricCipherSuites(params TlsSymmetricCipherSuite[] schemes)
		{
			// Every entry is validated before CheckInUse, so invalid input raises
			// ArgumentNullException or ArgumentException even on a sealed instance. Nothing is
			// stored unless all entries pass.
			if (schemes == null)
			{
				throw new ArgumentNullException(nameof(schemes));
			}

			// The list builder wraps this array, which becomes the new TLS 1.3 preference list
			// once every entry has been accepted.
			var internalTlsSuites = new StandardCipherSuite[schemes.Length];
			var addedTlsSuites = ListBuilder.Create<StandardCipherSuite>(internalTlsSuites);
			for (int i = 0; i < schemes.Length; ++i)
			{
				var scheme = schemes[i];
				if (scheme == null)
				{
					throw new ArgumentException(
						StringHelper.Format("The 'schemes' array contains a null item at index {0}.", i),
						nameof(schemes));
				}
				var suiteInfo = scheme.ToStandardCipherSuite();
				if (suiteInfo.IsEmpty)
				{
					throw new ArgumentException(StringHelper.Format(
						"Unsupported cipher suite '{0}'.", scheme),
						nameof(schemes));
				}

				var suiteCode = suiteInfo.GetValue();
				// Duplicates are detected on the converted suite codes, so two distinct wrapper
				// objects naming the same suite are rejected.
				if (addedTlsSuites.Contains(suiteCode))
				{
					throw new ArgumentException(StringHelper.Format(
						"Duplicate cipher suite '{0}'.", scheme),
						nameof(schemes));
				}
				addedTlsSuites.Add(suiteCode);
			}
			CheckInUse();

			// The order in which schemes are specified in this array is implicitly
			// used as their order of priority when signaling support:
			this.symmetricCipherSuites = (TlsSymmetricCipherSuite[])schemes.Clone();

			this.preferredTls13CipherSuites = internalTlsSuites;
			// The raw codes are rebuilt in the same order, keeping both TLS 1.3 arrays
			// index-aligned.
			this.preferredRawTls13CipherSuites = this.preferredTls13CipherSuites.Select(toRawCipherSuite).ToArray();
		}

		/// <summary>
		/// Gets the supported symmetric cipher suites for encryption/MAC and decryption/verification.
		/// </summary>
		/// <returns>The array of <see cref="TlsSymmetricCipherSuite"/> objects.</returns>
		public IEnumerable<TlsSymmetricCipherSuite> GetSymmetricCipherSuites()
		{
			// Returns a copy, so callers cannot reorder or change the stored preference list.
			return (TlsSymmetricCipherSuite[])this.symmetricCipherSuites.Clone();
		}

		/// <summary>
		/// Produces the TLS 1.3 suites to offer, and throws a fatal HandshakeFailure when the list
		/// is empty. Outside FIPS mode the stored arrays are returned as they are. In FIPS mode
		/// they are returned unchanged only when ChaCha20 is absent and AES-GCM is supported;
		/// otherwise they are filtered with isFipsTls13CipherSuite.
		/// </summary>
		internal InternalTlsCipherSuitesSetup GetSupportedTls13CipherSuites()
		{
			var tls13CipherSuiteCount = this.preferredTls13CipherSuites.Length;
			if (tls13CipherSuiteCount == 0)
			{
				throw new TlsException(AlertLevel.Fatal, AlertDescription.HandshakeFailure, "All usable cipher suites have been disabled.", null);
			}
			if (!CryptoHelper.UseFipsAlgorithmsOnly)
			{
				return new InternalTlsCipherSuitesSetup(this.preferredTls13CipherSuites, this.preferredRawTls13CipherSuites);
			}

			// in FIPS mode, ChaCha20 suites are left out and AES-GCM must be available
			var hasChaCha = (Array.IndexOf(this.preferredTls13CipherSuites, StandardCipherSuite.TLS_CHACHA20_POLY1305_SHA256) > -1);
			if (!hasChaCha && CryptoSupport.IsAesGcmSupported)
				return new InternalTlsCipherSuitesSetup(this.preferredTls13CipherSuites, this.preferredRawTls13CipherSuites);

			// Example: the list [AES_128_GCM, CHACHA20] with AES-GCM supported yields
			// [AES_128_GCM]. Without AES-GCM support every suite is rejected, and the check below
			// throws.
			var fipsTls13CipherSuites = this.preferredTls13CipherSuites.Where(isFipsTls13CipherSuite).ToArray();
			if (fipsTls13CipherSuites.Length == 0)
			{
				throw new TlsException(AlertLevel.Fatal, AlertDescription.HandshakeFailure, "All usable cipher suites have been disabled.", null);
			}
			var fipsRawTls13CipherSuites = fipsTls13CipherSuites.Select(toRawCipherSuite).ToArray();
			return new InternalTlsCipherSuitesSetup(fipsTls13CipherSuites, fipsRawTls13CipherSuites);
		}

		/// <summary>
		/// Gets a collection of PSK key-exchange modes available for negotiation.
		/// </summary>
		public IEnumerable<TlsPskKeyExchangeMode> GetPskKeyExchangeModes()
		{
			// Returns the public modes as configured, without applying PskDheOnly;
			// GetPskKeyExchangeModesForHandshake is where that flag takes effect.
			return supportedPskExchangeModes.PublicPskExchangeModes.ToEnumerable();
		}

		/// <summary>
		/// Sets PSK key-exchange modes for negotiation.
		/// </summary>
		/// <param name="pskKeyExchangeModes">An array of <see cref="TlsPskKeyExchangeMode"/> values.</param>
		/// <exception cref="ArgumentException"><paramref name="pskKeyExchangeModes"/> contains a <c>null</c>
		/// element or a duplicate.</exception>
		public void SetPskKeyExchangeModes(params TlsPskKeyExchangeMode[] pskKeyExchangeModes)
		{
			// Every element is validated before CheckInUse. Duplicates are judged on the converted
			// internal values, searching only the entries already accepted.
			if (pskKeyExchangeModes == null)
			{
				throw new ArgumentNullException(nameof(pskKeyExchangeModes));
			}

			var internalPskExchangeModes = new TlsPskKeyExchangeModeCore[pskKeyExchangeModes.Length];
			for (int i = 0; i < pskKeyExchangeModes.Length; ++i)
			{
				var mode = pskKeyExchangeModes[i];
				if (mode == null)
				{
					throw new ArgumentException(StringHelper.Format("The 'pskKeyExchangeModes' array contains a null item at index {0}.", i),
						nameof(pskKeyExchangeModes));
				}
				var extensionMode = mode.ToInternalValue();
				if (ArrayHelper.Segment(internalPskExchangeModes, 0, i).Contains(extensionMode))
				{
					throw new ArgumentException(StringHelper.Format(
						"Duplicate PSK key exchange mode '{0}'.", mode),
						nameof(pskKeyExchangeModes));
				}
				internalPskExchangeModes[i] = extensionMode;
			}

			CheckInUse();
			// Stores the internal and public forms together, in the same order.
			supportedPskExchangeModes = new TlsPskKeyExchangeModeSetup(internalPskExchangeModes, pskKeyExchangeModes);
		}

		/// <summary>
		/// Gets a collection of named groups available for negotiation.
		/// </summary>
		public IEnumerable<TlsNamedGroup> GetNamedGroups()
		{
			// Goes through the availability path, so this call may first rebuild the setup under
			// the lock.
			return GetNamedGroupsSetup().PublicNamedGroups.ToEnumerable();
		}

		/// <summary>
		/// Sets named groups for negotiation.
		/// </summary>
		/// <param name="namedGroups">An array of <see cref="TlsNamedGroup"/> values.</param>
		/// <exception cref="ArgumentException"><paramref name="namedGroups"/> contains a <c>null</c>
		/// element or a duplicate.</exception>
		public void SetNamedGroups(params TlsNamedGroup[] namedGroups)
		{
			// Null entries and duplicates of the internal form are rejected before CheckInUse is
			// consulted.
			if (namedGroups == null)
			{
				throw new ArgumentNullException(nameof(namedGroups));
			}

			var internalNamedGroups = new NamedGroupInfo[namedGroups.Length];
			for (int i = 0; i < namedGroups.Length; ++i)
			{
				var groupInfo = namedGroups[i];
				if (groupInfo == null)
				{
					throw new ArgumentException(StringHelper.Format("The 'namedGroups' array contains a null item at index {0}.", i), nameof(namedGroups));
				}
				var internalForm = groupInfo.ToInternalValue();
				if (internalNamedGroups.Contains(internalForm))
				{
					throw new ArgumentException(StringHelper.Format("Duplicate named group '{0}'.", groupInfo.Name),
						nameof(namedGroups));
				}
				internalNamedGroups[i] = internalForm;
			}

			CheckInUse();
			lock (signatureSchemesLock)
			{
				// The new setup is marked as user-defined and keeps the availability version
				// recorded on the setup it replaces.
				supportedNamedGroups = new TlsNamedGroupSetup(namedGroups, internalNamedGroups, false, supportedNamedGroups.CryptoAlgorithmAvailabilityVersion);
			}
		}

		/// <summary>
		/// Gets a collection of signature schemes available for negotiation.
		/// </summary>
		public IEnumerable<TlsSignatureScheme> GetSignatureSchemes()
		{
			// Goes through the availability path, so this call may first rebuild the setup under
			// the lock.
			return GetSignatureSchemesSetup().PublicSignatureSchemes.ToEnumerable();
		}

		/// <summary>
		/// Sets signature schemes for negotiation.
		/// </summary>
		/// <param name="signatureSchemes">An array of <see cref="TlsSignatureScheme"/> values.</param>
		/// <exception cref="ArgumentException"><paramref name="signatureSchemes"/> contains a <c>null</c>
		/// element or a duplicate.</exception>
		public void SetSignatureSchemes(params TlsSignatureScheme[] signatureSchemes)
		{
			if (signatureSchemes == null)
			{
				throw new ArgumentNullException(nameof(signatureSchemes));
			}

			// Each scheme is compared with the ones before it, using the schemes' own equality, so
			// the check grows quadratically with the array length.
			for (int i = 0; i < signatureSchemes.Length; ++i)
			{
				var info = signatureSchemes[i];
				if (info == null)
				{
					throw new ArgumentException(
						StringHelper.Format("The 'signatureSchemes' array contains a null item at index {0}.", i), nameof(signatureSchemes));
				}
				if (i > 0)
				{
					var items = ArrayHelper.Segment(signatureSchemes, 0, i);
					if (items.Contains(info))
					{
						throw new ArgumentException(
							StringHelper.Format("Duplicate signature scheme '{0}'.", info), nameof(signatureSchemes));
					}
				}
			}

			CheckInUse();
			lock (signatureSchemesLock)
			{
				// Marked as user-defined and keeps the availability version of the replaced setup,
				// as SetNamedGroups does.
				supportedSignatureSchemes = new TlsSignatureSchemeSetup(signatureSchemes, false, this.supportedSignatureSchemes.CryptoAlgorithmAvailabilityVersion);
			}
		}

		internal TlsNamedGroupSetup GetSupportedNamedGroups()
		{
			return GetNamedGroupsSetup();
		}

		/// <summary>
		/// Internal path that swaps in a prepared setup, with no validation or CheckInUse, under
		/// the same lock the availability methods use.
		/// </summary>
		internal void SetSupportedNamedGroups(TlsNamedGroupSetup namedGroups)
		{
			lock (signatureSchemesLock)
			{
				this.supportedNamedGroups = namedGroups;
			}
		}

		/// <summary>
		/// With PskDheOnly set, the handshake offers only the single DHE-based mode whatever
		/// SetPskKeyExchangeModes configured; otherwise it uses the configured internal modes.
		/// </summary>
		internal OneOrMany<TlsPskKeyExchangeModeCore> GetPskKeyExchangeModesForHandshake()
		{
			if (!PskDheOnly)
			{
				return supportedPskExchangeModes.InternalPskExchangeModes;
			}
			return TlsPskKeyExchangeModeCore.PskKeyExchangeDhe;
		}

		internal TlsSignatureSchemeSetup GetSupportedSignatureSchemes()
		{
			return GetSignatureSchemesSetup();
		}

		/// <summary>
		/// Gets or sets the RSA signature and hash algoritm to use for signing.
		/// </summary>
		/// <value>The <see cref="SignatureHashAlgorithm"/> to use.</value>
		internal SignatureHashAlgorithm SignatureAlgorithm
		{
			get { return rsaExportSignatureAlgorithm; }
			set
			{
				CheckInUse();
				rsaExportSignatureAlgorithm = value;
			}
		}

		/// <summary>
		/// Gets the preferred suites.
		/// </summary>
		/// <returns>The array of cipher suites.</returns>
		public ICollection<TlsCipherSuite> GetPreferredSuites()
		{
			// Returns a copy, so changes made by the caller do not reach the stored list.
			return (TlsCipherSuite[])this.preferredCipherSuites.Clone();
		}

		/// <summary>
		/// Sets the preferred suites.
		/// </summary>
		/// <param name="suites">The array of cipher suites.</param>
		/// <remarks>
		/// The ciphers are prioritized by their index. The cipher on the first position
		/// has the highest priority.
		/// </remarks>
		public void SetPreferredSuites(params TlsCipherSuite[] suites)
		{
			if (suites == null)
			{
				throw new ArgumentNullException(nameof(suites));
			}
			// The array is kept as given rather than copied, and this setter does not call
			// CheckInUse.
			preferredCipherSuites = suites;
		}

		/// <summary>
		/// Gets or sets the common name.
		/// </summary>
		public string CommonName
		{
			get { return commonName; }
			set
			{
				CheckInUse();
				commonName = value;
			}
		}

		/// <summary>
		/// Gets or sets the certificate validator.
		/// </summary>
		/// <value>A <see cref="ICertificateVerifier"/> object. This property never returns a null value.
		/// If set to null, this property returns <see cref="Rebex.Net.CertificateVerifier.Default"/>.</value>
		public ICertificateVerifier CertificateVerifier
		{
			get { return certificateVerifier; }
			set
			{
				CheckInUse();

				// Null resets to the default verifier, so the getter never returns null.
				if (value == null)
					value = Rebex.Net.CertificateVerifier.Default;

				certificateVerifier = value;
			}
		}

		internal IServerCertificateHandler ServerCertificateHandler
		{
			get
			{
				// A null handler is replaced on first read by the shared default, which
				// SelectServerCertificate treats as having no custom handler.
				var handler = serverCertificateHandler;
				if (handler == null)
				{
					serverCertificateHandler = handler = DefaultServerCertificateHandler.Instance;
				}
				return handler;
			}
			set
			{
				CheckInUse();
				serverCertificateHandler = value;
			}
		}

		internal int ClientHelloMinSize
		{
			get { return clientHelloMinSize; }
			set { clientHelloMinSize = value; }
		}

		/// <summary>
		/// Gets or sets the server certificate chain.
		/// </summary>
		/// <value>The certificate chain.</value>
		public CertificateChain Certificate
		{
			get
			{
				// The field is read once into a local, so the null check and the indexing use the
				// same array even if the field is replaced meanwhile.
				var certificates = this.certificates;
				if (certificates == null || certificates.Length == 0)
				{
					return null;
				}
				return certificates[0];
			}
			set
			{
				CheckInUse();
				if (value != null)
				{
					// The setter replaces the whole list with a single chain. Null stores the
					// shared empty list, after which the getter returns null.
					certificates = new CertificateChain[1] { value };
				}
				else
				{
					certificates = emptyCertificateList;
				}
			}
		}

		internal CertificateChain[] Certificates
		{
			get
			{
				var certificates = this.certificates;
				if (certificates == null)
				{
					// A null list is replaced on first read by the shared empty array, so callers
					// never see null.
					certificates = this.certificates = emptyCertificateList;
				}
				return certificates;
			}
			set
			{
				CheckInUse();
				this.certificates = value;
			}
		}

		/// <summary>
		/// Gets or sets the certificate request handler.
		/// </summary>
		/// <value>A <see cref="Rebex.Net.CertificateRequestHandler"/> object.</value>
		public ICertificateRequestHandler CertificateRequestHandler
		{
			get { return certificateRequestHandler; }
			set
			{
				CheckInUse();
				// Null maps to the handler that supplies no certificate.
				if (value == null)
					value = Rebex.Net.CertificateRequestHandler.NoCertificate;
				certificateRequestHandler = value;
			}
		}

		/// <summary>
		/// Gets or sets the currently associated SSL session identifier (Session ID).
		/// </summary>
		/// <value>The value of session identifier.</value>
		[Obsolete("SessionID property has been deprecated and will be removed. Use the Session property instead.", true)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string SessionID
		{
			get { return sessionID; }
			set
			{
				CheckInUse();
				if (value == null)
					sessionID = null;
				else
					sessionID = value;
			}
		}

		/// <summary>
		/// Gets or sets the currently associated SSL session.
		/// </summary>
		/// <value>Current instance of <see cref="TlsSession"/>.</value>
		public TlsSession Session
		{
			get
			{
				// Prefers the explicit session. Otherwise a session is built from the deprecated
				// ID string on every read, and null is returned when neither is set.
				if (session != null)
				{
					return session;
				}
				else
					if (sessionID != null)
				{
					return TlsSession.FromID(sessionID);
				}
				else
				{
					return null;
				}
			}
			set
			{
				CheckInUse();
				if (value == null)
					session = null;
				else
					session = value;
			}
		}

		/// <summary>
		/// Gets or sets the acceptable certificate authorities.
		/// </summary>
		/// <value>An array of <see cref="DistinguishedName"/> instances.</value>
		public DistinguishedName[] AcceptableAuthorities
		{
			get { return acceptableAuthorities; }
			set
			{
				CheckInUse();
				acceptableAuthorities = value;
			}
		}

		/// <summary>
		/// Null-safe view used internally: returns an empty array rather than null.
		/// </summary>
		internal DistinguishedName[] GetAcceptableAuthorities()
		{
			var ca = acceptableAuthorities;
			if (ca == null)
			{
				ca = emptyDNList;
			}
			return ca;
		}

		/// <summary>
		/// Gets or sets a certificate validation policy.
		/// </summary>
		/// <value>A <see cref="TlsCertificatePolicy"/> object.</value>
		public TlsCertificatePolicy CertificatePolicy
		{
			get { return certificatePolicy; }
			set
			{
				CheckInUse();
				certificatePolicy = value;
			}
		}

		/// <summary>
		/// Gets or sets ephemeral Diffie-Hellman parameters.
		/// </summary>
		/// <value>An <see cref="DiffieHellmanParameters"/> instance to use or null.</value>
		public DiffieHellmanParameters EphemeralDiffieHellmanParameters
		{
			get
			{
				return diffieHellmanParameters;
			}
			set
			{
				CheckInUse();
				diffieHellmanParameters = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum accepted size of the key derived during Diffie-Hellman key exchange
		/// measured in bits.
		/// </summary>
		/// <value>The key size in bits.</value>
		/// <exception cref="ArgumentOutOfRangeException">The value of this property is less than 512 or
		/// greater than 16384.</exception>
		public int MinimumDiffieHellmanKeySize
		{
			get { return minimumDiffieHellmanKeySize; }
			set
			{
				// The bounds are inclusive: 512 and 16384 are accepted, while 511 or 16385 throws.
				// This setter does not call CheckInUse.
				if (value < 512 || value > 16384)
					throw Error.ArgumentOutOfRange("value", value, "Unsupported key size.");

				this.minimumDiffieHellmanKeySize = value;
			}
		}

		/// <summary>
		/// Gets or sets the temporary RSA parameters.
		/// </summary>
		public System.Security.Cryptography.RSAParameters TemporaryRSAParameters
		{
			get { return rsaParameters; }
			set
			{
				CheckInUse();
				rsaParameters = value;
			}
		}

		/// <summary>
		/// Sets the application layer protocols.
		/// </summary>
		/// <param name="value">The protocol names.</param>
		public void SetApplicationLayerProtocols(params string[] value)
		{
			CheckInUse();
			// Stores a copy, so later changes to the caller's array do not leak in; null clears
			// the list.
			applicationLayerProtocols = value == null ? EmptyStringArray : (string[])value.Clone();
		}

		/// <summary>
		/// Gets the application layer protocols.
		/// </summary>
		/// <returns>The protocol names.</returns>
		public string[] GetApplicationLayerProtocols()
		{
			// Returns a copy, or the shared empty array when nothing is set.
			return applicationLayerProtocols.Length == 0 ? EmptyStringArray : (string[])applicationLayerProtocols.Clone();
		}

		internal bool ForceRenegotiation
		{
			get { return forceRenegotiation; }
			set { forceRenegotiation = value; }
		}

		internal bool PskDheOnly
		{
			get { return pskDheOnly; }
			set { pskDheOnly = value; }
		}

		internal TlsVersion[] SupportedVersions
		{
			get { return supportedVersions; }
			// The setter stores a copy, while the getter returns the stored array itself.
			set { this.supportedVersions = value == null ? null : value.ToArray(); }
		}

		/// <summary>
		/// Returns false when the DisableExtendedMasterSecret option flag is set; otherwise the
		/// result depends on whether the platform supports extended master secret.
		/// </summary>
		internal bool UseExtendedMasterSecret()
		{
			if ((options & TlsOptions.DisableExtendedMasterSecret) != 0)
			{
				return false;
			}
			return AsymmetricKeyAlgorithm.IsExtendedMasterSecretSupported();
		}

		#region Core PAL

		/// <summary>
		/// Only full support counts; every other AlgorithmSupport value yields false.
		/// </summary>
		internal bool IsAlgorithmSupported(AsymmetricKeyAlgorithmId algorithm, string name)
		{
			return AsymmetricKeyAlgorithm.GetSupport(algorithm, name, 0) == AlgorithmSupport.Supported;
		}

		/// <summary>
		/// A group is usable only when it maps to a known curve, that curve lies within
		/// AllowedCurves, and the helper reports the curve usable for the protocol.
		/// </summary>
		internal bool IsNamedGroupSupported(EncodedNamedGroup namedGroup, TlsProtocol protocol)
		{
			TlsEllipticCurve curve;
			string curveName, curveAlias;
			int keySize;
			if (!NamedGroupHelper.TryGetCurve(namedGroup, out curve, out curveName, out curveAlias, out keySize))
			{
				return false;
			}

			// Every bit of curve must be present in AllowedCurves. For example, if AllowedCurves
			// holds only P256 and P384, a P521 group fails here.
			if ((curve & AllowedCurves) != curve)
			{
				return false;
			}

			return NamedGroupHelper.IsCurveSupported(protocol, curve, curveName);
		}

		#endregion

		/// <summary>
		/// Server-only check on the configured chains. Null chains and chains without a leaf are
		/// skipped, but a leaf with no private key causes a fatal HandshakeFailure. A client, or a
		/// server with no list set, passes.
		/// </summary>
		internal void PerformCertCheckFirstPass()
		{
			if (this.Entity != TlsConnectionEnd.Server)
				return;

			if (certificates == null)
				return;

			var chains = certificates;
			for (int i = 0; i < chains.Length; i++)
			{
				var certificateChain = chains[i];
				if (certificateChain != null &&
					certificateChain.LeafCertificate != null && !certificateChain.LeafCertificate.HasPrivateKey())
				{
					throw new TlsException(AlertLevel.Fatal, AlertDescription.HandshakeFailure, "Specified server certificate has no associated private key.", null);
				}
			}
		}

		/// <summary>
		/// Server-only wrapper that reports failures as fatal HandshakeFailure TlsExceptions.
		/// </summary>
		internal void PerformPskCertCheck(ArraySpan<CertificateChain> serverCertificates)
		{
			if (this.Entity != TlsConnectionEnd.Server)
				return;

			PerformPskCertCheck(serverCertificates, message => new TlsException(AlertLevel.Fatal, AlertDescription.HandshakeFailure, message, null));
		}

		/// <summary>
		/// Stricter than PerformCertCheckFirstPass: an empty list, a null chain, a chain containing
		/// a null certificate, or a leaf without a private key each fail. The message is passed to
		/// exceptionCreator, so callers choose the exception type, and the first failing index ends
		/// the check.
		/// </summary>
		internal static void PerformPskCertCheck(ArraySpan<CertificateChain> serverCertificates, Func<string, Exception> exceptionCreator)
		{
			if (serverCertificates.IsEmpty)
			{
				throw exceptionCreator("Server certificate was not specified.");
			}

			for (int i = 0; i < serverCertificates.Count; ++i)
			{
				var certificateChain = serverCertificates[i];
				if (certificateChain == null)
				{
					throw exceptionCreator(StringHelper.Format("Server certificate at index {0} is null.", i));
				}

				// Null certificates are caught here, before LeafCertificate is used below.
				if (certificateChain.Any(cert => cert == null))
				{
					throw exceptionCreator(StringHelper.Format("Server certificate at index {0} is invalid.", i));
				}

				if (!certificateChain.LeafCertificate.HasPrivateKey())
				{
					throw exceptionCreator(StringHelper.Format("Server certificate at index {0} has no associated private key.", i));
				}
			}
		}

		/// <summary>
		/// With no custom handler, the default certificate is chosen directly; otherwise the
		/// handler's SelectCertificate decides. The field is tested rather than the property, so no
		/// default handler is assigned as a side effect.
		/// </summary>
		internal void SelectServerCertificate(ClientHelloInfo clientHelloInfo)
		{
			if (clientHelloInfo == null)
				throw new ArgumentNullException(nameof(clientHelloInfo));

			if (this.serverCertificateHandler == null || this.serverCertificateHandler == DefaultServerCertificateHandler.Instance)
			{
				clientHelloInfo.SelectedCertificate = clientHelloInfo.DefaultCertificate;
				return;
			}

			ServerCertificateHandler.SelectCertificate(clientHelloInfo);
		}

		/// <summary>
		/// Gets or sets an X.509 chain mode property.
		/// </summary>
		/// <value>A value from the <see cref="TlsCertificateChainMode"/> enumeration.</value>
		public TlsCertificateChainMode CertificateChainMode
		{
			get { return certificateChainMode; }
			set
			{
				// Each public mode maps to one core mode. Any other value throws before either
				// field changes, so the two fields stay consistent.
				switch (value)
				{
					case TlsCertificateChainMode.WithoutRoot:
						coreChainMode = CoreCertificateChainMode.Internal;
						break;
					case TlsCertificateChainMode.LeafOnly:
						coreChainMode = CoreCertificateChainMode.LeafOnly;
						break;
					case TlsCertificateChainMode.SuppliedChain:
						coreChainMode = CoreCertificateChainMode.SuppliedChain;
						break;
					default:
						throw Error.ArgumentOutOfRange("value", value, "Argument is out of range of valid values.");
				}
				certificateChainMode = value;
			}
		}

		/// <summary>
		/// Changes only through the CertificateChainMode setter.
		/// </summary>
		internal CoreCertificateChainMode CoreCertificateChainMode { get { return coreChainMode; } }

		internal TlsSessionCache SessionCache
		{
			get { return sessionCache; }
			set { sessionCache = value; }
		}

		/// <summary>
		/// Returns null when the lowest bit of options is clear; otherwise returns the explicitly
		/// set cache, or the shared default when none was set.
		/// </summary>
		internal TlsSessionCache GetSessionCache()
		{
			if (((int)options & 1) == 0)
			{
				return null;
			}

			var cache = SessionCache;
			if (cache == null)
			{
				cache = SessionCacheDefaults.Shared;
			}
			return cache;
		}

		#region Platform defaults

		/// <summary>
		/// Builds the default TLS 1.3 list, AES-128-GCM first and then AES-256-GCM, along with the
		/// matching raw codes and public wrappers, all in the same order.
		/// </summary>
		private static void InitializeDefaultCipherSuites()
		{
			defaultTls13CipherSuites = new StandardCipherSuite[]
			{
				TlsSymmetricCipherSuite.TLS_AES_128_GCM_SHA256.ToStandardCipherSuite().GetValue(),
				TlsSymmetricCipherSuite.TLS_AES_256_GCM_SHA384.ToStandardCipherSuite().GetValue(),
			};
			defaultRawTls13CipherSuites = defaultTls13CipherSuites.Select(toRawCipherSuite).ToArray();
			// Each public wrapper is created from the suite's ToString name.
			defaultSymmetricCipherSuites = defaultTls13CipherSuites.Select(suite => new TlsSymmetricCipherSuite(suite.ToString())).ToArray();
		}

		/// <summary>
		/// Builds the platform named group setup from whichever groups the platform reports as
		/// available, at most three. When X25519 is available the order is X25519, secp256r1,
		/// secp384r1; without it, secp256r1, secp384r1, secp521r1. The result replaces the shared
		/// static only if the static still holds currentSetup.
		/// </summary>
		private static TlsNamedGroupSetup GetNamedGroupsForPlatformConfigurationSetup(TlsNamedGroupSetup currentSetup,
			int cryptoAlgorithmAvailabilityVersion)
		{
			TlsNamedGroupSetup setup;
			// When named groups are not supported at all, an empty platform-default setup is
			// produced.
			if (!TlsNamedGroup.IsSupported())
			{
				setup = new TlsNamedGroupSetup(ArraySpan<TlsNamedGroup>.Empty, ArraySpan<NamedGroupInfo>.Empty, true, cryptoAlgorithmAvailabilityVersion);
			}
			else
			{
				// the groups defined in RFC 8446 whose availability depends on the platform
				var namedGroups = new TlsNamedGroup[3];
				var grp = 0;
				if (TlsNamedGroup.X25519.IsAvailable)
				{
					namedGroups[grp++] = TlsNamedGroup.X25519;
					if (TlsNamedGroup.Secp256r1.IsAvailable)
						namedGroups[grp++] = TlsNamedGroup.Secp256r1;
					if (TlsNamedGroup.Secp384r1.IsAvailable)
						namedGroups[grp++] = new TlsNamedGroup(TlsNamedGroup.Secp384r1.Name, false);
				}
				else
				{
					if (TlsNamedGroup.Secp256r1.IsAvailable)
						namedGroups[grp++] = TlsNamedGroup.Secp256r1;
					if (TlsNamedGroup.Secp384r1.IsAvailable)
						namedGroups[grp++] = new TlsNamedGroup(TlsNamedGroup.Secp384r1.Name, false);
					if (TlsNamedGroup.Secp521r1.IsAvailable)
						namedGroups[grp++] = new TlsNamedGroup(TlsNamedGroup.Secp521r1.Name, false);
				}

				// Only the first grp entries are used, so unfilled slots are left out. Example:
				// with X25519 and secp256r1 available but not secp384r1, grp is 2.
				var publicNamedGroups = ArrayHelper.Segment(namedGroups, 0, grp);
				var internalNamedGroups = publicNamedGroups.Select(ngi => ngi.ToInternalValue()).ToArray();
				setup = new TlsNamedGroupSetup(publicNamedGroups, internalNamedGroups, true, cryptoAlgorithmAvailabilityVersion);
			}

			// The compare-exchange publishes the result only if no other thread has already
			// replaced currentSetup; the computed setup is returned either way.
			Interlocked.CompareExchange(ref platformNamedGroupSetup, setup, currentSetup);
			return setup;
		}

		/// <summary>
		/// The default PSK setup holds only the DHE-based mode.
		/// </summary>
		private static void SetPskKeyModesPlatformDefaults()
		{
			platformPskExchangeModeSetup = new TlsPskKeyExchangeModeSetup(
				new[] { TlsPskKeyExchangeModeCore.PskKeyExchangeDhe },
				new[] { TlsPskKeyExchangeMode.Psk_dhe_ke });
		}

		/// <summary>
		/// Default signature scheme list: ECDSA with SHA-2, RSA-PSS, and PKCS#1 v1.5 with SHA-2,
		/// with the SHA-1 schemes last. It is published to the shared static by compare-exchange,
		/// as the named groups are.
		/// </summary>
		private static TlsSignatureSchemeSetup GetSignatureSchemesPlatformConfigurationSetup(TlsSignatureSchemeSetup currentSetup,
			int cryptoAlgorithmAvailabilityVersion)
		{
			var setup = new TlsSignatureSchemeSetup(new TlsSignatureScheme[]
			{
				TlsSignatureScheme.Ecdsa_secp256r1_sha256,
				TlsSignatureScheme.Ecdsa_secp384r1_sha384,
				TlsSignatureScheme.Ecdsa_secp521r1_sha512,
				TlsSignatureScheme.Rsa_pss_rsae_sha256,
				TlsSignatureScheme.Rsa_pss_rsae_sha384,
				TlsSignatureScheme.Rsa_pss_rsae_sha512,
				TlsSignatureScheme.Rsa_pss_pss_sha256,
				TlsSignatureScheme.Rsa_pss_pss_sha384,
				TlsSignatureScheme.Rsa_pss_pss_sha512,
				TlsSignatureScheme.Rsa_pkcs1_sha256,
				TlsSignatureScheme.Rsa_pkcs1_sha384,
				TlsSignatureScheme.Rsa_pkcs1_sha512,
				TlsSignatureScheme.Ecdsa_sha1,
				TlsSignatureScheme.Rsa_pkcs1_sha1,
				TlsSignatureScheme.Dsa_sha1,
			}, true, cryptoAlgorithmAvailabilityVersion);

			Interlocked.CompareExchange(ref platformSignatureSchemeSetup, setup, currentSetup);
			return setup;
		}

		#endregion

		#region Setup with availability info

		/// <summary>
		/// Both wrappers go through GetSupportedNamedGroupsAndConfiguration, so reading either one
		/// may rebuild both setups.
		/// </summary>
		private TlsNamedGroupSetup GetNamedGroupsSetup()
		{
			return GetSupportedNamedGroupsAndConfiguration().NamedGroups;
		}

		private TlsSignatureSchemeSetup GetSignatureSchemesSetup()
		{
			return GetSupportedNamedGroupsAndConfiguration().SignatureSchemes;
		}

		/// <summary>
		/// Under signatureSchemesLock, passes each setup's recorded version to
		/// CryptoHelper.HasCryptoAlgorithmAvailabilityVersion. When that returns true, the setup is
		/// regenerated with the version written back. Both setups are then returned together, so
		/// they come from one consistent read.
		/// </summary>
		private ConfigurationForClientHello GetSupportedNamedGroupsAndConfiguration()
		{
			lock (signatureSchemesLock)
			{
				var groups = supportedNamedGroups;
				var groupsVersion = groups.CryptoAlgorithmAvailabilityVersion;
				if (CryptoHelper.HasCryptoAlgorithmAvailabilityVersion(ref groupsVersion))
				{
					groups = GetNamedGroupsWithInitializedAvailabilityInfo(groupsVersion);
				}
				var signatureSchemes = supportedSignatureSchemes;
				var schemesVersion = signatureSchemes.CryptoAlgorithmAvailabilityVersion;
				if (CryptoHelper.HasCryptoAlgorithmAvailabilityVersion(ref schemesVersion))
				{
					signatureSchemes = GetSignatureSchemesWithInitializedAvailabilityInfo(schemesVersion);
				}
				return new ConfigurationForClientHello(groups, signatureSchemes);
			}
		}

		/// <summary>
		/// If the current setup is the empty platform default, generates the platform scheme list;
		/// otherwise rebuilds the same schemes with the new version. The result replaces
		/// supportedSignatureSchemes, and the caller holds signatureSchemesLock.
		/// </summary>
		private TlsSignatureSchemeSetup GetSignatureSchemesWithInitializedAvailabilityInfo(int cryptoAlgorithmAvailabilityVersion)
		{
			var currentSigSchemeSetup = this.supportedSignatureSchemes;
			TlsSignatureScheme.EnsureInitialized();
			TlsSignatureSchemeSetup generatedSchemes;
			if (currentSigSchemeSetup.PublicSignatureSchemes.IsEmpty && currentSigSchemeSetup.IsDefaultForPlatform)
			{
				generatedSchemes = GetSignatureSchemesPlatformConfigurationSetup(currentSigSchemeSetup, cryptoAlgorithmAvailabilityVersion);
			}
			else
			{
				generatedSchemes = currentSigSchemeSetup.WithAvailabilityVersion(cryptoAlgorithmAvailabilityVersion);
			}

			if (generatedSchemes.IsDefaultForPlatform)
			{
				Interlocked.CompareExchange(ref platformSignatureSchemeSetup, this.supportedSignatureSchemes, currentSigSchemeSetup);
			}

			this.supportedSignatureSchemes = generatedSchemes;
			return generatedSchemes;
		}

		/// <summary>
		/// Same pattern for named groups. An empty platform default is replaced by the generated
		/// platform groups; any other setup is rebuilt with the new version, which recomputes which
		/// groups are available.
		/// </summary>
		private TlsNamedGroupSetup GetNamedGroupsWithInitializedAvailabilityInfo(int cryptoAlgorithmAvailabilityVersion)
		{
			var currentNamedGroups = this.supportedNamedGroups;
			TlsNamedGroup.EnsureInitialized();
			TlsNamedGroupSetup generatedNamedGroups;
			if (currentNamedGroups.IsDefaultForPlatform && currentNamedGroups.PublicNamedGroups.IsEmpty)
			{
				this.supportedNamedGroups = generatedNamedGroups = GetNamedGroupsForPlatformConfigurationSetup(currentNamedGroups, cryptoAlgorithmAvailabilityVersion);
			}
			else
			{
				generatedNamedGroups = this.supportedNamedGroups.WithAvailabilityVersion(cryptoAlgorithmAvailabilityVersion);
			}

			if (generatedNamedGroups.IsDefaultForPlatform)
			{
				Interlocked.CompareExchange(ref platformNamedGroupSetup, generatedNamedGroups, currentNamedGroups);
			}

			this.supportedNamedGroups = generatedNamedGroups;
			return generatedNamedGroups;
		}

		#endregion

		#region TlsSetups

		/// <summary>
		/// Pairs the two setups read in one critical section, so a caller gets named groups and
		/// signature schemes from the same moment.
		/// </summary>
		internal struct ConfigurationForClientHello
		{
			public TlsSignatureSchemeSetup SignatureSchemes;
			public TlsNamedGroupSetup NamedGroups;

			public ConfigurationForClientHello(TlsNamedGroupSetup namedGroups, TlsSignatureSchemeSetup signatureSchemes)
			{
				this.SignatureSchemes = signatureSchemes;
				this.NamedGroups = namedGroups;
			}
		}

		/// <summary>
		/// Cipher suites available for use.
		/// </summary>
		internal struct InternalTlsCipherSuitesSetup
		{
			/// <summary>
			/// Index-aligned views: entry i of rawCipherSuites is the wire code of entry i of
			/// tls13CipherSuites.
			/// </summary>
			public ArraySpan<StandardCipherSuite> tls13CipherSuites;
			public ArraySpan<ushort> rawCipherSuites;

			public InternalTlsCipherSuitesSetup(ArraySpan<StandardCipherSuite> cipherSuites, ArraySpan<ushort> rawCipherSuites)
			{
				this.tls13CipherSuites = cipherSuites;
				this.rawCipherSuites = rawCipherSuites;
			}
		}

		/// <summary>
		/// Keeps the internal and public forms of the PSK modes side by side, in the same order.
		/// </summary>
		internal struct TlsPskKeyExchangeModeSetup
		{
			public ArraySpan<TlsPskKeyExchangeModeCore> InternalPskExchangeModes;
			public ArraySpan<TlsPskKeyExchangeMode> PublicPskExchangeModes;

			public TlsPskKeyExchangeModeSetup(ArraySpan<TlsPskKeyExchangeModeCore> internalPskExchangeModes, ArraySpan<TlsPskKeyExchangeMode> publicExchangeModes)
			{
				this.InternalPskExchangeModes = internalPskExchangeModes;
				this.PublicPskExchangeModes = publicExchangeModes;
			}
		}

		/// <summary>
		/// Signature scheme setup whose TLS 1.3 codes and lookup table are derived once in the
		/// constructor from the public list.
		/// </summary>
		internal class TlsSignatureSchemeSetup
		{
			[Immutable]
			public ArraySpan<TlsSignatureScheme> PublicSignatureSchemes;

			[Immutable]
			public ArraySpan<SignatureSchemeCode> Tls13SchemeCodes;

			[Immutable]
			public Dictionary<SignatureAndHashAlgorithm, TlsSignatureScheme> SchemesBySignatureAndHash;

			public TlsSignatureSchemeSetup(ArraySpan<TlsSignatureScheme> publicSignatureSchemes, bool isDefaultForPlatform, int cryptoAlgorithmAvailabilityVersion)
			{
				this.PublicSignatureSchemes = publicSignatureSchemes;
				// Only schemes usable in TLS 1.3 contribute codes, and they keep their order.
				this.Tls13SchemeCodes = this.PublicSignatureSchemes
					.Where(scheme => scheme.IsAvailableInTLS13)
					.Select(scheme => scheme.Tls13Code.GetValue())
					.ToArray();
				// Lookup by signature and hash pair. Schemes without a pair are left out, and two
				// schemes with the same pair would make ToDictionary throw ArgumentException.
				this.SchemesBySignatureAndHash = publicSignatureSchemes
					.Where(scheme => scheme.SignatureAndHash.HasValue)
					.ToDictionary(scheme => scheme.SignatureAndHash.GetValue());
				IsDefaultForPlatform = isDefaultForPlatform;
				CryptoAlgorithmAvailabilityVersion = cryptoAlgorithmAvailabilityVersion;
			}

			public bool IsDefaultForPlatform { get; set; }

			public int CryptoAlgorithmAvailabilityVersion { get; private set; }

			/// <summary>
			/// Returns a new setup with the same schemes and flag, so the derived data is computed
			/// again.
			/// </summary>
			public TlsSignatureSchemeSetup WithAvailabilityVersion(int cryptoAlgorithmAvailabilityVersion)
			{
				return new TlsSignatureSchemeSetup(PublicSignatureSchemes, IsDefaultForPlatform, cryptoAlgorithmAvailabilityVersion);
			}
		}

		/// <summary>
		/// Named group setup that keeps the configured public and internal lists and, at
		/// construction, derives the subset whose groups report IsAvailable in three parallel
		/// forms.
		/// </summary>
		internal class TlsNamedGroupSetup
		{
			[Immutable]
			private ArraySpan<NamedGroupInfo> internalNamedGroupInfos;

			[Immutable]
			private ArraySpan<TlsNamedGroup> publicNamedGroups;

			[Immutable]
			private ArraySpan<NamedGroupInfo> availableNamedGroupInfos;

			[Immutable]
			private ArraySpan<TlsNamedGroup> availableNamedGroups;

			[Immutable]
			private ArraySpan<NamedGroupId> availableNamedGroupIds;

			public TlsNamedGroupSetup(ArraySpan<TlsNamedGroup> publicNamedGroups, ArraySpan<NamedGroupInfo> internalNamedGroupInfos, bool isDefaultForPlatform, int cryptoAlgorithmAvailabilityVersion)
			{
				this.internalNamedGroupInfos = internalNamedGroupInfos;
				this.publicNamedGroups = publicNamedGroups;
				// Availability is sampled only here, so refreshing it takes a new instance, for
				// example through WithAvailabilityVersion.
				this.availableNamedGroups = publicNamedGroups.Where(group => group.IsAvailable).ToArray();
				this.availableNamedGroupInfos = this.availableNamedGroups.Select(group => group.ToInternalValue()).ToArray();
				this.availableNamedGroupIds = this.availableNamedGroupInfos.Select(info => info.Id).ToArray();
				IsDefaultForPlatform = isDefaultForPlatform;
				CryptoAlgorithmAvailabilityVersion = cryptoAlgorithmAvailabilityVersion;
			}

			public bool IsDefaultForPlatform { get; private set; }

			public ArraySpan<NamedGroupInfo> AvailableNamedGroupInfos
			{
				get { return availableNamedGroupInfos; }
			}

			/// <summary>
			/// The setter replaces only the internal list; the derived available lists are not
			/// recomputed.
			/// </summary>
			public ArraySpan<NamedGroupInfo> InternalNamedGroupInfos
			{
				get { return internalNamedGroupInfos; }
				set { internalNamedGroupInfos = value; }
			}

			public ArraySpan<TlsNamedGroup> PublicNamedGroups
			{
				get { return publicNamedGroups; }
			}

			public ArraySpan<TlsNamedGroup> AvailableNamedGroups
			{
				get { return availableNamedGroups; }
			}

			public ArraySpan<NamedGroupId> AvailableNamedGroupIds
			{
				get { return availableNamedGroupIds; }
			}

			public int CryptoAlgorithmAvailabilityVersion { get; private set; }

			/// <summary>
			/// Recomputes the available subsets by constructing a new instance from the same lists.
			/// </summary>
			public TlsNamedGroupSetup WithAvailabilityVersion(int cryptoAlgorithmAvailabilityVersion)
			{
				return new TlsNamedGroupSetup(publicNamedGroups, internalNamedGroupInfos, IsDefaultForPlatform, cryptoAlgorithmAvailabilityVersion);
			}
		}

		#endregion
	}
	#endregion
}
