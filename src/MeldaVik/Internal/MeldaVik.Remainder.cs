using System;
using System.Runtime.InteropServices;
using jalleza;

namespace MeldaVik.Internal
{
    internal static class SshAlgorithmNames
    {
        /// <summary>
        /// The numbered groups are fixed by their names, so no group parameters are sent during the
        /// exchange.
        /// </summary>
        public const string DiffieHellmanGroup1Sha1 = "diffie-hellman-group1-sha1";
        public const string DiffieHellmanGroup14Sha1 = "diffie-hellman-group14-sha1";
        public const string DiffieHellmanGroup14Sha256 = "diffie-hellman-group14-sha256";
        public const string DiffieHellmanGroup15Sha512 = "diffie-hellman-group15-sha512";
        public const string DiffieHellmanGroup16Sha512 = "diffie-hellman-group16-sha512";
        public const string DiffieHellmanGroup17Sha512 = "diffie-hellman-group17-sha512";
        public const string DiffieHellmanGroup18Sha512 = "diffie-hellman-group18-sha512";
        /// <summary>
        /// The group-exchange methods work differently: the server picks the group during the
        /// exchange and sends it, so the prime cannot be known from the name.
        /// </summary>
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
        /// <summary>
        /// Both curve25519 names stand for the same method, and a peer may send either spelling.
        /// Both have to be recognised.
        /// </summary>
        public const string Curve25519Sha256LibSsh = "curve25519-sha256@libssh.org";
        public const string Curve25519Sha256 = "curve25519-sha256";
        /// <summary>
        /// ssh-rsa names both the RSA key format and a SHA-1 signature. rsa-sha2-256 and
        /// rsa-sha2-512 sign with SHA-2 but keep the ssh-rsa key format, so a key blob still
        /// carries ssh-rsa as its type.
        /// </summary>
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
        /// <summary>
        /// This uses the same dotted-identifier form as EcdhSecp256k1, so lookups by short curve
        /// name miss it as well.
        /// </summary>
        public const string EcdsaSecp256k1 = "ecdsa-sha2-1.3.132.0.10";
        /// <summary>
        /// The x509v3 names carry a certificate rather than a bare public key. They never match the
        /// plain ecdsa or ssh-rsa names in negotiation.
        /// </summary>
        public const string X509EcdsaNistP256 = "x509v3-ecdsa-sha2-nistp256";
        public const string X509EcdsaNistP384 = "x509v3-ecdsa-sha2-nistp384";
        public const string X509EcdsaNistP521 = "x509v3-ecdsa-sha2-nistp521";
        public const string X509Rsa2048Sha256 = "x509v3-rsa2048-sha256";
        public const string X509SignRsaSha256SshCom = "x509v3-sign-rsa-sha256@ssh.com";
        public const string X509SignRsa = "x509v3-sign-rsa";
        public const string X509SignDss = "x509v3-sign-dss";
        /// <summary>
        /// With these AEAD ciphers the cipher also authenticates the data, so the separately
        /// negotiated MAC is not applied in that direction.
        /// </summary>
        public const string Aes256Gcm = "aes256-gcm@openssh.com";
        public const string Aes128Gcm = "aes128-gcm@openssh.com";
        public const string ChaCha20Poly1305 = "chacha20-poly1305@openssh.com";
        public const string Zlib = "zlib";
        /// <summary>
        /// This one string is valid in the cipher, MAC and compression lists, and in each of them
        /// it means nothing is applied.
        /// </summary>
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
    internal interface ICipherSuiteSelector
    {
        skwur<mffrb> Select(holxl<byte> data, fgfsd<mchms> preferred, fgfsd<uoflm> fallback, vytan context);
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
    /// <summary>
    /// None is 0, the value of an unassigned field, so a direction nobody set reads as None rather
    /// than Inbound.
    /// </summary>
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
    internal interface IKeyDeriverFactory : System.IDisposable
    {
        itsql DeriveKey(holxl<byte> secret, Rebex.Security.Cryptography.KeyDerivationParameters parameters);
    }
    /// <summary>
    /// The Send and Receive overloads follow the shapes of the System.Net.Sockets.Socket members of
    /// the same names. Each one returns an int count.
    /// </summary>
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
        /// <summary>
        /// Poll takes microseconds, so 1,000,000 means one second.
        /// </summary>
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
        /// <summary>
        /// From 2052 = 0x0804 on, the high byte 0x08 marks a block of whole schemes and the low
        /// byte alone tells them apart. The hash-and-signature split described above does not hold
        /// here; for example, 2055 = 0x0807 is Ed25519.
        /// </summary>
        RsaPssRsaeSha256 = 2052,
        RsaPssRsaeSha384 = 2053,
        RsaPssRsaeSha512 = 2054,
        Ed25519 = 2055,
        Ed448 = 2056,
        RsaPssPssSha256 = 2057,
        RsaPssPssSha384 = 2058,
        RsaPssPssSha512 = 2059,
        /// <summary>
        /// 513 = 0x0201 (SHA-1 with RSA) and 515 = 0x0203 (SHA-1 with ECDSA) do follow the
        /// hash-and-signature split. Listing them last changes neither their values nor any
        /// ordering by value.
        /// </summary>
        RsaPkcs1Sha1 = 513,
        EcdsaSha1 = 515
    }
    /// <summary>
    /// An AEAD cipher authenticates as well as encrypts, so a suite built with CreateAead has no
    /// separate MAC key to pass to CreateMac.
    /// </summary>
    internal interface ICipherFactory
    {
        lervk CreateEncryptor(byte[] key, qhnfm parameters);
        jldfg CreateDecryptor(byte[] key, qhnfm parameters);
        wlkpr CreateMac(byte[] key, qhnfm parameters);
        IAeadCipher CreateAead(byte[] key, qhnfm parameters);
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
    internal interface IPrivateKeyStore
    {
        System.Security.Cryptography.CspParameters GetCspParameters();
        Rebex.Security.Cryptography.Pkcs.PublicKeyInfo GetPublicKey();
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo GetPrivateKey(bool exportable);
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
        /// <summary>
        /// 39 and 112 are two distinct codes for a full disk, so a check for that condition has to
        /// test both.
        /// </summary>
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
    internal interface ITls13RecordProtectionFactory : mptav, System.IDisposable
    {
        dfadg CreateWriteProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        dfadg CreateWriteProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
        uoflm CreateReadProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret, lnmqt iv);
        uoflm CreateReadProtection(Rebex.Net.Tls13.StandardCipherSuite suite, xiosy secret);
    }
    internal interface IPrivateKeyDecoder
    {
        Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo Decrypt(SshBuffer encrypted, string password);
        skkwv CreateKey(Rebex.Security.Cryptography.Pkcs.PrivateKeyInfo key);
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
        /// <summary>
        /// The values start at 1, so default(AccessKind) is 0 and matches none of the members.
        /// </summary>
        Read = 1,
        Write = 2,
        Append = 3,
        Create = 4,
        Truncate = 5,
        Exclusive = 6,
        Text = 7
    }
    internal interface IReadinessState : cllqi
    {
        bool IsReady { get; }
    }
    /// <summary>
    /// These are TLS record content-type bytes and are compared directly against the record header,
    /// so the numbers are fixed by the protocol.
    /// </summary>
    internal enum TlsContentType : byte
    {
        /// <summary>
        /// Any other byte still casts to TlsContentType without error. An unknown record type must
        /// be caught by a check against these four values, not by the cast.
        /// </summary>
        ChangeCipherSpec = 20,
        Alert = 21,
        Handshake = 22,
        ApplicationData = 23
    }
    [System.Flags]
    internal enum CapabilityFlags : int
    {
        /// <summary>
        /// Each member is a single bit, so membership is tested with (value &amp; flag) != 0. For
        /// None, which is 0, that test is always false.
        /// </summary>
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
    /// <summary>
    /// Through IDeserializationCallback, OnDeserialization is also part of this contract. It is
    /// called once a serialized object graph has been rebuilt.
    /// </summary>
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
    internal interface IAsyncReceiver : wyrbw, System.IDisposable, jkwqb
    {
        System.Threading.Tasks.Task<int> ReceiveAsync(System.ArraySegment<byte> data);
    }
    internal interface IAlgorithmSigner
    {
        Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier Algorithm { get; }
        byte[] Sign(byte[] data);
    }
    /// <summary>
    /// A node is itself enumerable over IFileSystemNode, so foreach over a node walks nodes.
    /// </summary>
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
        /// <summary>
        /// Only dequeuing takes a cancellation token; EnqueueAsync cannot be cancelled through this
        /// interface.
        /// </summary>
        System.Threading.Tasks.Task<T> DequeueAsync(System.Threading.CancellationToken cancellationToken);
        T[] ToArray();
    }
    /// <summary>
    /// Most operations come in pairs, one taking a node and one taking an ocxxv path. An
    /// implementation must provide both forms.
    /// </summary>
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
        /// <summary>
        /// When the caller gives no node type, the default NodeType.All lists every kind of child.
        /// </summary>
        System.Collections.Generic.IEnumerable<TNode> GetChildren<TNode>(IFileSystemNode parent, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All) where TNode : class, IFileSystemNode;
        System.Collections.Generic.IEnumerable<TNode> GetChildren<TNode>(ocxxv parentPath, Rebex.IO.FileSystem.NodeType nodeType = Rebex.IO.FileSystem.NodeType.All) where TNode : class, IFileSystemNode;
        ocxxv GetPath(IFileSystemNode node);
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
        /// <summary>
        /// Failure is 0, so a default or unset result reads as a failure.
        /// </summary>
        Failure = 0,
        Success = 1,
        Partial = 2
    }
    internal interface ICertificateValidationHost
    {
        bool HasValidationHandler { get; }
        void OnValidatingCertificate(Rebex.Net.SslCertificateValidationEventArgs e);
        Rebex.Net.SslSettings Settings { get; }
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
    internal interface ITlsHashProvider : System.IDisposable
    {
        wdfra CreateHmac(Rebex.Net.Tls13.StandardCipherSuite suite);
        wdfra CreateHmac(Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        bool IsSupported(Rebex.Net.Tls13.StandardCipherSuite suite);
        Rebex.Security.Cryptography.HashingAlgorithm CreateHash(Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        Rebex.Security.Cryptography.HashingAlgorithmId GetHashAlgorithm(Rebex.Net.Tls13.StandardCipherSuite suite);
    }
    internal enum MessageKind : int
    {
        /// <summary>
        /// None is 0, the value an unassigned field holds.
        /// </summary>
        None = 0,
        Info = 1,
        Request = 2,
        Response = 3,
        Data = 4,
        Error = 5,
        Close = 6
    }
}
