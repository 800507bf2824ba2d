using System;
using System.Runtime.InteropServices;

namespace MeldaVik.Internal
{
    internal static class SshAlgorithmNames
    {
        public const string DiffieHellmanGroup1Sha1 = "diffie-hellman-group1-sha1";
        public const string DiffieHellmanGroup14Sha1 = "diffie-hellman-group14-sha1";
        public const string DiffieHellmanGroup14Sha256 = "diffie-hellman-group14-sha256";
        public const string DiffieHellmanGroup15Sha512 = "diffie-hellman-group15-sha512";
        public const string DiffieHellmanGroup16Sha512 = "diffie-hellman-group16-sha512";
        public const string DiffieHellmanGroup17Sha512 = "diffie-hellman-group17-sha512";
        public const string DiffieHellmanGroup18Sha512 = "diffie-hellman-group18-sha512";
        public const string DiffieHellmanGroupExchangeSha1 = "diffie-hellman-group-exchange-sha1";
        public const string DiffieHellmanGroupExchangeSha256 = "diffie-hellman-group-exchange-sha256";
        public const string EcdhNistP256 = "ecdh-sha2-nistp256";
        public const string EcdhNistP384 = "ecdh-sha2-nistp384";
        public const string EcdhNistP521 = "ecdh-sha2-nistp521";
        /// <summary>
        /// The curve is named by its dotted object identifier, not by a short name, so lookups
        /// keyed on names such as "nistp256" will not find it.
        /// </summary>
        public const string EcdhSecp256k1 = "ecdh-sha2-1.3.132.0.10";
        public const string Curve25519Sha256LibSsh = "curve25519-sha256@libssh.org";
        public const string Curve25519Sha256 = "curve25519-sha256";
        public const string SshRsa = "ssh-rsa";
        public const string SshDss = "ssh-dss";
        public const string RsaSha2256 = "rsa-sha2-256";
        public const string RsaSha2512 = "rsa-sha2-512";
        public const string SshRsaSha256SshCom = "ssh-rsa-sha256@ssh.com";
        public const string SshRsaSha384SshCom = "ssh-rsa-sha384@ssh.com";
        public const string SshRsaSha512SshCom = "ssh-rsa-sha512@ssh.com";
        public const string SshEd25519 = "ssh-ed25519";
        public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";
        public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";
        public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";
        public const string EcdsaSecp256k1 = "ecdsa-sha2-1.3.132.0.10";
        public const string X509EcdsaNistP256 = "x509v3-ecdsa-sha2-nistp256";
        public const string X509EcdsaNistP384 = "x509v3-ecdsa-sha2-nistp384";
        public const string X509EcdsaNistP521 = "x509v3-ecdsa-sha2-nistp521";
        public const string X509Rsa2048Sha256 = "x509v3-rsa2048-sha256";
        public const string X509SignRsaSha256SshCom = "x509v3-sign-rsa-sha256@ssh.com";
        public const string X509SignRsa = "x509v3-sign-rsa";
        public const string X509SignDss = "x509v3-sign-dss";
        public const string Aes256Gcm = "aes256-gcm@openssh.com";
        public const string Aes128Gcm = "aes128-gcm@openssh.com";
        public const string ChaCha20Poly1305 = "chacha20-poly1305@openssh.com";
        public const string Zlib = "zlib";
        public const string None = "none";
        /// <summary>
        /// The ext-info and kex-strict entries are pseudo-algorithms placed in the key-exchange
        /// list to signal a capability; they are never chosen as the actual key exchange method.
        /// </summary>
        public const string ExtInfoClient = "ext-info-c";
        public const string ExtInfoServer = "ext-info-s";
        /// <summary>
        /// The client and server markers differ only in the "-c-" or "-s-" part. Each side
        /// advertises its own marker and looks for the other side's marker.
        /// </summary>
        public const string KexStrictClient = "kex-strict-c-v00@openssh.com";
        public const string KexStrictServer = "kex-strict-s-v00@openssh.com";
    }
    internal interface IPropertyCollection
    {
        object this[string key] { get; }
        System.Collections.Generic.ICollection<string> Keys { get; }
        System.Collections.Generic.ICollection<object> Values { get; }
        bool ContainsKey(string key);
        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, object>> GetEnumerator();
    }
    internal interface ISessionHandlerFactory
    {
        mguqm Create(cldfi session, string name, gahxl parameters);
    }
    internal enum ConnectionSide : int
    {
        Client = 0,
        Server = 1
    }
    internal interface ICipherSuiteSelector
    {
        skwur<mffrb> Select(holxl<byte> data, fgfsd<mchms> preferred, fgfsd<uoflm> fallback, vytan context);
    }
    internal interface ISocketMonitor
    {
        void OnSocketCreated(System.Net.Sockets.Socket socket);
        void Log(Rebex.LogLevel level, string message, System.Exception error);
    }
    internal interface IChainLink
    {
        void Unlink();
        void Link(IChainLink next);
    }
    internal interface IDataTransform
    {
        byte[] Transform(byte[] data);
    }
    internal enum ProcessingState : int
    {
        Idle = 0,
        Running = 1,
        Completed = 2
    }
    internal interface IIoOperation
    {
        System.Threading.Tasks.Task<int> Completion { get; }
        holxl<byte> Buffer { get; }
        long Position { get; }
        System.Threading.CancellationToken CancellationToken { get; }
        bool IsCompleted { get; }
        int Offset { get; }
        int Count { get; }
        OperationStatus Status { get; }
        System.TimeSpan Elapsed { get; }
        System.Collections.Generic.IEnumerable<System.Exception> Errors { get; }
        fgfsd<System.Exception> LastError { get; }
        void SetErrorHandler(dexdl<System.Exception, int> handler);
        void Fail(System.Exception error);
        void Complete(int result);
        void Cancel();
        void AddError(System.Exception error);
        bool TryComplete();
        /// <summary>
        /// Returns a count after moving the operation forward; callers should use the returned
        /// value rather than assume the full count was consumed.
        /// </summary>
        int Advance(int count);
        int GetResult();
        void Reset();
    }
    internal enum TransferDirection : int
    {
        None = 0,
        Inbound = 1,
        Outbound = 2
    }
    internal interface IEquivalenceChecker
    {
        bool AreEqual(xhpwh first, xhpwh second, bqrsw options);
        bool AreKeysEqual(eikrv first, eikrv second, bqrsw options);
        bool AreKeysEquivalent(eikrv first, eikrv second, scqns parameters);
    }
    /// <summary>
    /// These are TLS extension type numbers as they appear on the wire. Gaps in the numbering are
    /// intentional, and a value missing here must still be skipped, not rejected, when a peer sends
    /// it.
    /// </summary>
    internal enum TlsExtensionType : ushort
    {
        ServerName = 0,
        MaxFragmentLength = 1,
        StatusRequest = 5,
        SupportedGroups = 10,
        SignatureAlgorithms = 13,
        UseSrtp = 14,
        Heartbeat = 15,
        ApplicationLayerProtocolNegotiation = 16,
        SignedCertificateTimestamp = 18,
        ClientCertificateType = 19,
        ServerCertificateType = 20,
        Padding = 21,
        PreSharedKey = 41,
        EarlyData = 42,
        SupportedVersions = 43,
        Cookie = 44,
        PskKeyExchangeModes = 45,
        CertificateAuthorities = 47,
        OidFilters = 48,
        PostHandshakeAuth = 49,
        SignatureAlgorithmsCert = 50,
        KeyShare = 51
    }
    internal interface ITlsCertificateHandler : System.IDisposable
    {
        holxl<cxygw> EncodeChainWithMode(Rebex.Security.Certificates.CertificateChain chain, CertificateListMode mode);
        holxl<cxygw> EncodeChain(Rebex.Security.Certificates.CertificateChain chain);
        zcepf Sign(Rebex.Security.Certificates.Certificate certificate, System.Collections.Generic.IEnumerable<TlsSignatureScheme> schemes, holxl<byte> data, aktmr context);
        fgfsd<Rebex.Security.Certificates.CertificateChain> DecodeChain(holxl<cxygw> entries);
        bool Verify(Rebex.Security.Certificates.Certificate certificate, holxl<byte> data, TlsSignatureScheme scheme, holxl<byte> signature, aktmr context);
        fgfsd<Rebex.Security.Certificates.CertificateChain> FindChainByIssuers(holxl<Rebex.Security.Certificates.DistinguishedName> issuers);
        fgfsd<Rebex.Security.Certificates.CertificateChain> SelectChain(holxl<Rebex.Security.Certificates.CertificateChain> chains, holxl<TlsSignatureScheme> schemes, holxl<TlsSignatureScheme> certificateSchemes);
        Rebex.Net.TlsCertificateAcceptance ValidateChain(Rebex.Security.Certificates.CertificateChain chain, fkyum context);
        bool IsSchemeSupported(TlsSignatureScheme scheme);
        bool CanSignWith(Rebex.Security.Certificates.CertificateChain chain, TlsSignatureScheme scheme);
    }
    /// <summary>
    /// Explicit layout puts all three array references at offset 0, so one array object can be
    /// viewed as bytes, uint or ulong without copying. The runtime keeps the header of the object
    /// actually allocated, so Length stays in elements of that type: a 16-byte array read through
    /// UInt64s still reports Length 16, not 2. Any loop over the reinterpreted view must compute
    /// its own bound, for example 16 / 8 = 2 ulongs.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct ByteArrayUnion
    {
        /// <summary>
        /// Only this field should be assigned when the union is filled from a byte buffer; writing
        /// another field replaces the shared reference for all three views.
        /// </summary>
        [FieldOffset(0)] public byte[] Bytes;
        [FieldOffset(0)] public ulong[] UInt64s;
        [FieldOffset(0)] public uint[] UInt32s;
    }
    internal interface ILogSink
    {
        Rebex.LogLevel Level { get; }
        void Write(Rebex.LogLevel level, string area, string message);
        void WriteData(Rebex.LogLevel level, string area, string message, byte[] data, int offset, int count);
    }
    internal delegate TOutput ValueConverter<TInput, TOutput>(TInput input);
    internal interface IKeyDeriverFactory : System.IDisposable
    {
        itsql DeriveKey(holxl<byte> secret, Rebex.Security.Cryptography.KeyDerivationParameters parameters);
    }
    internal interface ITlsSocket : IChannelBindingProvider, System.IDisposable, jkwqb
    {
        System.Net.Sockets.Socket Socket { get; }
        int Timeout { get; set; }
        int ReceiveTimeout { get; set; }
        int SendTimeout { get; set; }
        System.Net.EndPoint RemoteEndPoint { get; }
        System.Net.EndPoint LocalEndPoint { get; }
        Rebex.Net.SocketInformation Information { get; }
        bool Connected { get; }
        int Available { get; }
        string ServerName { get; }
        Rebex.Net.TlsSession Session { get; }
        Rebex.Net.TlsCipher Cipher { get; }
        byte[] GetFinishedMessage();
        string NegotiatedProtocol { get; }
        skwur<Rebex.Net.TlsVersion> GetVersion();
        Rebex.Security.Certificates.CertificateChain LocalCertificate { get; }
        Rebex.Security.Certificates.CertificateChain RemoteCertificate { get; }
        bool IsSecure { get; }
        Rebex.Net.TlsConnectionEnd Entity { get; }
        Rebex.Net.TlsCompressionMethod Compression { get; }
        Rebex.Net.TlsParameters Parameters { get; set; }
        Rebex.ILogWriter LogWriter { get; set; }
        Rebex.Net.ISocketFactory Factory { get; }
        Rebex.Net.SocketState GetConnectionState();
        bool Poll(int microSeconds, Rebex.Net.SocketSelectMode mode);
        int Send(byte[] buffer);
        int Send(byte[] buffer, System.Net.Sockets.SocketFlags socketFlags);
        int Send(byte[] buffer, int size, System.Net.Sockets.SocketFlags socketFlags);
        int Send(byte[] buffer, int offset, int size);
        int Send(System.ArraySegment<byte> buffer);
        int Receive(byte[] buffer);
        int Receive(byte[] buffer, System.Net.Sockets.SocketFlags socketFlags);
        int Receive(byte[] buffer, int size, System.Net.Sockets.SocketFlags socketFlags);
        int Receive(byte[] buffer, int offset, int size);
        int Receive(System.ArraySegment<byte> buffer);
        void Negotiate();
        void Renegotiate();
        void Unprotect();
        void Connect(System.Net.EndPoint remoteEP);
        void Connect(string serverName, int serverPort);
        System.IAsyncResult BeginConnect(System.Net.EndPoint remoteEP, System.AsyncCallback callback, object state);
        System.IAsyncResult BeginConnect(string serverName, int serverPort, System.AsyncCallback callback, object state);
        void EndConnect(System.IAsyncResult asyncResult);
        int Send(byte[] buffer, int offset, int size, System.Net.Sockets.SocketFlags socketFlags);
        System.IAsyncResult BeginSend(byte[] buffer, int offset, int size, System.Net.Sockets.SocketFlags socketFlags, System.AsyncCallback callback, object state);
        int EndSend(System.IAsyncResult asyncResult);
        int Receive(byte[] buffer, int offset, int size, System.Net.Sockets.SocketFlags socketFlags);
        System.IAsyncResult BeginReceive(byte[] buffer, int offset, int size, System.Net.Sockets.SocketFlags socketFlags, System.AsyncCallback callback, object state);
        int EndReceive(System.IAsyncResult asyncResult);
        System.IAsyncResult BeginNegotiate(System.AsyncCallback callback, object state);
        void EndNegotiate(System.IAsyncResult asyncResult);
        void Shutdown(System.Net.Sockets.SocketShutdown how);
        void Close();
        string Name { get; set; }
    }
    /// <summary>
    /// With None = 0, a test for Reuse has to check the bit, as in (options &amp; Reuse) != 0,
    /// because HasFlag(None) is always true.
    /// </summary>
    [System.Flags]
    internal enum ReuseOptions : int
    {
        None = 0,
        Reuse = 1
    }
    internal interface ISshChannel
    {
        int Id { get; }
        string Type { get; }
        ILogSink Logger { get; }
        IIoOperation Operation { get; }
        bool IsClosed { get; }
        void Close();
        /// <summary>
        /// A channel is filled in through this method after it is constructed, so Id, Type and
        /// Operation carry meaningful values only once Initialize has run.
        /// </summary>
        void Initialize(int id, string type, IIoOperation operation, bool server, ILogSink logger, int maxPacketSize, wqimj<ooahh> callback);
        int GetWindowSize();
        int GetMaxPacketSize();
    }
    internal enum NegotiationPhase : int
    {
        None = 0,
        Started = 1,
        KeyExchange = 2,
        Authenticating = 3,
        Connected = 4,
        Closed = 5
    }
    /// <summary>
    /// The values are the two-byte TLS SignatureScheme code points: the high byte names the hash
    /// and the low byte names the signature, so 1025 = 0x0401 (SHA-256 with RSA PKCS#1). They
    /// travel on the wire, so they must not be renumbered.
    /// </summary>
    internal enum TlsSignatureScheme : ushort
    {
        None = 0,
        RsaPkcs1Sha256 = 1025,
        RsaPkcs1Sha384 = 1281,
        RsaPkcs1Sha512 = 1537,
        EcdsaSecp256r1Sha256 = 1027,
        EcdsaSecp384r1Sha384 = 1283,
        EcdsaSecp521r1Sha512 = 1539,
        RsaPssRsaeSha256 = 2052,
        RsaPssRsaeSha384 = 2053,
        RsaPssRsaeSha512 = 2054,
        Ed25519 = 2055,
        Ed448 = 2056,
        RsaPssPssSha256 = 2057,
        RsaPssPssSha384 = 2058,
        RsaPssPssSha512 = 2059,
        RsaPkcs1Sha1 = 513,
        EcdsaSha1 = 515
    }
    internal interface ICipherFactory
    {
        lervk CreateEncryptor(byte[] key, qhnfm parameters);
        jldfg CreateDecryptor(byte[] key, qhnfm parameters);
        wlkpr CreateMac(byte[] key, qhnfm parameters);
        IAeadCipher CreateAead(byte[] key, qhnfm parameters);
    }
    internal enum CertificateListMode : int
    {
        None = 0,
        Chain = 1,
        ChainWithRoot = 2,
        LeafOnly = 3
    }
    internal interface IChannelBindingProvider
    {
        Rebex.Security.Authentication.ChannelBinding GetBinding(fyjwg kind);
        bool HasBinding(fyjwg kind);
        Rebex.Security.Authentication.ChannelBinding GetChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
        bool HasChannelBinding(Rebex.Security.Authentication.ChannelBindingType bindingType);
    }
    internal interface ISigner
    {
        bool IsSupported(byybo algorithm);
        byte[] Sign(byte[] data, byybo algorithm);
        bool Verify(byte[] data, byte[] signature, byybo algorithm);
    }
    internal enum DataDirection : int
    {
        Incoming = 0,
        Outgoing = 1
    }
    internal interface IStreamChannel : IStreamControl
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        long Seek(StreamSeekOrigin origin, long offset);
        void Flush();
    }
    internal enum ChannelCloseKind : int
    {
        /// <summary>
        /// The numbering starts at 1, so default(ChannelCloseKind) is 0, which is not a named
        /// member. A field that has never been set can be recognised by that value.
        /// </summary>
        Normal = 1,
        Eof = 2,
        Error = 3,
        Timeout = 4,
        Aborted = 5
    }
    internal interface IPrivateKeyStore
    {
        System.Security.Cryptography.CspParameters GetCspParameters();
        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKey();
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKey(bool exportable);
    }
    internal interface IBlockCipher : System.IDisposable
    {
        int InputBlockSize { get; }
        void SetKey(byte[] key);
        void SetIV(byte[] iv);
        int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
    }
    internal interface IKeyMaterialDeriverFactory
    {
        Rebex.Security.Cryptography.KeyMaterialDeriver CreateDeriver(byte[] secret);
    }
    /// <summary>
    /// The values equal Win32 error codes so that a native error number can be cast straight into
    /// this enum. An unlisted code still casts, but it matches none of the members.
    /// </summary>
    internal enum Win32Error : int
    {
        FileNotFound = 2,
        PathNotFound = 3,
        AccessDenied = 5,
        InvalidHandle = 6,
        NoMoreFiles = 18,
        Seek = 25,
        WriteFault = 29,
        ReadFault = 30,
        SharingViolation = 32,
        HandleDiskFull = 39,
        FileExists = 80,
        InvalidParameter = 87,
        OpenFailed = 110,
        DiskFull = 112,
        InvalidName = 123,
        DirectoryNotEmpty = 145,
        AlreadyExists = 183,
        FileNameTooLong = 206,
        InvalidDirectory = 267
    }
    /// <summary>
    /// The numbering starts at 1, so default(Priority) is 0, which is lower than Low and has no
    /// name.
    /// </summary>
    internal enum Priority : int
    {
        Low = 1,
        Normal = 2,
        High = 3
    }
    internal interface ITls13RecordProtectionFactory : mptav, System.IDisposable
    {
        dfadg CreateWriteProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        dfadg CreateWriteProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
        uoflm CreateReadProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        uoflm CreateReadProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
    }
    /// <summary>
    /// These are SSH disconnect reason codes sent in the disconnect message. Numbers 5, 12 and 13
    /// are absent here, so code that maps a received reason onto this enum can get a value with no
    /// named member.
    /// </summary>
    internal enum SshDisconnectReason : int
    {
        HostNotAllowedToConnect = 1,
        ProtocolError = 2,
        KeyExchangeFailed = 3,
        Reserved = 4,
        CompressionError = 6,
        ServiceNotAvailable = 7,
        ProtocolVersionNotSupported = 8,
        HostKeyNotVerifiable = 9,
        ConnectionLost = 10,
        ByApplication = 11,
        NoMoreAuthMethodsAvailable = 14,
        IllegalUserName = 15,
        Other = 16
    }
    internal struct BlockPosition
    {
        public int Offset;
        public int Length;
        public int Index;
        public int Count;
    }
    internal interface IHashSigner
    {
        byte[] SignHash(byte[] hash, Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        bool VerifyHash(byte[] hash, Rebex.Security.Cryptography.HashingAlgorithmId algorithm, byte[] signature);
    }
    internal interface IPrivateKeyDecoder
    {
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo Decrypt(fqejj encrypted, string password);
        skkwv CreateKey(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key);
    }
    /// <summary>
    /// Each value is the wire version as major * 256 + minor, for example Tls12 = 3 * 256 + 3 =
    /// 771. Comparisons such as &gt;= Tls12 depend on this ordering.
    /// </summary>
    internal enum TlsProtocolVersion : ushort
    {
        None = 0,
        Tls10 = 769,
        Tls11 = 770,
        Tls12 = 771,
        Tls13 = 772
    }
    internal enum TlsCompression : byte
    {
        Null = 0
    }
    internal interface ISequenceSource : xgetq
    {
        ulong NextSequenceNumber();
    }
    internal interface IHandshakeContext : IMessageHandler
    {
        mhmqw Settings { get; }
        hdzqm State { get; }
        ibywh Session { get; }
        bool IsResumed { get; }
        holxl<byte> Random { get; }
        System.Collections.Generic.List<vzbal> Extensions { get; }
    }
    internal interface IAgentConnection : System.IDisposable
    {
        void Connect(Rebex.Net.SshAuthenticationAgentType type, int timeout);
        void Disconnect();
        int Send(holxl<byte> data);
        int Receive(holxl<byte> buffer);
    }
    internal interface IKeyAlgorithmFactory
    {
        dcicl Create();
        dcicl Create(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo privateKey);
        dcicl Create(Rebex.Security.Cryptography.Pkcs.PublicKeyInfo publicKey);
    }
    /// <summary>
    /// These are sequential values, not flags, so they cannot be combined with bitwise OR. For
    /// example, Read | Write evaluates to 3, which is Append.
    /// </summary>
    internal enum AccessKind : int
    {
        Read = 1,
        Write = 2,
        Append = 3,
        Create = 4,
        Truncate = 5,
        Exclusive = 6,
        Text = 7
    }
    /// <summary>
    /// This uses the same code points as TlsSignatureScheme for the shared members and adds DsaSha1
    /// = 514 (0x0202). Values convert between the two enums by casting, so a shared name must keep
    /// the same number in both.
    /// </summary>
    internal enum TlsLegacySignatureScheme : ushort
    {
        None = 0,
        RsaPkcs1Sha256 = 1025,
        RsaPkcs1Sha384 = 1281,
        RsaPkcs1Sha512 = 1537,
        EcdsaSecp256r1Sha256 = 1027,
        EcdsaSecp384r1Sha384 = 1283,
        EcdsaSecp521r1Sha512 = 1539,
        Ed25519 = 2055,
        Ed448 = 2056,
        RsaPkcs1Sha1 = 513,
        EcdsaSha1 = 515,
        DsaSha1 = 514
    }
    internal enum StreamSeekOrigin : int
    {
        Begin = 0,
        Current = 1,
        End = 2
    }
    internal interface IReadinessState : cllqi
    {
        bool IsReady { get; }
    }
    internal delegate int SegmentReader<T>(System.ArraySegment<T> segment);
    /// <summary>
    /// These are TLS record content-type bytes and are compared directly against the record header,
    /// so the numbers are fixed by the protocol.
    /// </summary>
    internal enum TlsContentType : byte
    {
        ChangeCipherSpec = 20,
        Alert = 21,
        Handshake = 22,
        ApplicationData = 23
    }
    [System.Flags]
    internal enum CapabilityFlags : int
    {
        None = 0,
        Compression = 1,
        Encryption = 2,
        Mac = 4,
        KeyExchange = 8,
        HostKey = 16,
        /// <summary>
        /// All equals 1 + 2 + 4 + 8 + 16 = 31 and covers every capability listed. A new bit such as
        /// 32 needs All raised to 63 to stay complete.
        /// </summary>
        All = 31
    }
    internal interface IAsymmetricCipher
    {
        bool IsSupported(nvvgp padding);
        byte[] Encrypt(byte[] data, nvvgp padding);
        byte[] Decrypt(byte[] data, nvvgp padding);
    }
    internal interface IStatefulObject : System.Runtime.Serialization.IDeserializationCallback
    {
        oewgo State { get; }
        void Save(oewgo state);
        void Load(oewgo state);
    }
    internal interface ITls13AeadFactory : mptav, System.IDisposable
    {
        faggf CreateSealer(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        faggf CreateSealer(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
        nuecu CreateOpener(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        nuecu CreateOpener(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
    }
    [System.Flags]
    internal enum ValidationOptions : int
    {
        IgnoreTime = 1,
        IgnoreRevocation = 2,
        IgnoreUsage = 4,
        IgnoreName = 32,
        AllowUnknownAuthority = 512,
        SkipRevocationCheck = 1024,
        /// <summary>
        /// All is the bitwise OR of the flags above: 1 + 2 + 4 + 32 + 512 + 1024 = 1575. A new flag
        /// added to this enum must also be added here, or All will silently leave it out.
        /// </summary>
        All = 1575
    }
    internal interface IAsyncReceiver : wyrbw, System.IDisposable, jkwqb
    {
        System.Threading.Tasks.Task<int> ReceiveAsync(System.ArraySegment<byte> data);
    }
    internal interface IAlgorithmSigner
    {
        Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier Algorithm { get; }
        byte[] Sign(byte[] data);
    }
    internal delegate System.Threading.Tasks.Task<int> AsyncSegmentReader<T>(System.ArraySegment<T> segment);
    /// <summary>
    /// The values 1 and 2 look like bits, but the enum has no Flags attribute, so Read | Write = 3
    /// has no named meaning.
    /// </summary>
    internal enum StreamDirection : int
    {
        Read = 1,
        Write = 2
    }
    internal interface IFileSystemNode : System.Collections.Generic.IEnumerable<IFileSystemNode>, System.Collections.IEnumerable
    {
        IFileSystemProvider FileSystem { get; }
        string Name { get; }
        string FullName { get; }
        string Extension { get; }
        ocxxv Path { get; }
        Rebex.IO.FileSystem.NodeType NodeType { get; }
        IFileSystemNode Parent { get; }
        bool IsFile { get; }
        bool IsDirectory { get; }
        bool IsRoot { get; }
        bool Exists { get; }
        long Length { get; }
        Rebex.IO.FileSystem.NodeAttributes Attributes { get; }
        Rebex.IO.FileSystem.NodeTimeInfo TimeInfo { get; }
        bool IsReadOnly { get; }
        object Tag { get; set; }
        pdwzx Context { get; }
        System.Collections.Generic.IEnumerable<IFileSystemNode> GetChildren();
        System.Collections.Generic.IEnumerable<IFileSystemNode> GetChildren(Rebex.IO.FileSystem.NodeType nodeType);
        Rebex.IO.FileSystem.NodeContent GetContent(Rebex.IO.FileSystem.NodeContentParameters parameters);
        IFileSystemNode Delete();
        IFileSystemNode Refresh();
        IFileSystemNode Rename(string newName);
        IFileSystemNode CopyTo(IFileSystemNode target);
        IFileSystemNode MoveTo(IFileSystemNode target);
        IFileSystemNode SetContent(Rebex.IO.FileSystem.NodeContent content);
        IFileSystemNode SetAttributes(Rebex.IO.FileSystem.NodeAttributes attributes);
        IFileSystemNode SetTimeInfo(Rebex.IO.FileSystem.NodeTimeInfo timeInfo);
        bool IsValid();
        IFileSystemNode Accept(eeohq visitor);
        bool Any(System.Func<IFileSystemNode, bool> predicate);
    }
    internal interface IAsyncQueue<T> : System.IDisposable
    {
        void Enqueue(T item);
        System.Threading.Tasks.Task EnqueueAsync(T item);
        System.Threading.Tasks.Task<T> DequeueAsync(System.Threading.CancellationToken cancellationToken);
        T[] ToArray();
    }
    internal interface IFileSystemProvider : icbze, goeof, System.IDisposable, afhur
    {
        string Name { get; }
        cngdp Capabilities { get; }
        object Tag { get; set; }
        IFileSystemNode CreateDirectory(IFileSystemNode parent, IFileSystemNode child);
        IFileSystemNode CreateDirectory(ocxxv parentPath, IFileSystemNode child);
        IFileSystemNode Rename(IFileSystemNode node, string newName);
        IFileSystemNode Rename(ocxxv path, string newName);
        IFileSystemNode CreateFile(IFileSystemNode parent, IFileSystemNode child);
        IFileSystemNode CreateFile(IFileSystemNode parent, ocxxv childPath);
        IFileSystemNode CreateFile(ocxxv parentPath, IFileSystemNode child);
        IFileSystemNode Move(IFileSystemNode source, IFileSystemNode target);
        IFileSystemNode Move(ocxxv sourcePath, ocxxv targetPath);
        IFileSystemNode Move(ocxxv sourcePath, IFileSystemNode target);
        IFileSystemNode Move(IFileSystemNode source, ocxxv targetPath);
        IFileSystemNode Delete(IFileSystemNode node);
        IFileSystemNode Delete(ocxxv path);
        Rebex.IO.FileSystem.NodeContent GetContent(ocxxv path, Rebex.IO.FileSystem.NodeContentParameters parameters);
        Rebex.IO.FileSystem.NodeContent GetContent(IFileSystemNode node, Rebex.IO.FileSystem.NodeContentParameters parameters);
        IFileSystemNode SaveContent(ocxxv path, Rebex.IO.FileSystem.NodeContent content);
        IFileSystemNode SaveContent(IFileSystemNode node, Rebex.IO.FileSystem.NodeContent content);
        IFileSystemNode SetAttributes(IFileSystemNode node, Rebex.IO.FileSystem.NodeAttributes attributes);
        IFileSystemNode SetAttributes(ocxxv path, Rebex.IO.FileSystem.NodeAttributes attributes);
        long GetLength(IFileSystemNode node);
        long GetLength(ocxxv path);
        Rebex.IO.FileSystem.NodeAttributes GetAttributes(IFileSystemNode node);
        Rebex.IO.FileSystem.NodeAttributes GetAttributes(ocxxv path);
        Rebex.IO.FileSystem.NodeTimeInfo GetTimeInfo(IFileSystemNode node);
        Rebex.IO.FileSystem.NodeTimeInfo GetTimeInfo(ocxxv path);
        IFileSystemNode SetTimeInfo(IFileSystemNode node, Rebex.IO.FileSystem.NodeTimeInfo timeInfo);
        IFileSystemNode SetTimeInfo(ocxxv path, Rebex.IO.FileSystem.NodeTimeInfo timeInfo);
        System.Collections.Generic.IEnumerable<TNode> GetChildren<TNode>(IFileSystemNode parent, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All) where TNode : class, IFileSystemNode;
        System.Collections.Generic.IEnumerable<TNode> GetChildren<TNode>(ocxxv parentPath, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All) where TNode : class, IFileSystemNode;
        ocxxv GetPath(IFileSystemNode node);
    }
    internal interface IServiceLocator
    {
        TInterface GetService<TInterface>() where TInterface : class;
    }
    internal interface ITlsChannel : wajqj, jghxm, wyrbw, System.IDisposable, jkwqb, IAsyncReceiver, khlbj
    {
        int RecordSizeLimit { get; }
        wajqj InnerChannel { get; }
        System.Threading.Tasks.Task Completion { get; }
        System.Threading.Tasks.Task<xhpwh> RemoteCertificateTask { get; }
        System.Threading.Tasks.Task<skwur<Rebex.Net.TlsVersion>> NegotiateAsync(gwnlf parameters);
        System.Threading.Tasks.Task CloseAsync();
    }
    internal delegate System.Threading.Tasks.Task<frqlt> AsyncConnector(System.Net.EndPoint targetEndPoint);
    internal interface IMessageHandler
    {
        System.Threading.Tasks.Task HandleAsync(wlqon message);
    }
    internal delegate yuolv ConnectionFactory(System.Net.EndPoint remoteEndPoint, System.Threading.CancellationToken ct);
    internal enum AuthenticationResult : byte
    {
        Failure = 0,
        Success = 1,
        Partial = 2
    }
    [System.Flags]
    internal enum AccessMask : int
    {
        OwnerRead = 1,
        OwnerWrite = 2,
        GroupRead = 16,
        /// <summary>
        /// GroupReadWrite = 48 is GroupRead (16) plus the next bit (32), and OtherReadWrite = 768
        /// is OtherRead (256) plus 512. Testing for write therefore means masking the whole pair,
        /// because (mask &amp; GroupReadWrite) != 0 is also true for read-only access.
        /// </summary>
        GroupReadWrite = 48,
        OtherRead = 256,
        OtherReadWrite = 768
    }
    /// <summary>
    /// Several names here refer to the same curve under different naming schemes, for example
    /// NistP256 and Secp256R1. A comparison against only one name will miss keys that are labelled
    /// with the other.
    /// </summary>
    internal static class CurveNames
    {
        public const string None = "none";
        public const string NistP256 = "nistp256";
        public const string NistP384 = "nistp384";
        public const string NistP521 = "nistp521";
        public const string BrainpoolP256R1 = "brainpoolp256r1";
        public const string BrainpoolP384R1 = "brainpoolp384r1";
        public const string BrainpoolP512R1 = "brainpoolp512r1";
        public const string Secp256K1 = "secp256k1";
        public const string Secp256R1 = "secp256r1";
        public const string Secp384R1 = "secp384r1";
        public const string Secp521R1 = "secp521r1";
        public const string Curve25519 = "curve25519";
        public const string X25519 = "x25519";
        public const string Ed25519 = "ed25519";
    }
    internal interface ICertificateValidationHost
    {
        bool HasValidationHandler { get; }
        void OnValidatingCertificate(Rebex.Net.SslCertificateValidationEventArgs e);
        Rebex.Net.SslSettings Settings { get; }
    }
    internal delegate TOutput ValueSelector<TInput, TOutput>(TInput input);
    internal enum ClientAuthenticationMode : int
    {
        None = 0,
        Request = 1,
        Require = 2
    }
    internal interface IAsyncTlsSocket : ITlsSocket, IChannelBindingProvider, System.IDisposable, jkwqb
    {
        System.Threading.Tasks.Task NegotiateAsync();
        System.Threading.Tasks.Task<int> ReceiveAsync(System.ArraySegment<byte> buffer);
        System.Threading.Tasks.Task<int> SendAsync(System.ArraySegment<byte> buffer);
        System.Threading.Tasks.Task ShutdownAsync();
        System.Threading.Tasks.Task<skwur<Rebex.Net.TlsVersion>> GetVersionAsync();
        System.Threading.Tasks.Task RenegotiateAsync();
    }
    internal interface IKeyShareProvider
    {
        holxl<byte> GetKeyShare(scqns parameters);
    }
    internal interface IPrivateKeySource
    {
        string Name { get; }
        string GetFingerprint();
        Rebex.Net.SshPrivateKey GetPrivateKey();
    }
    internal interface ITlsServerCertificateHandler : ITlsCertificateHandler, System.IDisposable
    {
        holxl<Rebex.Security.Certificates.DistinguishedName> GetAcceptableIssuers(fkyum context);
    }
    internal interface IDebugOutput
    {
        void WriteLine(string format, params object[] args);
        void Write(string format, params object[] args);
        void WriteObjectLine(object value);
        void WriteObject(object value);
        void Flush();
    }
    internal interface IAeadCipher : System.IDisposable
    {
        /// <summary>
        /// A single call processes the nonce, the associated data and the input, and writes both
        /// the output and the authentication tag. The returned int is the only indication of how
        /// much output was produced.
        /// </summary>
        int Process(holxl<byte> nonce, holxl<byte> associatedData, holxl<byte> input, holxl<byte> output, holxl<byte> tag);
    }
    internal enum TransferMode : int
    {
        Binary = 0,
        Ascii = 1
    }
    internal interface ICancellationState
    {
        bool IsCancelled { get; }
    }
    internal interface INetworkProvider
    {
        object GetSyncRoot();
        gnsta Resolve(string host, string service, out string error);
        bool CanConnect(string host, int port);
        bool TryGetPort(System.Net.Sockets.Socket socket, out int port);
        ngtlm Accept(System.Net.Sockets.Socket socket, int timeout);
        bool BeginResolve(string host, int port, System.Action<gnsta> callback);
    }
    internal interface IStreamControl
    {
        void SetBlocking(bool blocking);
        void SetCallback(acaej callback);
    }
    internal interface ITlsHashProvider : System.IDisposable
    {
        wdfra CreateHmac(Rebex.Net.Tls13.StandardCipherSuite suite);
        wdfra CreateHmac(Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        bool IsSupported(Rebex.Net.Tls13.StandardCipherSuite suite);
        Rebex.Security.Cryptography.HashingAlgorithm CreateHash(Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        Rebex.Security.Cryptography.HashingAlgorithmId GetHashAlgorithm(Rebex.Net.Tls13.StandardCipherSuite suite);
    }
    /// <summary>
    /// The value 1 is left unused, so only 0, 2 and 3 are valid lock modes.
    /// </summary>
    internal enum FileLockMode : int
    {
        None = 0,
        Shared = 2,
        Exclusive = 3
    }
    internal enum OperationStatus : int
    {
        Pending = 0,
        Running = 1,
        Completed = 2,
        Failed = 3
    }
    internal static class SshInternalOptions
    {
        /// <summary>
        /// This casts a raw bit, 2097152 = 1 &lt;&lt; 21, into SshOptions. It must be combined with
        /// other options using bitwise OR, and it must not collide with any bit the library defines
        /// itself.
        /// </summary>
        public const Rebex.Net.SshOptions ExtendedOption = (Rebex.Net.SshOptions)2097152;
    }
    internal enum MessageKind : int
    {
        None = 0,
        Info = 1,
        Request = 2,
        Response = 3,
        Data = 4,
        Error = 5,
        Close = 6
    }
    [System.Flags]
    internal enum ShareMode : int
    {
        None = 0,
        Read = 1,
        /// <summary>
        /// ReadWrite (3) and ReadDelete (5) both include Read (1). A test such as (mode &amp;
        /// ShareMode.ReadWrite) == ShareMode.ReadWrite is needed to require both bits; a plain
        /// nonzero check also matches Read alone.
        /// </summary>
        ReadWrite = 3,
        ReadDelete = 5
    }
    internal interface IKeyAgreement
    {
        /// <summary>
        /// Each side sends its own public value to the peer. ComputeSharedSecret combines that with
        /// the other side's value, so both ends derive the same secret only after the values have
        /// been exchanged.
        /// </summary>
        byte[] GetPublicValue();
        byte[] ComputeSharedSecret(byte[] otherPublicValue);
    }
}
