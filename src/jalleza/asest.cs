using System;
using System.Collections.Generic;

namespace jalleza
{
	/// <summary>
	/// Represents <c>ClientStartHandshake</c> message. <b>Note</b>: The class is for internal purpouses only.
	/// </summary>
	internal class asest : scqns
	{
		/// <summary>
		/// Backing field of the <see cref="hcczw" /> property.
		/// </summary>
		[hzafr]
		private holxl<ushort> cipherSuites;

		/// <summary>
		/// Backing field of the <see cref="ibsmg" /> property.
		/// </summary>
		private readonly gwnlf handshakeSettings;

		/// <summary>
		/// The tickets of the message.
		/// </summary>
		private ierep tickets;

		/// <summary>
		/// Gets the handshake settings.
		/// </summary>
		///
		/// <value>
		/// The handshake settings.
		/// </value>
		public gwnlf ibsmg
		{
			get
			{
				this.udexp();
				return this.handshakeSettings;
			}
		}

		/// <summary>
		/// Gets the array of cipher suites.
		/// </summary>
		///
		/// <value>
		/// The array of cipher suites.
		/// </value>
		public holxl<ushort> hcczw
		{
			get
			{
				this.udexp();
				return this.cipherSuites;
			}
		}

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
				// Being internal keeps this message from being serialized.
				this.udexp();
				return true;
			}
		}

		/// <summary>
		/// Gets the tickets set.
		/// </summary>
		///
		/// <returns>
		/// The tickets set / list.
		/// </returns>
		public IEnumerable<qdkqq> laizv
		{
			get
			{
				this.udexp();
				return this.tickets.nyhus;
			}
		}

		/// <summary>
		/// Adds the ticket to the message.
		/// </summary>
		///
		/// <param name="ticket">The ticket.</param>
		public void esyag(qdkqq ticket)
		{
			this.udexp();
			this.tickets.jsueq(ticket);
		}

		/// <summary>
		/// Gets a <see cref="qdkqq" /> with the specified name.
		/// </summary>
		///
		/// <param name="ticketName">The name of the ticket.</param>
		///
		/// <returns>
		/// The ticket or <see langword="null" />.
		/// </returns>
		public qdkqq qyvub(hbjdx ticketName)
		{
			this.udexp();
			return this.tickets.unvdf(ticketName);
		}

		/// <summary>
		/// Determines whether the handshake packet contains ticket with the specified name.
		/// </summary>
		///
		/// <param name="ticketName">Name of the ticket.</param>
		///
		/// <returns>
		///   <see langword="true" /> if handshake packet contains ticket with the specified name; otherwise, <see langword="false" />.
		/// </returns>
		public bool cxevb(hbjdx ticketName)
		{
			this.udexp();
			return this.tickets.qfisp(ticketName);
		}

		/// <summary>
		/// Clears the tickets set.
		/// </summary>
		public void geltj()
		{
			this.udexp();
			this.tickets.watpy();
		}

		/// <summary>
		/// Gets the body length of the message.
		/// </summary>
		/// <returns>
		/// The length of the handshake message body.
		/// </returns>
		protected override int lpwrg()
		{
			// It never goes on the wire, so its body length is 0.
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
			return bqrsw.zobeo;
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
			return "ClientStartHandshake";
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
			return visitor.nqhfb(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="asest" /> class.
		/// </summary>
		///
		/// <param name="handshakeSettings">The handshake settings.</param>
		public asest(gwnlf handshakeSettings)
		{
			if (handshakeSettings == null)
			{
				throw new ArgumentNullException("handshakeSettings");
			}

			this.handshakeSettings = handshakeSettings;
			// The cipher suites are taken once from the settings when the message is built; later
			// changes to the settings are not picked up here.
			this.cipherSuites = this.ibsmg.tasll;
			this.tickets = new ierep();
		}

		/// <summary>
		/// To be implemented by derived classes, calls System.IDisposable.Dispose on the
		/// specified managed objects.
		/// </summary>
		///
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void yfzab(bool disposing)
		{
			if (disposing)
			{
				// Disposing clears the ticket set. Base disposal is not called here.
				this.geltj();
			}
		}
	}
}
