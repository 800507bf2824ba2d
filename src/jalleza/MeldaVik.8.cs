/*
 * Declares the enumerations, constant holders and member-only interfaces used across the jalleza
 * namespace; nothing here has a method body, so no state or call order is set. Several enums are
 * backed by byte (EntryState, EndpointKind, AuthenticationResult, MessageCode), so their values
 * must fit 0 to 255. Where members are numbered explicitly, the numbers carry meaning when values
 * are cast to or from integers. Renumbering any member changes every such cast.
 */
namespace jalleza
{
    
    enum EntryState : byte
    {
        None,
        Partial,
        Complete,
    }
    enum ProcessingMode
    {
        Default,
        Synchronous,
        Asynchronous,
    }
    enum EndpointKind : byte
    {
        None,
        Client,
        Server,
        /// <summary>
        /// Unknown takes 0xFF, the largest byte value, which keeps it apart from the low values
        /// counted up from None.
        /// </summary>
        Unknown = 0xFF,
    }
    [global::System.Flags]
    enum AttributeFlags
    {
        Base = 0x1,
        Size = 0x2,
        Permissions = 0x4,
        AccessTime = 0x8,
        CreateTime = 0x10,
        ModifyTime = 0x20,
        Owner = 0x40,
        Group = 0x80,
        Subseconds = 0x100,
        Bits = 0x200,
        AllocationSize = 0x400,
        Extended = 0x8000,
        /// <summary>
        /// Each combined member is an OR of the single flags above: 0x21 is Base (0x1) plus
        /// ModifyTime (0x20), 0x61 adds Owner (0x40), and 0xC1 is Base, Owner and Group (0x80).
        /// </summary>
        BaseWithModifyTime = 0x21,
        BaseWithOwner = 0x41,
        BaseWithModifyTimeAndOwner = 0x61,
        BaseWithOwnerAndGroup = 0xC1,
        Timestamps = 0x41C,
    }
    enum TransferDirection
    {
        None,
        Upload,
        Download,
    }
    enum FileOperation
    {
        /// <summary>
        /// Numbering starts at 1 and runs without gaps to 0x14. No member is 0, so
        /// default(FileOperation) matches no name.
        /// </summary>
        Open = 0x1,
        Close = 0x2,
        Read = 0x3,
        Write = 0x4,
        Remove = 0x5,
        Rename = 0x6,
        MakeDirectory = 0x7,
        RemoveDirectory = 0x8,
        OpenDirectory = 0x9,
        ReadDirectory = 0xA,
        Stat = 0xB,
        LinkStat = 0xC,
        FileStat = 0xD,
        SetStat = 0xE,
        FileSetStat = 0xF,
        RealPath = 0x10,
        ReadLink = 0x11,
        SymbolicLink = 0x12,
        Link = 0x13,
        Extended = 0x14,
    }
    enum KeyExchangeStage
    {
        Initial,
        Started,
        Negotiated,
        /// <summary>
        /// Value 3 is skipped, and the implicit members continue from 4: KeysReceived is 5 and
        /// Completed is 6.
        /// </summary>
        KeysSent = 0x4,
        KeysReceived,
        Completed,
    }
    interface ISegmentSource<T>
    {
        void ReadSegments(global::System.Action<global::System.ArraySegment<T>> callback);
    }
    interface IBlockTransform
    {
        int BlockSize { get; }

        /// <summary>
        /// Each call takes an offset into both arrays, so input and output can be different buffers
        /// or different positions in one buffer.
        /// </summary>
        void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);

