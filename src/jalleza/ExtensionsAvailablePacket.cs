namespace jalleza {
	/// <summary>
	/// Reply that names a hashing algorithm and carries the file hashes computed with it.
	/// </summary>
	internal class ExtensionsAvailablePacket : Packet {

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionsAvailablePacket"/> class.
		/// </summary>
		/// <param name="hashingAlgorithmName">Hashing algorithm.</param>
		/// <param name="hashes">Hashes of file to process.</param>
		public ExtensionsAvailablePacket(string hashingAlgorithmName, byte[] hashes)
			: base(gmgnm.wmzqo) {
			this.hashingAlgorithmName = hashingAlgorithmName;
			this.hashes = hashes;
		}

		private readonly string hashingAlgorithmName;
		private readonly byte[] hashes;

		/// <summary>
		/// Send all the content of this packet to <paramref name="writer"/>.
		/// </summary>
		/// <param name="writer">Packet writer.</param>
		public override void Dump(SshBuffer writer) {
			// The algorithm name comes first so the receiver knows how to split the hash bytes
			// that follow.
			writer.gufjw(this.hashingAlgorithmName);
			// The hashes are written as raw bytes with no length prefix, so they must be the last
			// thing in the packet.
			writer.zqixt(this.hashes);
		}

	}
}
