using System;

namespace jalleza
{
	/// <summary>
	/// Represents <c>Certificate</c> message of TLS handshake.
	/// </summary>
	internal class ieowg : scqns
	{
		/// <summary>
		/// The name of the message.
		/// </summary>
		public const string hfayi = "Certificate";

		/// <summary>
		/// Backing field of the <see cref="lnuys" /> property.
		/// </summary>
		[hzafr]
		private holxl<byte> requestContext;

		/// <summary>
		/// Backing field of the <see cref="fdjqz" /> property.
		/// </summary>
		[hzafr]
		private holxl<cxygw> certificates;

		/// <summary>
		/// Gets the certificate_request_context.
		/// </summary>
		/// <value>The the certificate request context.</value>
		public holxl<byte> lnuys
		{
			get
			{
				this.udexp();
				return this.requestContext;
			}
		}

		/// <summary>
		/// Gets the certificate_list.
		/// </summary>
		/// <value>The certificate list.</value>
		public holxl<cxygw> fdjqz
		{
			get
			{
				this.udexp();
				return this.certificates;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ieowg" /> class.
		/// </summary>
		///
		/// <param name="header">The handshake message header.</param>
		/// <param name="certificateRequestContext">The certificate request context.</param>
		/// <param name="certificateList">The certificate list.</param>
		///
		/// <exception cref="T:System.ArgumentException"><paramref name="header" /> does not represents <c>Certificate</c> message.</exception>
		public ieowg(vtodc header, holxl<byte> certificateRequestContext, holxl<cxygw> certificateList) : base(header)
		{
			// A null header is accepted so that a message built locally can get its header later;
			// otherwise the type must be Certificate.
			if (header != null && header.ydeyk != bqrsw.pimsi)
			{
				throw new ArgumentException("header");
			}

			this.requestContext = certificateRequestContext;
			this.certificates = certificateList;
		}

		public ieowg(holxl<byte> certificateRequestContext, holxl<cxygw> certificateList)
			: this((vtodc)null, certificateRequestContext, certificateList)
		{
		}

		/// <summary>
		/// Gets the body length of the message.
		/// </summary>
		/// <returns>The length of the handshake message body.</returns>
		protected override int lpwrg()
		{
			// Context length byte plus the context, a 3-byte list length, and the list itself; for
			// example a 0-byte context and 100 bytes of list give 1 + 0 + 3 + 100 = 104.
			return 1 + this.lnuys.enwcm + 3 + vprta.oyqql(this.fdjqz);
		}

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		/// <value>The type of the message.</value>
		protected override bqrsw typmm()
		{
			return bqrsw.pimsi;
		}

		/// <summary>
		/// Gets the name of the message.
		/// </summary>
		///
		/// <returns>
		/// The name of the message.
		/// </returns>
		public override string ydguk()
		{
			this.udexp();
			return "Certificate";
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
			return visitor.iyjpl(this);
		}

		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents this instance.
		/// </summary>
		///
		/// <returns>
		/// A <see cref="T:System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return pkoax.ljvbc(this, new yprga()).ToString();
		}
	}
}
