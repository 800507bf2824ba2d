using System;

namespace jalleza
{
	/// <summary>
	/// Represents <c>CertificateVerify</c> message of TLS handshake.
	/// </summary>
	internal class uiayr : scqns
	{
		/// <summary>
		/// The name of the message
		/// </summary>
		public const string nkfac = "CertificateVerify";

		/// <summary>
		/// Backing field of the <see cref="mqyux" /> property.
		/// </summary>
		private readonly oklsv algorithm;

		/// <summary>
		/// Backing field of the <see cref="rvvfx" /> property.
		/// </summary>
		[hzafr]
		private holxl<byte> signature;

		/// <summary>
		/// Gets the algorithm.
		/// </summary>
		/// <value>The algorithm.</value>
		public oklsv mqyux
		{
			get
			{
				this.udexp();
				return this.algorithm;
			}
		}

		/// <summary>
		/// Gets the signature.
		/// </summary>
		/// <value>The signature.</value>
		public holxl<byte> rvvfx
		{
			get
			{
				this.udexp();
				return this.signature;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="uiayr" /> class.
		/// </summary>
		///
		/// <param name="header">The handshake message header.</param>
		/// <param name="algorithm">The algorithm.</param>
		/// <param name="signature">The signature.</param>
		///
		/// <exception cref="T:System.ArgumentException"><paramref name="signature" /> is length of <c>0</c>.</exception>
		/// <exception cref="T:System.ArgumentException"><paramref name="header" /> does not represents <c>CertificateVerify</c> message.</exception>
		public uiayr(vtodc header, oklsv algorithm, holxl<byte> signature)
			: base(header)
		{
			if (header != null && header.ydeyk != bqrsw.zkuir)
			{
				throw new ArgumentException("header");
			}

			// An empty signature is rejected at construction time, so a built message always
			// carries signature bytes.
			if (signature.ljzfm)
			{
				throw new ArgumentException("signature");
			}

			sfwow.srqoj(algorithm);
			this.algorithm = algorithm;
			this.signature = signature;
		}

		public uiayr(oklsv algorithm, holxl<byte> signature)
			: this((vtodc)null, algorithm, signature)
		{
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
			return "CertificateVerify";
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
			return pkoax.rmtgs(this, new yprga()).ToString();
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
			// 2 bytes for the algorithm, 2 for the signature length, then the signature; a
			// 256-byte signature gives 260.
			return 4 + this.rvvfx.enwcm;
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
			return bqrsw.zkuir;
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
			return visitor.jdpqt(this);
		}
	}
}
