using System;
using System.Collections;
using System.Collections.Generic;

namespace jalleza
{
	/// <summary>
	/// Represents <c>CertificateRequest</c> TLS handshake message.
	/// </summary>
	internal class wucnn : scqns, vaoeg, IDisposable
	{
		/// <summary>
		/// The name of the message.
		/// </summary>
		public const string wdycj = "CertificateRequest";

		/// <summary>
		/// Backing field of the <see cref="slshn" /> property.
		/// </summary>
		[hzafr]
		private holxl<byte> requestContext;

		/// <summary>
		/// The extensions of the message.
		/// </summary>
		private vaoeg extensions;

		/// <summary>
		/// Initializes a new instance of the <see cref="wucnn" /> class.
		/// </summary>
		///
		/// <param name="header">The handshake message header.</param>
		/// <param name="requestContext">The certificate_request_context.</param>
		/// <param name="extensions">The extensions.</param>
		///
		/// <exception cref="T:System.ArgumentNullException"><paramref name="extensions" /> is <see langword="null" />.</exception>
		/// <exception cref="T:System.ArgumentException"><paramref name="header" /> does not represents <c>CertificateRequest</c> message.</exception>
		public wucnn(vtodc header, holxl<byte> requestContext, vaoeg extensions) : base(header)
		{
			// Extensions are required even when empty, because every extension member forwards to
			// this container.
			if (extensions == null)
			{
				throw new ArgumentNullException("extensions");
			}

			// A null header is allowed for a locally built message; any other header must be of
			// the CertificateRequest type.
			if (header != null && header.ydeyk != bqrsw.pvefz)
			{
				throw new ArgumentException("header");
			}

			this.requestContext = requestContext;
			this.extensions = extensions;
		}

		public wucnn(holxl<byte> requestContext, vaoeg extensions)
			: this((vtodc)null, requestContext, extensions)
		{
		}

		/// <summary>
		/// Gets the certificate_request_context.
		/// </summary>
		/// <value>The certificate_request_context.</value>
		public holxl<byte> slshn
		{
			get
			{
				this.udexp();
				return this.requestContext;
			}
		}

		/// <summary>
		/// Gets the set of <see cref="xznkx" />s.
		/// </summary>
		///
		/// <value>
		/// The set of <see cref="xznkx" />s.
		/// </value>
		public IEnumerable<xznkx> gtlil
		{
			get
			{
				this.udexp();
				return this.extensions.gtlil;
			}
		}

		/// <summary>
		/// Gets the read only list of <see cref="xznkx" />s.
		/// </summary>
		///
		/// <value>The read only list of <see cref="xznkx" />s.</value>
		public fgfsd<xznkx> srijn
		{
			get
			{
				this.udexp();
				return this.extensions.srijn;
			}
		}

		/// <summary>
		/// Gets the extensions number.
		/// </summary>
		/// <value>The extensions number.</value>
		public int lvssb
		{
			get
			{
				this.udexp();
				return this.extensions.lvssb;
			}
		}

		/// <summary>
		/// Gets the <see cref="xznkx" /> with the specified <see cref="noxfr" />.
		/// </summary>
		///
		/// <returns>The <see cref="xznkx" />.</returns>
		public fgfsd<xznkx> rckuo(noxfr extensionType)
		{
			this.udexp();
			return this.extensions.rckuo(extensionType);
		}

		/// <summary>
		/// Gets the extensions length.
		/// </summary>
		///
		/// <returns>The extensions length.</returns>
		public int naisq()
		{
			this.udexp();
			return this.extensions.naisq();
		}

		/// <summary>
		/// Determines whether the set of extensionsd contains extension.
		/// </summary>
		///
		/// <param name="extensionType">The extension type.</param>
		///
		/// <returns>
		///   <see langword="true" /> if the set of extensions contains extension; otherwise, <see langword="false" />.</returns>
		public bool lsfch(noxfr extensionType)
		{
			this.udexp();
			return this.extensions.lsfch(extensionType);
		}

		/// <summary>
		/// Adds the extension to the list of extensions.
		/// </summary>
		///
		/// <param name="tlsExtension">The TLS extension.</param>
		public void wyunf(xznkx tlsExtension)
		{
			this.udexp();
			this.extensions.wyunf(tlsExtension);
		}

		/// <summary>
		/// Removes all extensions from the list of extensions.
		/// </summary>
		public void acnht()
		{
			this.udexp();
			this.extensions.acnht();
		}

		/// <summary>
		/// Determines whether the request is accepted by client. (Post-handshake authentication)
		/// </summary>
		///
		/// <returns>
		///   <c>true</c> if this instance is accepted; otherwise, <c>false</c>.
		/// </returns>
		public bool gjzsa()
		{
			this.udexp();
			var context = this.requestContext;
			// An empty request context returns false and a non-empty one returns true.
			return context.ljzfm ? false : true;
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
			return "CertificateRequest";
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
			this.udexp();
			return pkoax.evehu(this, new yprga()).ToString();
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
			return visitor.bumvm(this);
		}

		/// <summary>
		/// Gets the body length of the message.
		/// </summary>
		///
		/// <returns>
		/// The body length of the message.
		/// </returns>
		protected override int lpwrg()
		{
			// Context length byte plus the context, then a 2-byte extensions length plus the
			// extension bytes.
			return 1 + this.slshn.enwcm + 2 + this.naisq();
		}

		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		///
		/// <value>
		/// The type of the message.
		/// </value>
		protected override bqrsw typmm()
		{
			return bqrsw.pvefz;
		}

		/// <summary>
		/// To be implemented by derived classes, calls System.IDisposable.Dispose on the
		/// specified managed objects.
		/// </summary>
		///
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void yfzab(bool disposing)
		{
			vaoeg ownedExtensions = this.extensions;
			// This message owns its extensions container and disposes it with itself, so the
			// container must not be shared with another message.
			if (disposing && ownedExtensions != null)
			{
				ownedExtensions.Dispose();
			}

			base.yfzab(disposing);
		}
	}
}
