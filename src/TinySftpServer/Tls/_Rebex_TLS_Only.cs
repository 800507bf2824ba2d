/*
 * Holds support types for the TLS 1.3 handshake. A secret value is tied to its hash size, and
 * shared labels and markers are used in key derivation. Per-handshake state tracks negotiation,
 * and a per-group store owns key-exchange worker data. Readers and writers cover the Certificate,
 * CertificateRequest, CertificateVerify, EncryptedExtensions and server pre-shared key bodies. The
 * context and the worker store check for disposal in most members and throw once disposed. A
 * whitelist keyed by handshake type decides which known extension types each message may carry.
 */
namespace TinySftpServer.Tls
{
    using System;
    using System.Collections.Generic;

    #region ServerSecret.cs
    /// <summary>
    /// Pairs a secret with the hash size it belongs to. A default-constructed instance has IsValid
    /// false, and both implicit conversions throw on such an instance.
    /// </summary>
    internal struct ServerSecret : IEquatable<ServerSecret>
    {
        private readonly Secret vhbnu;
        private readonly HashSizeInBytes slmpq;
        private readonly bool bulcd;
        /// <summary>
        /// Rejects an invalid secret or an undefined size, and requires the secret's byte count to
        /// equal the size's numeric value. For example, a 32-byte secret is accepted only with a
        /// size whose value is 32.
        /// </summary>
        public ServerSecret(Secret secret, HashSizeInBytes hasSizeInBytes)
        {
            secret.AssertValid();
            hasSizeInBytes.ValidateEnum();
            if (secret.Value.Count != (int)hasSizeInBytes)
                throw new ArgumentException("secret");

            this.vhbnu = secret;
            this.slmpq = hasSizeInBytes;
            // Only this constructor sets the flag, which is how a default(ServerSecret) can be
            // told apart from a constructed one.
            this.bulcd = true;
        }

        public bool IsValid { get { return this.bulcd; } }

        public void AssertValid()
        {
            if (!IsValid)
                Exceptions.ThrowNotInitialized<ServerSecret>();
        }

        public ReadOnlyCollection<byte> Value { get { return this.vhbnu.Value; } }
        public HashSizeInBytes HashSizeInBytes { get { return this.slmpq; } }

        /// <summary>
        /// Equality covers the secret and the size. The validity flag does not take part in
        /// equality or in the hash code.
        /// </summary>
        public bool Equals(ServerSecret other)
        {
            return
                this.vhbnu.Equals(other.vhbnu) &&
                this.slmpq.Equals(other.slmpq);
        }

        public override bool Equals(object obj)
        {
            return !ReferenceEquals(obj, null) && obj is ServerSecret && Equals((ServerSecret)obj);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (secret hash × 397) XOR size hash.
            return this.vhbnu.GetHashCode() * 397 ^ this.slmpq.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("ServerSecret: HashHashSizeInBytes: {0}, Secret: {1}", this.slmpq, this.vhbnu);
        }

        /// <summary>
        /// Both conversions call AssertValid first, so converting an unconstructed instance throws
        /// instead of handing out empty data.
        /// </summary>
        public static implicit operator Secret(ServerSecret serverSecret)
        {
            serverSecret.AssertValid();
            return serverSecret.vhbnu;
        }

        public static implicit operator ReadOnlyCollection<byte>(ServerSecret serverSecret)
        {
            serverSecret.AssertValid();
            return serverSecret.Value;
        }
    }
    #endregion

    #region TlsExtensionData.cs
    /// <summary>
    /// The base Read always throws, so every extension type that carries data must override it.
    /// </summary>
    internal class TlsExtensionData : TlsComponent
    {
        private const string SpecificImplementationRequired = "Specific implementation required.";

        public virtual void Read(TlsStream tlsStream)
        {
            throw new InvalidOperationException(SpecificImplementationRequired);
        }
    }
    #endregion

    #region Constants.cs
    /// <summary>
    /// Shared message strings, byte markers, sizes and key-derivation labels for the TLS 1.3 code.
    /// </summary>
    internal static class Constants
    {
        public const string PskExtensionIsUninitialized = "Invalid (uninitialized) extension.";
        public const string KeyChangeMustNotSpanHandshakes = "Handshake messages MUST NOT span key changes.";

        /// <summary>
        /// Two 8-byte markers that are identical except for their final byte.
        /// </summary>
        public static readonly byte[] Tls13DowngradeToTls12MarkerWithMinSupported = new byte[] { 0x44, 0x4F, 0x57, 0x4E, 0x47, 0x52, 0x44, 0x01 };
        public static readonly byte[] Tls13DowngradeToTls12MarkerWithMaxSupported = new byte[] { 0x44, 0x4F, 0x57, 0x4E, 0x47, 0x52, 0x44, 0x00 };

        public const int SafeCurve25519LargOrderLengthInBytes = 32;
        public const int MaxSessionIdLength = 32;

        public const byte LegacyCompressionMethods_NullMethod = 0;

        public const byte ContentType_AlertOrHandshakeWithinAlertOrHandshake = 0;

        public const byte Tls12RenegotiationInfoValueLength = 1;

