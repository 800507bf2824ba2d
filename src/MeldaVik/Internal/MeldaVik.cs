/*
 * Declares the shared contracts and constants used inside the namespace: interfaces for streams,
 * ciphers, signing, key agreement, logging and networking, enums carrying TLS and SSH wire codes,
 * and a few delegates. None of these members holds state or logic; callers and implementers meet
 * only through these signatures. Several enums are flag sets whose composite members are plain
 * bitwise ORs of lower bits, so changing one value can silently change what a combined value
 * means.
 */
using System;
using System.Runtime.InteropServices;
using jalleza;

namespace MeldaVik.Internal
{
    /// <summary>
    /// Exposes only reads: the string-keyed indexer has no setter, and enumeration yields key/value
    /// pairs, so the shape matches the reading half of a dictionary.
    /// </summary>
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
        mguqm Create(ShellContext session, string name, CommandLine parameters);
    }
    /// <summary>
    /// Default(ConnectionSide) is Client, because Client is 0.
    /// </summary>
    internal enum ConnectionSide : int
    {
        Client = 0,
        Server = 1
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
    /// <summary>
    /// All three fields sit at offset 0, so they share one reference slot: an array stored through
    /// one field is read back through the others as the same object, with no copy made.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct ByteArrayUnion
    {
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
    /// <summary>
    /// With Flags, None (0) combines with nothing, so HasFlag(None) is true for every value.
    /// </summary>
    [System.Flags]
    internal enum ReuseOptions : int
    {
        None = 0,
        Reuse = 1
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
    internal enum CertificateListMode : int
    {
        None = 0,
        Chain = 1,
        ChainWithRoot = 2,
        LeafOnly = 3
    }
    internal enum DataDirection : int
    {
        Incoming = 0,
        Outgoing = 1
    }
    /// <summary>
    /// Inherits SetBlocking and SetCallback from IStreamControl, so an implementer must supply both
    /// groups of members.
    /// </summary>
    internal interface IStreamChannel : IStreamControl
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        /// <summary>
        /// The origin comes before the offset, the reverse of System.IO.Stream.Seek, so arguments
        /// passed across from a Stream call must be swapped.
        /// </summary>
        long Seek(StreamSeekOrigin origin, long offset);
        void Flush();
    }
    /// <summary>
    /// Numbering starts at 1, so default(ChannelCloseKind), which is 0, matches no member.
    /// </summary>
    internal enum ChannelCloseKind : int
    {
        Normal = 1,
        Eof = 2,
        Error = 3,
        Timeout = 4,
        Aborted = 5
    }
    internal interface IBlockCipher : System.IDisposable
    {
        int InputBlockSize { get; }
        void SetKey(byte[] key);
        void SetIV(byte[] iv);
        int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset);
    }
    /// <summary>
    /// Starts at 1 as well; an unset field holds 0, which is below Low.
    /// </summary>
    internal enum Priority : int
    {
        Low = 1,
        Normal = 2,
        High = 3
    }
    /// <summary>
    /// The values follow the SSH disconnect reason codes; 5, 12 and 13 have no member, so casting
    /// such a received code yields an unnamed enum value.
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
        /// <summary>
        /// Takes a hash that is already computed plus the algorithm that produced it, so the caller
        /// does the hashing before signing or verifying.
        /// </summary>
        byte[] SignHash(byte[] hash, Rebex.Security.Cryptography.HashingAlgorithmId algorithm);
        bool VerifyHash(byte[] hash, Rebex.Security.Cryptography.HashingAlgorithmId algorithm, byte[] signature);
    }
    /// <summary>
    /// Each value is the two protocol version bytes read as one number: 771 is 0x0303, which is
    /// bytes 3 and 3 for TLS 1.2.
    /// </summary>
    internal enum TlsProtocolVersion : ushort
    {
        None = 0,
        Tls10 = 769,
        Tls11 = 770,
        Tls12 = 771,
        Tls13 = 772
    }
    /// <summary>
    /// Byte-backed, with Null (0) as its only member.
    /// </summary>
    internal enum TlsCompression : byte
    {
        Null = 0
    }
    internal interface ISequenceSource : xgetq
    {
        ulong NextSequenceNumber();
    }
    internal interface IAgentConnection : System.IDisposable
    {
        void Connect(Rebex.Net.SshAuthenticationAgentType type, int timeout);
        void Disconnect();
        int Send(holxl<byte> data);
        int Receive(holxl<byte> buffer);
    }
    /// <summary>
    /// Each value packs two bytes into one ushort: 1025 is 0x0401, 1539 is 0x0603 and Ed25519 2055
    /// is 0x0807.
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
    internal delegate int SegmentReader<T>(System.ArraySegment<T> segment);
    /// <summary>
    /// All is 1575 = 1 + 2 + 4 + 32 + 512 + 1024, the OR of every other member; adding a flag
    /// without updating All leaves it out of All.
    /// </summary>
    [System.Flags]
    internal enum ValidationOptions : int
    {
        IgnoreTime = 1,
        IgnoreRevocation = 2,
        IgnoreUsage = 4,
        IgnoreName = 32,
        AllowUnknownAuthority = 512,
        SkipRevocationCheck = 1024,
        All = 1575
    }
    internal delegate System.Threading.Tasks.Task<int> AsyncSegmentReader<T>(System.ArraySegment<T> segment);
    internal enum StreamDirection : int
    {
        Read = 1,
        Write = 2
    }
    internal interface IServiceLocator
    {
        TInterface GetService<TInterface>() where TInterface : class;
    }
    /// <summary>
    /// GroupReadWrite 48 is 16 | 32 and OtherReadWrite 768 is 256 | 512, so a HasFlag test on
    /// either composite needs both bits set, while 32 and 512 have no members of their own.
    /// </summary>
    [System.Flags]
    internal enum AccessMask : int
    {
        OwnerRead = 1,
        OwnerWrite = 2,
        GroupRead = 16,
        GroupReadWrite = 48,
        OtherRead = 256,
        OtherReadWrite = 768
    }
    /// <summary>
    /// Lowercase strings; nistp256 and secp256r1 are separate constants, so an ordinal string
    /// comparison treats them as different names.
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
    internal delegate TOutput ValueSelector<TInput, TOutput>(TInput input);
    /// <summary>
    /// Default is None (0).
    /// </summary>
    internal enum ClientAuthenticationMode : int
    {
        None = 0,
        Request = 1,
        Require = 2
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
        ISubsystem Resolve(string host, string service, out string error);
        bool CanConnect(string host, int port);
        bool TryGetPort(System.Net.Sockets.Socket socket, out int port);
        ForwardedSocketBridge Accept(System.Net.Sockets.Socket socket, int timeout);
        bool BeginResolve(string host, int port, System.Action<ISubsystem> callback);
    }
    internal interface IStreamControl
    {
        void SetBlocking(bool blocking);
        void SetCallback(FileSystemItemInfo callback);
    }
    /// <summary>
    /// Values jump from 0 to 2; a raw 1 matches no member.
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
        /// A single bit, 2097152 = 1 &lt;&lt; 21, typed as Rebex.Net.SshOptions so it can sit in
        /// the same variable as that type's values.
        /// </summary>
        public const Rebex.Net.SshOptions ExtendedOption = (Rebex.Net.SshOptions)2097152;
    }
    /// <summary>
    /// ReadWrite 3 is Read | 2 and ReadDelete 5 is Read | 4; bits 2 and 4 have no names, and both
    /// composites include Read.
    /// </summary>
    [System.Flags]
    internal enum ShareMode : int
    {
        None = 0,
        Read = 1,
        ReadWrite = 3,
        ReadDelete = 5
    }
    internal interface IKeyAgreement
    {
        byte[] GetPublicValue();
        /// <summary>
        /// Takes the other side's public value as a byte array and returns the secret as a new byte
        /// array; GetPublicValue supplies this side's value for the exchange.
        /// </summary>
        byte[] ComputeSharedSecret(byte[] otherPublicValue);
    }
}
