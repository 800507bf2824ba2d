/*
 * Holds an OCSP response: an integer status and optional response bytes. It can be built from a
 * status and a signed response, parsed from a stream, encoded back to bytes, and its signature
 * checked against a certificate issuer. To parse, tvbcq writes the stream into a jdwim, which
 * calls the explicit wqteh members of this class. zzwlx supplies the child elements, and poqbv
 * checks that the required parts are present. The encoding written by wkoxf wraps the response
 * bytes in the same owxwb form that parsing uses. nuwza needs the response bytes to be present.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace jalleza
{
	internal class zjgog : wqteh
	{
		private eadal responseStatus;
		private jiayw statusElement;
		private ujvin responseBytes;

		public eadal vuwnw { get => responseStatus; }

		internal lvdvt utxgw { get => responseBytes?.tzbvi; }

		internal skdcn tbnzl { get => utxgw?.lcuey; }

		internal zjgog()
		{
		}

		internal zjgog(eadal status, lvdvt response)
		{
			// A zero status, the default eadal value, requires a response. Any other status may be
			// built without one.
			if (status == default(eadal) && response == null)
			{
				throw new ArgumentException("OcspResponse cannot be null if OcspResponseStatus.Success was specified.", nameof(response));
			}
			responseStatus = status;
			statusElement = new jiayw((int)status);
			if (response != null)
			{
				responseBytes = new ujvin(response);
			}
		}

		internal zjgog(eadal status)
		{
			responseStatus = status;
			statusElement = new jiayw((int)status);
		}

		public zjgog(eadal status, Rebex.Security.Certificates.Certificate responder, DateTime producedAt, iroew responses, params ufseb[] extensions)
			: this(status, CreateResponse(responder, producedAt, responses, extensions))
		{
		}

		private static lvdvt CreateResponse(Rebex.Security.Certificates.Certificate certificate, DateTime producedAtUtc, iroew responses, ufseb[] extensions)
		{
			return new lvdvt(new uctlx(certificate, Rebex.Security.Certificates.SignatureHashAlgorithm.SHA1), certificate.GetSubject(), producedAtUtc, responses, extensions);
		}

		void wqteh.dplzx(eygdy tpe, bool expect, int tagNumber)
		{
			// The kind of each element header is checked by jdwim.zorac against eygdy.lsaeo.
			jdwim.zorac(eygdy.lsaeo, tpe, expect);
		}

		wqteh wqteh.zzwlx(eygdy tpe, bool expect, int tagNumber)
		{
			// Tag 0 starts a new status element. Tag 65536 starts the response bytes, which are
			// read through an owxwb with argument 0. Any other tag returns null.
			if (tagNumber == 0)
			{
				statusElement = new jiayw();
				return statusElement;
			}
			if (tagNumber == 65536)
			{
				responseBytes = new ujvin();
				return new owxwb(responseBytes, 0);
			}
			return null;
		}

		void wqteh.poqbv()
		{
			if (statusElement == null)
			{
				throw new CryptographicException("OcspResponseStatus not found in OcspResponse.");
			}
			// A status element with no value gives -1. That is non-zero, so the response-bytes
			// check below does not apply to it.
			responseStatus = (eadal)(statusElement.qhxgo ?? (-1));
			if (responseStatus == default(eadal) && responseBytes == null)
			{
				throw new CryptographicException("ResponseBytes not found in OcspResponse.");
			}
		}

		/// <summary>
		/// This element has no content of its own; all its data arrives through the child elements
		/// from zzwlx.
		/// </summary>
		void wqteh.hbysb(byte[] contents, int pos, int length)
		{
		}

		void wqteh.wkoxf(ogouy encoder)
		{
			// The status is always written. The response bytes follow only when present, inside
			// the same owxwb wrapper that zzwlx uses when parsing.
			if (responseBytes == null)
			{
				encoder.wfywb(statusElement);
			}
			else
			{
				encoder.wfywb(statusElement, new owxwb(responseBytes, 0));
			}
		}

		public byte[] qcvvw()
		{
			return ogouy.kmnqt(this);
		}

		internal static zjgog tvbcq(Stream stream, ntgic log = null)
		{
			try
			{
				zjgog ocspResponse = new zjgog();
				// Parse errors from this parse surface as CryptographicException. When a log is
				// given they are logged, and the method returns null; any other exception type
				// propagates.
				using (jdwim bEREncoder = new jdwim(ocspResponse))
				{
					stream.CopyTo(bEREncoder);
				}
				return ocspResponse;
			}
			catch (CryptographicException ex)
			{
				if (log != null)
				{
					zjooi.fpoxs(log, Rebex.LogLevel.Error, "OCSP", "Unable to parse OCSP response: {0}", ex);
				}
				return null;
			}
		}

		internal Rebex.Security.Certificates.ValidationStatus nuwza(Rebex.Security.Certificates.Certificate issuer, DateTime? producedAt, bool checkSynchronization, ntgic log)
		{
			// A null log is replaced with xxhwc.zhuxw.
			log = log ?? xxhwc.zhuxw;
			if (!utxgw.fmhuc.qrqbx(false))
			{
				return Rebex.Security.Certificates.ValidationStatus.UnsupportedSignatureAlgorithm;
			}
			Rebex.Security.Certificates.CertificateCollection certificateCollection = utxgw.rwwmf;
			// Delegated-signer path: only the first certificate in the response is considered. If
			// it lacks the OCSP-signing extended key usage, has a different issuer name, or fails
			// IsDelegatedSignerValid, control falls through to the direct issuer check at the end.
			if (certificateCollection != null && certificateCollection.Count > 0)
			{
				Rebex.Security.Certificates.ValidationStatus validationStatus = 0;
				Rebex.Security.Certificates.Certificate certificate = certificateCollection[0];
				string[] enhancedUsage = certificate.GetEnhancedUsage();
				if (enhancedUsage == null || Array.IndexOf(enhancedUsage, "1.3.6.1.5.5.7.3.9") < 0)
				{
					log.olwlg(Rebex.LogLevel.Debug, "OCSP", "Ignoring delegated OCSP signer - no OcspSigning key usage.");
				}
				else if (!certificate.GetIssuer().Equals(issuer.GetSubject()))
				{
					log.olwlg(Rebex.LogLevel.Debug, "OCSP", "Ignoring delegated OCSP signer - not issued by same authority.");
				}
				else if (IsDelegatedSignerValid(certificateCollection, certificate, issuer, log))
				{
					// Both branches only log a message; no revocation check of the delegated
					// signer is made.
					if (certificate.Extensions.Any((Rebex.Security.Certificates.CertificateExtension ext) => ext.Oid == "1.3.6.1.5.5.7.48.1.5"))
					{
						log.olwlg(Rebex.LogLevel.Debug, "OCSP", "Skipping revocation check of delegated OCSP signer (due to 'ocsp-nocheck' extension).");
					}
					else
					{
						zjooi.augdh(log, Rebex.LogLevel.Debug, "OCSP", "Skipping revocation check of delegated OCSP signer ('ocsp-nocheck' extension not found). Issued with AuthorityInfoAccess: {0}, CRL points: {1}.", (certificate.rixku() != null) ? certificate.rixku().Count.ToString() : "<null>", (certificate.GetCrlDistributionPoints() != null) ? certificate.GetCrlDistributionPoints().Count.ToString() : "<null>");
					}
					if (!utxgw.nephs(certificate))
					{
						log.olwlg(Rebex.LogLevel.Debug, "OCSP", "Ignoring delegated OCSP signer - response signature is not valid.");
					}
					else
					{
						// The produced time is compared with the signer's validity period. It may
						// be before the effective date only when checkSynchronization is false,
						// and it may never be after the expiration date. Either failure sets
						// TimeNotValid. With no producedAt, status 0 is returned.
						if (producedAt.HasValue)
						{
							DateTime dateTime = dzwip.kyual(producedAt.Value);
							if (checkSynchronization && dateTime < dzwip.kyual(certificate.GetEffectiveDate()))
							{
								validationStatus |= Rebex.Security.Certificates.ValidationStatus.TimeNotValid;
							}
							if (dateTime > dzwip.kyual(certificate.GetExpirationDate()))
							{
								validationStatus |= Rebex.Security.Certificates.ValidationStatus.TimeNotValid;
							}
						}
						return validationStatus;
					}
				}
			}
			// Fallback: the response signature is checked with the issuer certificate itself. The
			// result is 0 when it verifies and SignatureNotValid otherwise.
			if (utxgw.nephs(issuer))
			{
				return 0;
			}
			return Rebex.Security.Certificates.ValidationStatus.SignatureNotValid;
		}

		private static bool IsDelegatedSignerValid(Rebex.Security.Certificates.CertificateCollection certificateCollection, Rebex.Security.Certificates.Certificate certificate, Rebex.Security.Certificates.Certificate issuer, ntgic log)
		{
			// If there is only one certificate, or ugrwe matches the issuer's key with the second
			// certificate's key, only the signer's signature by the issuer is checked. Otherwise
			// the whole collection is validated as a chain, skipping revocation, and a failure
			// logs the native error code and status.
			if (certificateCollection.Count == 1 || ByteArrayHelper.ugrwe(issuer.GetPublicKey(), certificateCollection[1].GetPublicKey()))
			{
				if (!certificate.fbdtm(issuer))
				{
					log.olwlg(Rebex.LogLevel.Debug, "OCSP", "Ignoring delegated OCSP signer - certificate signature is not valid.");
					return false;
				}
				return true;
			}
			Rebex.Security.Certificates.CertificateChain certificateChain = new Rebex.Security.Certificates.CertificateChain(certificateCollection.ToArray());
			Rebex.Security.Certificates.ValidationResult validationResult = certificateChain.Validate(Rebex.Security.Certificates.ValidationOptions.SkipRevocationCheck);
			if (!validationResult.Valid)
			{
				zjooi.augdh(log, Rebex.LogLevel.Debug, "OCSP", "Ignoring delegated OCSP signer - chain is not valid (0x{0:X8} - {1}).", validationResult.NativeErrorCode, validationResult.Status);
				return false;
			}
			return true;
		}
	}
}