        public const string Tls13_Resumption_PskHmacHandshakeContext = "HelloRetryRequest";
        /// <summary>
        /// The SHA-256 hash of the ASCII bytes of the string above, a 32-byte value computed once
        /// when the type is first used.
        /// </summary>
        public static readonly byte[] Ccs100ms = Rebex.Security.Cryptography.HashingAlgorithm.ComputeHash(Rebex.Security.Cryptography.HashingAlgorithmId.SHA256, System.Text.Encoding.ASCII.GetBytes(Tls13_Resumption_PskHmacHandshakeContext));

        /// <summary>
        /// Every derivation label below is this prefix joined to a short label, so "key" becomes
        /// "tls13 key", as TLS 1.3 labels are formed.
        /// </summary>
        public const string Tls13_Prefix = "tls13 ";

        public const string ClientEarlyTrafficLabel = "c e traffic";
        public const string ClientHandshakeTrafficLabel = "c hs traffic";
        public const string ServerHandshakeTrafficLabel = "s hs traffic";
        public const string ClientApplicationTrafficLabel = "c ap traffic";
        public const string ServerApplicationTrafficLabel = "s ap traffic";
        public const string TrafficUpdateLabel = "traffic upd";
        public const string DerivedLabel = "derived";
        public const string KeyLabel = "key";
        public const string IvLabel = "iv";
        public const string FinishedLabel = "finished";
        public const string ResumptionBinderLabel = "res binder";
        public const string ResumptionMasterLabel = "res master";
        public const string ResumptionLabel = "resumption";

        /// <summary>
        /// Each variable is built once from its full prefixed label and is shared by all callers
        /// through the read-only properties below.
        /// </summary>
        private static readonly TlsDerivedVariable clientEarlyTraffic = new TlsDerivedVariable(Tls13_Prefix + ClientEarlyTrafficLabel);
        private static readonly TlsDerivedVariable clientHandshakeTraffic = new TlsDerivedVariable(Tls13_Prefix + ClientHandshakeTrafficLabel);
        private static readonly TlsDerivedVariable serverHandshakeTraffic = new TlsDerivedVariable(Tls13_Prefix + ServerHandshakeTrafficLabel);
        private static readonly TlsDerivedVariable clientApplicationTraffic = new TlsDerivedVariable(Tls13_Prefix + ClientApplicationTrafficLabel);
        private static readonly TlsDerivedVariable serverApplicationTraffic = new TlsDerivedVariable(Tls13_Prefix + ServerApplicationTrafficLabel);
        private static readonly TlsDerivedVariable trafficUpdate = new TlsDerivedVariable(Tls13_Prefix + TrafficUpdateLabel);
        private static readonly TlsDerivedVariable derived = new TlsDerivedVariable(Tls13_Prefix + DerivedLabel);
        private static readonly TlsDerivedVariable key = new TlsDerivedVariable(Tls13_Prefix + KeyLabel);
        private static readonly TlsDerivedVariable iv = new TlsDerivedVariable(Tls13_Prefix + IvLabel);
        private static readonly TlsDerivedVariable finished = new TlsDerivedVariable(Tls13_Prefix + FinishedLabel);
        private static readonly TlsDerivedVariable resumptionBinder = new TlsDerivedVariable(Tls13_Prefix + ResumptionBinderLabel);
        private static readonly TlsDerivedVariable resumptionMaster = new TlsDerivedVariable(Tls13_Prefix + ResumptionMasterLabel);
        private static readonly TlsDerivedVariable resumption = new TlsDerivedVariable(Tls13_Prefix + ResumptionLabel);

        public static TlsDerivedVariable ClientEarlyTraffic { get { return clientEarlyTraffic; } }
        public static TlsDerivedVariable ClientHandshakeTraffic { get { return clientHandshakeTraffic; } }
        public static TlsDerivedVariable ServerHandshakeTraffic { get { return serverHandshakeTraffic; } }
        public static TlsDerivedVariable ClientApplicationTraffic { get { return clientApplicationTraffic; } }
        public static TlsDerivedVariable ServerApplicationTraffic { get { return serverApplicationTraffic; } }
        public static TlsDerivedVariable TrafficUpdate { get { return trafficUpdate; } }
        public static TlsDerivedVariable Derived { get { return derived; } }
        public static TlsDerivedVariable Key { get { return key; } }
        public static TlsDerivedVariable Iv { get { return iv; } }
        public static TlsDerivedVariable Finished { get { return finished; } }
        public static TlsDerivedVariable ResumptionBinder { get { return resumptionBinder; } }
        public static TlsDerivedVariable ResumptionMaster { get { return resumptionMaster; } }
        public static TlsDerivedVariable Resumption { get { return resumption; } }
    }
    #endregion

    #region HandshakeContexts.cs
    /// <summary>
    /// Mutable per-handshake state: supported algorithms, negotiated parameters, client offers,
    /// flags and the transcript hash. The supported algorithm collections are fixed at
    /// construction, and the other fields are replaced as the handshake advances. Dispose releases
    /// the transcript hash, after which the members that call AssertValid throw.
    /// </summary>
    internal class HandshakeContexts : IDisposable
    {
        /// <summary>
        /// The default supported versions list TLS 1.3 first and TLS 1.2 second.
        /// </summary>
        private static readonly ReadOnlyCollection<ProtocolVersion> defaultSupportedVersions = (ReadOnlyCollection<ProtocolVersion>)new ProtocolVersion[] { ProtocolVersion.Tls13, ProtocolVersion.Tls12 };
        /// <summary>
        /// Used as ClientPskKeyExchangeModes until a value is assigned. It holds only the
        /// PSK-with-DHE mode.
        /// </summary>
        private static readonly ReadOnlyList<PskKeyExchangeMode> defaultPskKeyExchangeModes = (ReadOnlyList<PskKeyExchangeMode>)new PskKeyExchangeMode[] { PskKeyExchangeMode.PskDheKe };