        void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset);
    }
    enum ChannelState
    {
        Open,
        Closing,
        Closed,
    }
    enum AuthenticationResult : byte
    {
        Success = 0x01,
        Partial = 0x03,
        /// <summary>
        /// Failure gets the implicit value 0x04 from the Partial before it, and 0x02 has no member.
        /// </summary>
        Failure,
    }
    static class ExtendedDataModes
    {
        /// <summary>
        /// Integer casts give Rebex enum values as compile-time constants, so these can be used
        /// where a constant is required, such as case labels.
        /// </summary>
        public const global::Rebex.Net.SshChannelExtendedDataMode Default = (global::Rebex.Net.SshChannelExtendedDataMode)2;
        public const global::Rebex.Net.SshChannelExtendedDataMode Server = (global::Rebex.Net.SshChannelExtendedDataMode)42;
    }
    enum MessageCode : byte
    {
        None,
        Disconnect,
        Ignore,
        Debug = 0x04,
        ServiceRequest,
        Extension = 0x08,
        KeyInit = 0x0B,
        KeyReply = 0x0D,
        NewKeys = 0x0F,
        KexInit = 0x14,
        KexDhInit = 0x18,
        Reserved = 0xFE,
        /// <summary>
        /// Vendor0 is set to 0x6F even though it is declared after Reserved. Vendor1 through
        /// Vendor7 count up from it, to 0x70 through 0x76.
        /// </summary>
        Vendor0 = 0x6F,
        Vendor1,
        Vendor2,
        Vendor3,
        Vendor4,
        Vendor5,
        Vendor6,
        Vendor7,
    }
    static class HashDefaults
    {
        public const global::Rebex.Security.Cryptography.HashingAlgorithmId Preferred = (global::Rebex.Security.Cryptography.HashingAlgorithmId)9;
    }
    [global::System.Flags]
    enum FileAccessFlags
    {
        Read = 0x1,
        Write = 0x2,
        Append = 0x4,
        Create = 0x8,
        Truncate = 0x10,
        Exclusive = 0x20,
        Text = 0x40,
        All = 0x6F,
    }
    interface ITaskCompleter<T>
    {
        /// <summary>
        /// The TaskCompletionSource is passed into each call rather than held, so one completer can
        /// act on many sources. The Try forms return a bool, while the Set forms return nothing.
        /// </summary>
        bool TrySetResult(T result, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        void SetResult(T result, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        bool TrySetExceptions(global::System.Collections.Generic.IEnumerable<global::System.Exception> exceptions, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        bool TrySetException(global::System.Exception exception, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        void SetExceptions(global::System.Collections.Generic.IEnumerable<global::System.Exception> exceptions, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        void SetException(global::System.Exception exception, global::System.Threading.Tasks.TaskCompletionSource<T> source);

        bool TrySetCanceled(global::System.Threading.Tasks.TaskCompletionSource<T> source);

        void SetCanceled(global::System.Threading.Tasks.TaskCompletionSource<T> source);
    }
    interface IRandomSource : global::System.IDisposable
    {
        holxl<byte> GetBytes(int count);

        uint NextUInt32();

        /// <summary>
        /// This overload takes a bound, unlike the parameterless NextUInt32.
        /// </summary>
        uint NextUInt32(uint maxValue);
    }
    interface ISocketOwner
    {
        bool IsConnected();

        global::Rebex.Net.ISocket Socket { get; }
    }
    enum ServerState
    {
        Stopped,
        Starting,
        Running,
        Stopping,
        Failed,
    }
    enum LineEnding
    {
        None,
        Lf,
        CrLf,
    }
    enum ShellMode
    {
        None,
        Shell,
        Exec,
    }
    interface ILogSource
    {
        IPathFileSystem Logger { get; }
    }
    [global::System.Flags]
    enum SessionOptions
    {
        /// <summary>
        /// With [Flags], None = 0 names the empty set. KeepAlive is the only option bit.
        /// </summary>
        None = 0,
        KeepAlive = 0x1,
    }
    interface IKeyDescriptor
    {
        string AlgorithmName { get; }

        global::Rebex.Security.Cryptography.AsymmetricKeyAlgorithmId Algorithm { get; }

        int KeySize { get; }
    }
    enum ProtocolFeatures
    {
        /// <summary>
        /// Members are single bits, but the enum has no [Flags] attribute. All is int.MaxValue
        /// (0x7FFFFFFF), which sets every bit except the sign bit.
        /// </summary>
        Compression = 0x1,
        Encryption = 0x2,
        Mac = 0x4,
        KeyExchange = 0x8,
        HostKey = 0x10,
        PublicKeyAuthentication = 0x20,
        PasswordAuthentication = 0x40,
        KeyboardInteractiveAuthentication = 0x80,
        Shell = 0x100,
        Exec = 0x200,
        Subsystem = 0x400,
        PortForwarding = 0x800,
        Agent = 0x1000,
        DefaultServer = 15728816,
        DefaultClient = 251658296,
        All = 2147483647,
    }
}
