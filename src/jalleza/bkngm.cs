namespace jalleza
{
	/// <summary>
	/// Represents <c>ClientDisconnected</c> message. <b>Note</b>: The class is for internal purpouses only.
	/// </summary>
	internal class bkngm : scqns
	{
		/// <summary>
		/// Gets a value indicating whether this is an internal message.
		/// </summary>
		///
		/// <value>
		///   Always <c>true</c>.
		/// </value>
		public override bool clhaa
		{
			get
			{
				// Being internal is what makes the dispatching serializer refuse this message.
				this.udexp();
				return true;
			}
		}

		/// <summary>
		/// Gets the name of the message.
		/// </summary>
		///
		/// <returns>
		/// The name of the message
		/// </returns>
		public override string ydguk()
		{
			this.udexp();
			return "ClientDisconnected";
		}

		/// <summary>
		/// Accepts the specified visitor.
		/// </summary>
		///
		/// <param name="visitor">The TLS message visitor.</param>
		///
		/// <returns>
		/// The visitor processing result.
		/// </returns>
		protected override skwur<vzbal> otkac(eikrv visitor)
		{
			return visitor.hfjfz(this);
		}

		/// <summary>
		/// Gets the body length of the message.
		/// </summary>
		/// <returns>
		///	The length of the handshake message body.
		/// </returns>
		protected override int lpwrg()
		{
			// It has no wire body, so its length is 0.
			return 0;
		}

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		/// <value>
		/// The type of the message.
		/// </value>
		protected override bqrsw typmm()
		{
			return bqrsw.viwve;
		}
	}
}