        private bool disposed;
        private HandshakeState state;
        private ReadOnlyList<ProtocolVersion> supportedVersions;
        private TranscriptHash transferedHandshakesTranscriptHash;

        private readonly ReadOnlyCollection<Rebex.Net.Tls13.StandardCipherSuite> supportedCipherSuites;
        private readonly ReadOnlyCollection<NamedGroupInfo> supportedNamedGroupInfos;
        private readonly ReadOnlyCollection<NamedGroup> supportedNamedGroups;
        private readonly ReadOnlyCollection<SignatureScheme> supportedSignatureAlgorithms;

        private bool isMiddleboxCompatibilityModeOn;
        private bool isSessionTicketAllowed;
        private bool isZeroRttDataConsumed;
        private bool isPostHandshakeAuthenticationEnabled;

        private Optional<Rebex.Net.TlsParameters> negotiatedConfiguration;
        private ReadOnlyList<KeyShareEntry> clientKeyShares;
        private ReadOnlyList<PskKeyExchangeMode> clientPskKeyExchangeModes;

        private readonly ReadOnlyCollection<ushort> supportedRawCipherSuites;
        /// <summary>
        /// Seeded from a random 64-bit number at construction. It is readable and writable even
        /// after Dispose, and it is the only value Copy carries over.
        /// </summary>
        private ulong randomKeySequneceNumber;
        /// <summary>
        /// Null means no explicit choice was made, and the PSK members below then fall back to the
        /// negotiated parameters. After any assignment it is never null again.
        /// </summary>
        private int? choosenPskSecretMaximumHashSizeInBytes;

        public HandshakeContexts(
            ReadOnlyCollection<Rebex.Net.Tls13.StandardCipherSuite> cipherSuites,
            ReadOnlyCollection<ushort> rawCipherSuites,
            ReadOnlyCollection<NamedGroupInfo> namedGroupsInfos,
            ReadOnlyCollection<NamedGroup> namedGroups,
            ReadOnlyCollection<SignatureScheme> signatureAlgorithms)
        {
            // Cipher suites, named group infos and signature algorithms must each be non-empty.
            // The named groups and raw cipher suite collections are not checked.
            if (cipherSuites.IsEmpty) throw new ArgumentException("Collection cannot be empty.", "cipherSuites");
            if (namedGroupsInfos.IsEmpty) throw new ArgumentException("Collection cannot be empty.", "namedGroupsInfos");
            if (signatureAlgorithms.IsEmpty) throw new ArgumentException("Collection cannot be empty.", "signatureAlgorithms");

            this.supportedCipherSuites = cipherSuites;
            this.supportedNamedGroupInfos = namedGroupsInfos;
            this.supportedNamedGroups = namedGroups;
            this.supportedSignatureAlgorithms = signatureAlgorithms;

            // Starts from the shared static default. Assigning SupportedVersions replaces the
            // reference for this instance only.
            this.supportedVersions = (ReadOnlyList<ProtocolVersion>)defaultSupportedVersions;
            this.isMiddleboxCompatibilityModeOn = false;
            this.transferedHandshakesTranscriptHash = new TranscriptHash();
            this.isSessionTicketAllowed = true;
            this.isZeroRttDataConsumed = false;
            // Taken from a build-wide constant, and it can be changed later through the property.
            this.isPostHandshakeAuthenticationEnabled = ConstantsCore.IsPostHandshakeAuthenticationEnabled;
            this.negotiatedConfiguration = Optional<Rebex.Net.TlsParameters>.None;
            this.clientKeyShares = CollectionHelper.CreateEmpty<KeyShareEntry>();
            this.clientPskKeyExchangeModes = defaultPskKeyExchangeModes;
            this.supportedRawCipherSuites = rawCipherSuites;
            // Drawn fresh for each context, so two contexts created in a row start from different
            // sequence numbers.
            this.randomKeySequneceNumber = RandomNumbersCoreContent.NextUInt64Number;
            this.disposed = false;
        }

        /// <summary>
        /// This and every other accessor that calls AssertValid throws once the context is
        /// disposed.
        /// </summary>
        public HandshakeState State
        {
            get
            {
                AssertValid();
                return this.state;
            }
            set
            {
                AssertValid();
                this.state = value;
            }
        }

        public ReadOnlyList<ProtocolVersion> SupportedVersions
        {
            get
            {
                AssertValid();
                return this.supportedVersions;
            }
            set
            {
                AssertValid();
                this.supportedVersions = value;
            }
        }

        public Optional<Rebex.Net.TlsParameters> NegotiatedParameters
        {
            get
            {
                AssertValid();
                return this.negotiatedConfiguration;
            }
            set
            {
                AssertValid();
                this.negotiatedConfiguration = value;
            }
        }

