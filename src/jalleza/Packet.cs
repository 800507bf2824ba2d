namespace jalleza {
	/// <summary>
	/// Base class of all packets.
	/// </summary>
	internal abstract class Packet {

		/// <summary>
		/// Fixed at construction, so a packet never changes its type after it is built.
		/// </summary>
		private readonly gmgnm packetType;

		/// <summary>
		/// Send all the content of this packet to <paramref name="p0"/>.
		/// </summary>
		/// <param name="p0">Packet writer.</param>
		public abstract void Dump(SshBuffer p0);

		/// <summary>
		/// Packet type.
		/// </summary>
		public gmgnm PacketType {
			get { return this.packetType; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Packet"/> class.
		/// </summary>
		/// <param name="packetType">Packet type.</param>
		public Packet(gmgnm packetType) {
			this.packetType = packetType;
		}
	}
}
