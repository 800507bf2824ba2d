namespace jalleza
{
    interface ITlsSessionCache
    {
        /// <summary>
        /// The session id is a byte array, so an implementation must compare ids by content, not by
        /// reference.
        /// </summary>
        void Store(byte[] sessionId, Rebex.Net.TlsSession session);

        /// <summary>
        /// Should return null when no session is stored under the id.
        /// </summary>
        Rebex.Net.TlsSession Retrieve(byte[] sessionId);
    }
    interface ISigner : global::System.IDisposable
    {
        bool Verify(itsql data, vshtg key, holxl<byte> signature, global::Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);

        holxl<byte> Sign(itsql data, vshtg key, global::Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);
    }
    interface IHostKeySigner : global::System.IDisposable
    {
        bool Verify(itsql data, vshtg key, holxl<byte> signature, global::Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);

        holxl<byte> Sign(itsql data, vshtg key, global::Rebex.Security.Cryptography.HashingAlgorithmId hashAlgorithm);
    }
    interface IPacketStream
    {
        pqicy Layer { get; }

        void Send(byte[] buffer, int offset, int count, uuvcb callback);

        /// <summary>
        /// Returns the number of bytes placed in buffer starting at offset, up to count.
        /// </summary>
        int Receive(byte[] buffer, int offset, int count);

        int GetAvailable();
    }
    /// <summary>
    /// A mutable struct holding arrays: a copy shares the same key arrays, so changing bytes
    /// through one copy changes both.
    /// </summary>
    struct KeyMaterial
    {
        public string Name;

        public byte[] EncryptionKey;

        public byte[] IntegrityKey;

        public byte[] InitialVector;
    }
    interface IAttachableChannel : kugtg, hajjq, global::System.IDisposable
    {
        void Attach(dmszp target);
    }
}