        public ReadOnlyCollection<Rebex.Net.Tls13.StandardCipherSuite> SupportedCipherSuites 
        { 
            get 
            {
                AssertValid();
                return this.supportedCipherSuites; 
            } 
        }
        public ReadOnlyCollection<NamedGroupInfo> SupportedNamedGroupInfos 
        {
            get
            {
                AssertValid();
                return this.supportedNamedGroupInfos;
            }
        }
        public ReadOnlyCollection<NamedGroup> SupportedNamedGroups
        {
            get
            {
                AssertValid();
                return this.supportedNamedGroups;
            }
        }
        public ReadOnlyCollection<SignatureScheme> SupportedSignatureAlgorithms
        {
            get
            {
                AssertValid();
                return this.supportedSignatureAlgorithms;
            }
        }

        public bool IsMiddleboxCompatibilityModeOn
        {
            get
            {
                AssertValid();
                return this.isMiddleboxCompatibilityModeOn;
            }
            set
            {
                AssertValid();
                this.isMiddleboxCompatibilityModeOn = value;
            }
        }

        public bool IsSessionTicketAllowed
        {
            get
            {
                AssertValid();
                return this.isSessionTicketAllowed;
            }
            set
            {
                AssertValid();
                this.isSessionTicketAllowed = value;
            }
        }

        public bool IsZeroRttDataConsumed
        {
            get
            {
                AssertValid();
                return this.isZeroRttDataConsumed;
            }
            set
            {
                AssertValid();
                this.isZeroRttDataConsumed = value;
            }
        }

        public bool IsPostHandshakeAuthenticationEnabled
        {
            get
            {
                AssertValid();
                return this.isPostHandshakeAuthenticationEnabled;
            }
            set
            {
                AssertValid();
                this.isPostHandshakeAuthenticationEnabled = value;
            }
        }

        public ReadOnlyList<KeyShareEntry> ClientKeyShares
        {
            get
            {
                AssertValid();
                return this.clientKeyShares;
            }
            set
            {
                AssertValid();
                this.clientKeyShares = value;
            }
        }

        public ReadOnlyList<PskKeyExchangeMode> ClientPskKeyExchangeModes
        {
            get
            {
                AssertValid();
                return this.clientPskKeyExchangeModes;
            }
            set
            {
                AssertValid();
                this.clientPskKeyExchangeModes = value;
            }
        }

        /// <summary>
        /// Not guarded by AssertValid, unlike most members, so it stays usable after Dispose.
        /// </summary>
        public ulong RandomKeySequneceNumber
        {
            get
            {
                return this.randomKeySequneceNumber;
            }
            set
            {
                this.randomKeySequneceNumber = value;
            }
        }

        /// <summary>
        /// Also unguarded. It returns the raw cipher suite values exactly as passed to the
        /// constructor.
        /// </summary>
        public ReadOnlyCollection<ushort> RawCiperSuites
        {
            get { return this.supportedRawCipherSuites; }
        }

        /// <summary>
        /// The context owns this hash and disposes it in Dispose(bool). Callers use it but do not
        /// dispose it.
        /// </summary>
        public TranscriptHash TransferedHandshakesTranscriptHash
        {
            get
            {
                AssertValid();
                return this.transferedHandshakesTranscriptHash;
            }
        }

        /// <summary>
        /// Returns true when an explicit hash size above -1 was chosen, or when negotiated
        /// parameters exist with a hash size above -1.
        /// </summary>
        public bool IsPreSharedKeyAuthenticationPossible
        {
            get
            {
                // Comparing a null int? with -1 gives false, so a missing choice falls through to
                // the negotiated parameters. An explicit -1 falls through the same way.
                int? choosenHashSize = this.choosenPskSecretMaximumHashSizeInBytes;

                // For example, a chosen size of 32 returns true here. A null or -1 choice with
                // negotiated size 48 returns true below, and with nothing negotiated it returns
                // false.
                if (choosenHashSize > -1)
                    return true;

                if (this.negotiatedConfiguration.HasValue)
                    return this.negotiatedConfiguration.GetValue().HashSizeInBytes > -1;
                else
                    return false;
            }
        }

        /// <summary>
        /// An explicit value wins even when it is -1. Otherwise the negotiated hash size is used,
        /// and -1 means neither exists.
        /// </summary>
        public int ChoosenPskSecretMaximumHashSizeInBytes
        {
            get
            {
                if (this.choosenPskSecretMaximumHashSizeInBytes.HasValue)
                    return this.choosenPskSecretMaximumHashSizeInBytes.Value;

                if (this.negotiatedConfiguration.HasValue)
                    return this.negotiatedConfiguration.GetValue().HashSizeInBytes;
                else
                    return -1;
            }
            set
            {
                // Values below -1 are clamped, so assigning -5 stores -1. Once set, the field can
                // no longer return to null.
                this.choosenPskSecretMaximumHashSizeInBytes = Math.Max(-1, value);
            }
        }

        /// <summary>
        /// Guarded by the flag, so only the first call releases resources and later calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                Dispose(true);
                this.disposed = true;
            }
        }

        /// <summary>
        /// The transcript hash is the only resource released here. An override that does not call
        /// the base will not release it.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
                this.transferedHandshakesTranscriptHash.Dispose();
        }

        protected virtual void AssertValid()
        {
            if (this.disposed)
                Exceptions.ThrowObjectIsDisposed(GetType());
        }

        /// <summary>
        /// Captures only the random sequence number, and because it reads the unguarded property it
        /// still works after Dispose.
        /// </summary>
        public virtual HandshakeContextCopy Copy()
        {
            return new HandshakeContextCopy(RandomKeySequneceNumber);
        }
    }
    #endregion

    #region WorkerClients.cs
    /// <summary>
    /// Maps each named group to its worker data and owns the entries: Reset and Dispose dispose
    /// every stored value.
    /// </summary>
    internal class WorkerClients
    {
        private readonly IDictionary<NamedGroup, SupportedGroupSpecificWorkerData> clientKeys;
        private bool isDisposed;

        public WorkerClients()
        {
            this.clientKeys = new Dictionary<NamedGroup, SupportedGroupSpecificWorkerData>();
        }

        public IEnumerable<SupportedGroupSpecificWorkerData> Values 
        {
            get
            {
                AssertValid();
                return this.clientKeys.Values;
            }
        }

        public void Add(SupportedGroupSpecificWorkerData keysForNamedGroup)
        {
            AssertValid();

            if (keysForNamedGroup == null)
                throw new ArgumentNullException("keysForNamedGroup");

            // Keyed by the entry's own NamedGroup. Dictionary.Add throws ArgumentException for a
            // group already present, so each group can be added once until Reset.
            this.clientKeys.Add(keysForNamedGroup.NamedGroup, keysForNamedGroup);
        }

        public SupportedGroupSpecificWorkerData GetValue(NamedGroup index)
        {
            AssertValid();
            SupportedGroupSpecificWorkerData value;
            // TryGetValue leaves the value at its default when the group is absent, so a missing
            // group returns null instead of throwing.
            this.clientKeys.TryGetValue(index, out value);
            return value;
        }

        public bool ContainsKey(NamedGroup key)
        {
            AssertValid();
            return this.clientKeys.ContainsKey(key);
        }

        /// <summary>
        /// Disposes every stored entry before clearing the map, so removed entries are released.
        /// The instance stays usable afterwards.
        /// </summary>
        public void Reset()
        {
            AssertValid();

            using (IEnumerator<KeyValuePair<NamedGroup, SupportedGroupSpecificWorkerData>> clientKeyEnumerator = this.clientKeys.GetEnumerator())
            {
                while (clientKeyEnumerator.MoveNext())
                {
                    var clientKey = clientKeyEnumerator.Current;
                    clientKey.Value.Dispose();
                }
            }

            this.clientKeys.Clear();
        }

        /// <summary>
        /// Reset runs before the flag is set, because Reset's own AssertValid would throw
        /// afterwards. Call it once: a second call reaches Reset with the flag already set and
        /// throws.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            this.isDisposed = true;
        }

        protected virtual void AssertValid()
        {
            if (this.isDisposed)
                Exceptions.ThrowObjectIsDisposed(GetType());
        }

        protected void Dispose(bool isDisposing)
        {
            if (isDisposing)
                Reset();
        }
    }
    #endregion

    #region HandshakeMessageCertificateDeserializer.cs
    /// <summary>
    /// Parses a TLS 1.3 Certificate body: a context with a one-byte length, then a list with a
    /// 24-bit total length. Each entry in the list has a 24-bit-length certificate followed by a
    /// two-byte-length extension block.
    /// </summary>
    internal class HandshakeMessageCertificateDeserializer : HandshakeMessageEntityBodyDeserializer<HandshakeMessageCertificate>
    {
        #region Constants.
        private const string ErrorMessageInvalidCertificateEntryLength = "Deserializer - invalid length of the certificate entry.";
        #endregion

        public HandshakeMessageCertificateDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndianReaderPool) : base(extensionMessagesRules, bigEndianReaderPool)
        {
        }

        protected override HandshakeMessageCertificate Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            var certificateRequestContextLength = reader.ReadByte();
            var certificateRequestContext = reader.ReadBytes(certificateRequestContextLength);
            // The total byte length of all entries that follow, including each entry's own length
            // prefixes.
            var certificateListLength = (int)ReaderHelper.ReadUInt24(reader);
            // Counts bytes consumed within the list. Each length is checked against the list total
            // before its bytes are read, so an entry that would overrun the list raises
            // BufferUnderflowException.
            var currentRelativeCertificateListOffset = 0;

            // A pooled list with room for eight entries to begin with. It grows if the list holds
            // more.
            var certificateEntries = PooledList.Create<CertificateEntry>(8);
            while (currentRelativeCertificateListOffset < certificateListLength)
            {
                // Reserves the three-byte certificate length prefix and checks it still fits
                // before reading it.
                currentRelativeCertificateListOffset += 3;

                if (currentRelativeCertificateListOffset > certificateListLength)
                    throw new BufferUnderflowException(ErrorMessageInvalidCertificateEntryLength);

                var certificateLength = ReaderHelper.ReadUInt24(reader);
                currentRelativeCertificateListOffset += (int) certificateLength;
                if (currentRelativeCertificateListOffset > certificateListLength)
                    throw new BufferUnderflowException(ErrorMessageInvalidCertificateEntryLength);

                var certificateDerEncodedParts = reader.ReadBytes((int) certificateLength);

                // Reserves the two-byte extensions length, which is read here only to bounds-check
                // the extension block.
                currentRelativeCertificateListOffset += 2;
                var extensionLength = reader.ReadUInt16();
                currentRelativeCertificateListOffset += extensionLength;
                if (currentRelativeCertificateListOffset > certificateListLength)
                    throw new BufferUnderflowException(ErrorMessageInvalidCertificateEntryLength);

                // Steps back over the two-byte length so DeserializeExtensions reads the prefix
                // itself. For example, with a list length of 8, one 3-byte certificate and no
                // extensions, the offset goes 3, 6, 8, 8 and the loop ends.
                reader.Position -= 2;
                var extensions = DeserializeExtensions(reader, header);

                // Every entry is typed X509, with an empty collection in the slot before the DER
                // bytes.
                var currentCertificateEntry = new CertificateEntry(CertificateEntryType.X509, ReadOnlyCollection<byte>.Empty, certificateDerEncodedParts, extensions);
                certificateEntries.Add(currentCertificateEntry);
            }

            // Copies into a plain array when the build constant is set, and into a pooled array
            // otherwise.
            var certificateEntriesArray = ConstantsCore.IsCompiledForRezipe ? certificateEntries.ToArray() : certificateEntries.ToPooledArray();

            return new HandshakeMessageCertificate(
                header,
                certificateRequestContext,
                (ReadOnlyCollection<CertificateEntry>) certificateEntriesArray);
        }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedCertificateRequestDeserializer.cs
    internal class HandshakeMessageNewServerOfferedCertificateRequestDeserializer : HandshakeMessageEntityBodyDeserializer<HandshakeMessageNewServerOfferedCertificateRequest>
    {
        public HandshakeMessageNewServerOfferedCertificateRequestDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndianReaderPool) : base(extensionMessagesRules, bigEndianReaderPool)
        {
        }

        /// <summary>
        /// The body is a context with a one-byte length followed directly by the extension block.
        /// </summary>
        protected override HandshakeMessageNewServerOfferedCertificateRequest Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            var certificateRequestContextLength = reader.ReadByte();
            var certificateRequestContext = reader.ReadBytes(certificateRequestContextLength);
            var extensions = DeserializeExtensions(reader, header);
            return new HandshakeMessageNewServerOfferedCertificateRequest(header, certificateRequestContext, extensions);
        }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedCertificateRequestSerializer.cs
    internal class HandshakeMessageNewServerOfferedCertificateRequestSerializer : HandshakeMessageEntityBodySerializer<HandshakeMessageNewServerOfferedCertificateRequest>
    {
        protected override void Serialize(BigEndianWriter writer, HandshakeMessageNewServerOfferedCertificateRequest handshakeMessageNewServerOfferedCertificateRequest)
        {
            // The context length is written as a single byte, matching the one-byte prefix the
            // deserializer reads.
            writer.WriteByte((byte)handshakeMessageNewServerOfferedCertificateRequest.CertificateRequestContext.Count);
            WriterHelper.WriteBytes(writer, handshakeMessageNewServerOfferedCertificateRequest.CertificateRequestContext);
            WriteEncodedHandshakeExtensions(writer, handshakeMessageNewServerOfferedCertificateRequest);
        }
    }
    #endregion

    #region HandshakeMessageCertificateSerializer.cs
    internal class HandshakeMessageCertificateSerializer : HandshakeMessageEntityBodySerializer<HandshakeMessageCertificate>
    {
        protected override void Serialize(BigEndianWriter writer, HandshakeMessageCertificate handshakeMessageCertificate)
        {
            writer.WriteByte((byte)handshakeMessageCertificate.CertificateRequestContext.Count);
            WriterHelper.WriteBytes(writer, handshakeMessageCertificate.CertificateRequestContext);
            // The total list length is written before the entries. The deserializer checks each
            // entry against this value, so it has to equal the combined size of the entry
            // encodings that follow.
            WriterHelper.WriteUInt24(writer, (UInt24) CertificateEntryHelper.CalculateTotalLength(handshakeMessageCertificate.CertificateEntries));
            foreach (var certificateEntry in handshakeMessageCertificate.CertificateEntries)
            {
                var certificateVector = certificateEntry.GetCertificateData();
                // Each entry is a 24-bit length, the certificate bytes, then its own extension
                // block, in the order the deserializer reads them.
                WriterHelper.WriteUInt24(writer, (UInt24)certificateVector.Count);
                WriterHelper.WriteBytes(writer, certificateVector);
                WriteEncodedHandshakeExtensions(writer, certificateEntry.Extensions);
            }
        }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedCertificateVerifyDeserializer.cs
    internal class HandshakeMessageNewServerOfferedCertificateVerifyDeserializer : HandshakeMessageEntityBodyDeserializer<HandshakeMessageNewServerOfferedCertificateVerify>
    {
        public HandshakeMessageNewServerOfferedCertificateVerifyDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndiandReaderPoolForHandshakeSerializer) : base(extensionMessagesRules, bigEndiandReaderPoolForHandshakeSerializer)
        {
        }

        /// <summary>
        /// Layout: a two-byte signature scheme, a two-byte signature length, then that many
        /// signature bytes.
        /// </summary>
        protected override HandshakeMessageNewServerOfferedCertificateVerify Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            var signatureScheme = (SignatureScheme)reader.ReadUInt16();
            var length = reader.ReadUInt16();
            var signatureImage = reader.ReadBytes(length);
            return new HandshakeMessageNewServerOfferedCertificateVerify(
                header,
                signatureScheme,
                signatureImage);
        }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedCertificateVerifySerializer.cs
    internal class HandshakeMessageNewServerOfferedCertificateVerifySerializer : HandshakeMessageEntityBodySerializer<HandshakeMessageNewServerOfferedCertificateVerify>
    {
        protected override void Serialize(BigEndianWriter writer, HandshakeMessageNewServerOfferedCertificateVerify handshakeMessage)
        {
            // Writes the same three fields in the same order, with the length taken from the
            // signature's count.
            writer.WriteUInt16((ushort)handshakeMessage.SignatureScheme);
            writer.WriteUInt16((ushort)handshakeMessage.SignatureImage.Count);
            WriterHelper.WriteBytes(writer, handshakeMessage.SignatureImage);
        }
    }
    #endregion

    #region DeserializationResult.cs
    /// <summary>
    /// Holds either a parsed message, whose header is taken from it, or only a header with no
    /// message. In both cases it carries the raw bytes left unconsumed.
    /// </summary>
    internal struct DeserializationResult<T> where T : HandshakeMessageEntityBody
    {
        private readonly Optional<HandshakeHeader> header;
        private readonly Optional<T> message;
        private readonly ReadOnlyCollection<byte> remainingRawData;

        public DeserializationResult(Optional<T> deserializedObject, ReadOnlyCollection<byte> remainingRawData)
        {
            this.message = deserializedObject;
            // The header comes from the message itself, so the two can never disagree. With no
            // message, the header is None.
            this.header = deserializedObject.HasValue ? (Optional<HandshakeHeader>)deserializedObject.GetValue().Header : Optional<HandshakeHeader>.None;
            this.remainingRawData = remainingRawData;
        }

        /// <summary>
        /// For results with only a header: Message is always None here, while the header may still
        /// be present.
        /// </summary>
        public DeserializationResult(Optional<HandshakeHeader> deserializedHeader, ReadOnlyCollection<byte> remainingRawData)
        {
            this.header = deserializedHeader;
            this.message = Optional<T>.None;
            this.remainingRawData = remainingRawData;
        }

        public Optional<HandshakeHeader> Header { get { return this.header; } }
        public Optional<T> Message { get { return this.message; } }
        public ReadOnlyCollection<byte> RemainingRawData { get { return this.remainingRawData; } }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedEncryptedExtensionsDeserializer.cs
    internal class HandshakeMessageNewServerOfferedEncryptedExtensionsDeserializer : HandshakeMessageEntityBodyDeserializer<HandshakeMessageNewServerOfferedEncryptedExtensions>
    {
        public HandshakeMessageNewServerOfferedEncryptedExtensionsDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndiandReaderPool) :base(extensionMessagesRules, bigEndiandReaderPool)
        {
        }

        /// <summary>
        /// This body consists of nothing but an extension block.
        /// </summary>
        protected override HandshakeMessageNewServerOfferedEncryptedExtensions Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            var extensions = DeserializeExtensions(reader, header);
            return new HandshakeMessageNewServerOfferedEncryptedExtensions(header, extensions);
        }
    }
    #endregion

    #region HandshakeMessageNewServerOfferedEncryptedExtensionsSerializer.cs
    internal class HandshakeMessageNewServerOfferedEncryptedExtensionsSerializer : HandshakeMessageEntityBodySerializer<HandshakeMessageNewServerOfferedEncryptedExtensions>
    {
        protected override void Serialize(BigEndianWriter writer, HandshakeMessageNewServerOfferedEncryptedExtensions handshakeMessageNewServerOfferedEncryptedExtensions)
        {
            WriteEncodedHandshakeExtensions(writer, handshakeMessageNewServerOfferedEncryptedExtensions);
        }
    }
    #endregion

    #region ExtensionTlsNewFormatServerOfferedPreSharedKeySerializers.cs
    internal class ExtensionTlsNewFormatServerOfferedPreSharedKeyDeserializer : HandshakeMessageEntityBodyDeserializer<ExtensionTlsNewFormatServerOfferedPreSharedKey>
    {
        public ExtensionTlsNewFormatServerOfferedPreSharedKeyDeserializer(TlsExtensionMessagesSerializationRules extensionMessagesRules, BigEndianReaderPool bigEndiandReaderPool) : base(extensionMessagesRules, bigEndiandReaderPool)
        {
        }

        /// <summary>
        /// Reads nothing from the reader. The resulting object carries only the header.
        /// </summary>
        protected override ExtensionTlsNewFormatServerOfferedPreSharedKey Deserialize(BigEndianReader reader, HandshakeHeader header)
        {
            return new ExtensionTlsNewFormatServerOfferedPreSharedKey(header);
        }
    }

    internal class ExtensionTlsNewFormatServerOfferedPreSharedKeySerializer : HandshakeMessageEntityBodySerializer<ExtensionTlsNewFormatServerOfferedPreSharedKey>
    {
        /// <summary>
        /// Writes no bytes, mirroring the deserializer above, which reads none.
        /// </summary>
        protected override void Serialize(BigEndianWriter writer, ExtensionTlsNewFormatServerOfferedPreSharedKey extensionTlsDataClientHelloPreSharedKeyExchangeModes)
        {
        }
    }
    #endregion

    #region TlsExtensionMessagesSerializationRules.cs
    /// <summary>
    /// Decides which extension types each handshake message type may carry, using a fixed whitelist
    /// per type.
    /// </summary>
    internal class TlsExtensionMessagesSerializationRules
    {
        private static readonly Dictionary<HandshakeType, List<ExtensionType>> whiteLists;

        static TlsExtensionMessagesSerializationRules()
        {
            // Covers ten handshake types. CertificateVerify, Finished, EndOfEarlyData and
            // KeyUpdate have empty lists, so only unknown extension types pass for them.
            whiteLists = new Dictionary<HandshakeType, List<ExtensionType>>()
            {
                {
                    HandshakeType.ClientHello,
                    new List<ExtensionType>()
                    {
                        ExtensionType.ServerName,
                        ExtensionType.MaxFragmentLength,
                        ExtensionType.StatusRequest,
                        ExtensionType.SupportedGroups,
                        ExtensionType.SignatureAlgorithms,
                        ExtensionType.UseSrtp,
                        ExtensionType.Heartbeat,
                        ExtensionType.ApplicationLayerProtocolNegotiation,
                        ExtensionType.SignedCertificateTimestamp,
                        ExtensionType.ClientCertificateType,
                        ExtensionType.ServerCertificateType,
                        ExtensionType.Padding,
                        ExtensionType.KeyShare,
                        ExtensionType.PreSharedKey,
                        ExtensionType.PskKeyExchangeModes,
                        ExtensionType.EarlyData,
                        ExtensionType.Cookie,
                        ExtensionType.SupportedVersions,
                        ExtensionType.CertificateAuthorities,
                        ExtensionType.PostHandshakeAuth,
                        ExtensionType.SignatureAlgorithmsCert
                    }
                },
                {
                    HandshakeType.ServerHello,
                    new List<ExtensionType>()
                    {
                        ExtensionType.KeyShare,
                        ExtensionType.PreSharedKey,
                        ExtensionType.SupportedVersions,
                        ExtensionType.Cookie,
                        ExtensionType.ApplicationLayerProtocolNegotiation
                    }
                },
                {
                    HandshakeType.EncryptedExtensions,
                    new List<ExtensionType>()
                    {
                        ExtensionType.ServerName,
                        ExtensionType.MaxFragmentLength,
                        ExtensionType.SupportedGroups,
                        ExtensionType.UseSrtp,
                        ExtensionType.Heartbeat,
                        ExtensionType.ApplicationLayerProtocolNegotiation,
                        ExtensionType.ClientCertificateType,
                        ExtensionType.ServerCertificateType,
                        ExtensionType.EarlyData
                    }
                },
                {
                    HandshakeType.CertificateRequest,
                    new List<ExtensionType>()
                    {
                        ExtensionType.StatusRequest,
                        ExtensionType.SignatureAlgorithms,
                        ExtensionType.SignedCertificateTimestamp,
                        ExtensionType.CertificateAuthorities,
                        ExtensionType.OidFilters,
                        ExtensionType.SignatureAlgorithmsCert
                    }
                },
                {
                    HandshakeType.Certificate,
                    new List<ExtensionType>()
                    {
                        ExtensionType.StatusRequest,
                        ExtensionType.SignedCertificateTimestamp
                    }
                },
                { HandshakeType.CertificateVerify, new List<ExtensionType>() },
                { HandshakeType.Finished, new List<ExtensionType>() },
                { HandshakeType.EndOfEarlyData, new List<ExtensionType>() },
                {
                    HandshakeType.NewSessionTicket,
                    new List<ExtensionType>()
                    {
                        ExtensionType.EarlyData
                    }
                },
                { HandshakeType.KeyUpdate, new List<ExtensionType>() },
            };
        }

        /// <summary>
        /// Extension values not defined in ExtensionType pass for every message type. A defined
        /// value must appear in that type's list. Because of short-circuiting, a message type with
        /// no list throws KeyNotFoundException only when the extension is a defined one.
        /// </summary>
        public bool IsExtensionAllowed(HandshakeType messageType, ExtensionType extension)
        {
            return IsUnknownExtension(extension) ||
                whiteLists[messageType].Contains(extension);
        }

        private static bool IsUnknownExtension(ExtensionType value)
        {
            // Checks the value against the enum's declared members, so any number without a named
            // member counts as unknown.
            return !Enum.IsDefined(typeof(ExtensionType), value);
        }

        /// <summary>
        /// Convenience overload that takes the message type from the header.
        /// </summary>
        public bool IsExtensionAllowed(HandshakeHeader header, ExtensionType extension)
        {
            return IsExtensionAllowed(header.MessageType, extension);
        }
    }
    #endregion
}
