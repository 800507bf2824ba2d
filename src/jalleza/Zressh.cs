/*
 * Builds, signs, parses and verifies certificate messages for a TLS 1.3 style handshake, and holds
 * the IV and key values and the per-connection certificate pair used around it. vrqfq turns a
 * certificate chain into cxygw entries and parses received entries back into a chain. It signs or
 * verifies the transcript hash with the certificate key, choosing format, hash and padding from an
 * oklsv value. Most of its public methods first call ujgec, so they go to yvseu.tzxpl once Dispose
 * has run. dmszp and xiosy tie a byte buffer to a declared size, and hppll pairs a client chain
 * with a server chain.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections;
using System.Security;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.AccessControl;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;



namespace jalleza {
internal class vrqfq: ubyfr, nquso, System.IDisposable
{
	
	//" indicator of managed or unmanaged resource release
	private bool disposed;
	private const string NoSignatureMessage = "No signature specified.";
	private const string NoTranscriptHashMessage = "No transcript hash specified.";
	private const string NoPrivateKeyMessage = "The certificate has no associated private key.";
	private const string UnknownKeyAlgorithmMessage = "The certificate has unknown key algorithm.";
	private const string CannotParseChainMessage = "Cannot parse specified certificate chain.";
	private const string ImplementationRequiredMessage = "Specific implementation required.";
	private const string NoCommonAlgorithmMessage = "Server and client have no common signature algorithm for CertificateVerify.";
	/// <summary>
	/// Holds the full static list that nonto checks membership against; the static constructor
	/// fills it and the per-key groups below.
	/// </summary>
	private static readonly oklsv[] supportedAlgorithms;
	private static readonly oklsv[] rsaAlgorithms;
	private static readonly oklsv[] rsaPssAlgorithms;
	private static readonly oklsv[] ecdsaAlgorithms;
	private static readonly oklsv[] eddsaAlgorithms;
	/// <summary>
	/// A one-element array holding default(oklsv), the same zero value that rzohk rejects as "no
	/// common algorithm"; evxla returns it for unsupported keys when told not to throw.
	/// </summary>
	public static readonly oklsv[] npgbi;
	private static readonly byte[] serverContext;
	private static readonly byte[] clientContext;
	/// <summary>
	/// Role nlzsv accepts any certificateRequestContext, role eckpp requires its ljzfm to be true,
	/// and any other role throws before the chain is touched; the entries come from ojnuu with the
	/// same chainMode.
	/// </summary>
	public virtual ieowg wqvth (Rebex.Security.Certificates.CertificateChain chain, olkfi chainMode, aktmr role, holxl<byte> certificateRequestContext)
	{
		ujgec();
		{
			if (role != aktmr. nlzsv)
			{
				if (role != aktmr. eckpp)
				{
					throw new ArgumentOutOfRangeException("role");
				} 
				else
				{
					if (!(certificateRequestContext.ljzfm))
					{
						throw new ArgumentException("certificateRequestContext");
					}
				}
			}
		}
		holxl<cxygw> entries = ojnuu(chain, chainMode);
		return new ieowg(certificateRequestContext, entries.xpgwk());
	}
	public virtual holxl<cxygw> ojnuu (Rebex.Security.Certificates.CertificateChain chain, olkfi chainMode)
	{
		ujgec();
		{
			if (chain == null)
			{
				throw new ArgumentNullException("chain");
			} 
			else
			{
				if (chain.LeafCertificate == null)
				{
					throw new fymfq ("Chain doesn't contain Leaf certificate.");
				}
			}
		}
		int count;
		// Worked counts for a 3-certificate chain that includes its root: kjjmj gives Max(1, 2) =
		// 2 (root dropped), veivo gives 1, kaxam and wvomd give 3. For a 1-certificate chain whose
		// only member is also its root, kjjmj still gives Max(1, 0) = 1, so that certificate is
		// never dropped.
		switch (chainMode)
		{
		case olkfi. kjjmj:
				count = chain.RootCertificate == null ? chain.Count : Math.Max(1, chain.Count - 1);
				break;
		case olkfi. veivo:
				count = 1;
				break;
		case olkfi. kaxam:
				count = chain.Count;
				break;
		case olkfi. wvomd:
				{
					if (chain.RootCertificate == null)
					{
						throw new fymfq ("Chain doesn't contain Root certificate.");
					}
					count = chain.Count;
				}	
				break;
		default:
				throw new ArgumentOutOfRangeException("chainMode");
		}
		// Entries are taken from index 0 upward, so a count below chain.Count always leaves out
		// the trailing certificates; the array handed to the writer is the one returned after the
		// loop.
		cxygw[] entries = new cxygw[count];
		ljkvq<cxygw, ryavi<cxygw>> writer = blnea.gszao <cxygw>(entries);
		for (int i = 0; i < count; i++)
		{
			cxygw entry = CreateCertificateEntry(chain[i]);
			writer.jcgbv(entry);
		}
		return entries;
	}
	/// <summary>
	/// Shortcut for ojnuu in kaxam mode, which emits every certificate in the chain.
	/// </summary>
	public virtual holxl<cxygw> ethwg (Rebex.Security.Certificates.CertificateChain chain)
	{
		return ojnuu(chain, olkfi. kaxam);
	}
	public virtual zcepf rzohk (Rebex.Security.Certificates.Certificate cert, System.Collections.Generic.IEnumerable<oklsv> peerAlgorithms, holxl<byte> transcriptHash, aktmr role)
	{
		ujgec();
		{
			if (cert == null)
			{
				throw new ArgumentNullException("cert");
			}
		}
		{
			if (transcriptHash.ljzfm)
			{
				throw new fymfq (NoTranscriptHashMessage);
			}
		}
		{
			if (!(cert.HasPrivateKey()))
			{
				throw new fymfq (NoPrivateKeyMessage);
			}
		}
		// Intersect keeps the order of its first sequence, so the certificate's own group order
		// (from the static constructor) decides preference, not the peer's order. evxla is called
		// with true, so an unsupported key throws a handshake failure here before any
		// common-algorithm check.
		oklsv algorithm = System.Linq.Enumerable.FirstOrDefault <oklsv>(System.Linq.Enumerable.Intersect <oklsv>(evxla(cert, true), peerAlgorithms));
		{
			// FirstOrDefault yields default(oklsv) on an empty intersection, which casts to 0;
			// that zero is the signal for "no common algorithm".
			if ((ushort) algorithm == 0)
			{
				throw new fymfq (NoCommonAlgorithmMessage);
			}
		}
		byte[] context;
		// The signer uses the context for its own role: nlzsv picks clientContext, eckpp picks
		// serverContext; adipo picks the opposite, since it checks a signature made by the peer.
		switch (role)
		{
		case aktmr. nlzsv:
				context = clientContext;
				break;
		case aktmr. eckpp:
				context = serverContext;
				break;
		default:
				throw new ArgumentOutOfRangeException("role");
		}
		// The signed message is the context bytes followed by the enwcm-byte slice of gaobb
		// starting at lcqmj; with a 48-byte hash the message is context.Length + 48 bytes.
		byte[] message = new byte[context.Length + transcriptHash.enwcm];
		System.Buffer.BlockCopy(context, 0, message, 0, context.Length);
		System.Buffer.BlockCopy(transcriptHash.gaobb, transcriptHash.lcqmj, message, context.Length, transcriptHash.enwcm);
		// All three parameters come from the same algorithm value; for pnwsd each mapper throws a
		// handshake-failure alert, and for a value they do not list they throw
		// ArgumentOutOfRangeException.
		Rebex.Security.Cryptography.SignatureParameters parameters = new Rebex.Security.Cryptography.SignatureParameters
		{
		Format = GetSignatureFormat(algorithm), HashAlgorithm = GetHashAlgorithm(algorithm), PaddingScheme = GetPaddingScheme(algorithm)};
		return new zcepf (cert.SignMessage(message, parameters), algorithm);
	}
	public virtual fgfsd<Rebex.Security.Certificates.CertificateChain> mwvoj (holxl<cxygw> entries)
	{
		ujgec();
		// An empty entry list gives qpudl rather than an empty chain.
		if (entries.ljzfm)		
		{
			return fgfsd<Rebex.Security.Certificates.CertificateChain>.qpudl;
		} 
		Rebex.Security.Certificates.CertificateChain chain = new Rebex.Security.Certificates.CertificateChain();
		using (holxl<cxygw>.ltgne enumerator = entries.gqswt())
		{
			// Equivalent to a foreach: the loop ends only when MoveNext returns false, or by
			// return or throw inside it.
			do
			{
				if (enumerator.MoveNext() == false)
				{
					break;
				}
				cxygw entry = enumerator.Current;
				svggh entryType = entry.lzekn;
				// Only mzmyy entries are parsed, from their brmlm bytes; this is the same entry
				// type CreateCertificateEntry writes, so chains built by ojnuu round-trip here.
				if (entryType == svggh. mzmyy)
				{
					try
					{
						holxl<byte> data = entry.brmlm;
						Rebex.Security.Certificates.Certificate certificate = new Rebex.Security.Certificates.Certificate(data.rbpmn());
						chain.Add(certificate);
					}
					catch (Rebex.Security.Certificates.CertificateException)
					{
						return fgfsd<Rebex.Security.Certificates.CertificateChain>.qpudl;
					}
					catch (Exception ex)
					{
						throw new lxyxa (CannotParseChainMessage, ex);
					}
					continue;
				}
				// sbhoe entries raise a fatal unsupported-certificate alert, and any other entry
				// type raises ArgumentOutOfRangeException, so the loop accepts nothing but mzmyy.
				if (entryType == svggh. sbhoe)
				{
					throw CreateAlert("Raw public key format is not supported.", Rebex.Net.Tls13.AlertProtocol.AlertDescription.UnsupportedCertificate);
				}
				throw new ArgumentOutOfRangeException("CertificateEntry.Type");
			}
			while (true);
		}
		return chain;
	}
	/// <summary>
	/// Returns the result of VerifyMessage rather than throwing on a bad signature; the algorithm
	/// is not checked against supportedAlgorithms, so an unlisted value fails only inside the
	/// parameter mappers.
	/// </summary>
	public virtual bool adipo (Rebex.Security.Certificates.Certificate cert, holxl<byte> signature, oklsv algorithm, holxl<byte> transcriptHash, aktmr role)
	{
		ujgec();
		{
			if (cert == null)
			{
				throw new ArgumentNullException("cert");
			}
		}
		{
			if (signature.ljzfm)
			{
				throw new fymfq (NoSignatureMessage);
			}
		}
		{
			if (transcriptHash.ljzfm)
			{
				throw new fymfq (NoTranscriptHashMessage);
			}
		}
		byte[] context;
		switch (role)
		{
		case aktmr. nlzsv:
				context = serverContext;
				break;
		case aktmr. eckpp:
				context = clientContext;
				break;
		default:
				throw new ArgumentOutOfRangeException("role");
		}
		byte[] message = new byte[context.Length + transcriptHash.enwcm];
		System.Buffer.BlockCopy(context, 0, message, 0, context.Length);
		System.Buffer.BlockCopy(transcriptHash.gaobb, transcriptHash.lcqmj, message, context.Length, transcriptHash.enwcm);
		Rebex.Security.Cryptography.SignatureParameters parameters = new Rebex.Security.Cryptography.SignatureParameters
		{
		Format = GetSignatureFormat(algorithm), HashAlgorithm = GetHashAlgorithm(algorithm), PaddingScheme = GetPaddingScheme(algorithm)};
		return cert.VerifyMessage(message, signature.rbpmn(), parameters);
	}
	/// <summary>
	/// In this class reydw, cwuqg, muiyi and bpqpi always throw InvalidOperationException after the
	/// disposal check; any working behaviour for them must come from an override.
	/// </summary>
	public virtual fgfsd<Rebex.Security.Certificates.CertificateChain> reydw (holxl<Rebex.Security.Certificates.DistinguishedName> issuers)
	{
		ujgec();
		throw new System.InvalidOperationException(ImplementationRequiredMessage);
	}
	public virtual fgfsd<Rebex.Security.Certificates.CertificateChain> cwuqg (holxl<Rebex.Security.Certificates.CertificateChain> chains, holxl<oklsv> signatureAlgorithms, holxl<oklsv> certificateAlgorithms)
	{
		ujgec();
		throw new System.InvalidOperationException(ImplementationRequiredMessage);
	}
	public virtual Rebex.Net.TlsCertificateAcceptance muiyi (Rebex.Security.Certificates.CertificateChain chain, fkyum context)
	{
		ujgec();
		throw new System.InvalidOperationException(ImplementationRequiredMessage);
	}
	public virtual holxl<Rebex.Security.Certificates.DistinguishedName> bpqpi (fkyum context)
	{
		ujgec();
		throw new System.InvalidOperationException(ImplementationRequiredMessage);
	}
	/// <summary>
	/// Pure membership test against the static list; it does not consult any certificate.
	/// </summary>
	public virtual bool nonto (oklsv algorithm)
	{
		return System.Linq.Enumerable.Any <oklsv>(supportedAlgorithms, (oklsv p0) => (p0 == algorithm));
	}
	/// <summary>
	/// Checks only the leaf certificate's key group; because evxla is called with true, an
	/// unsupported leaf key throws a handshake-failure alert instead of returning false.
	/// </summary>
	public virtual bool zwsje (Rebex.Security.Certificates.CertificateChain chain, oklsv algorithm)
	{
		return System.Linq.Enumerable.Any <oklsv>(evxla(chain.LeafCertificate, true), (oklsv p0) => (p0 == algorithm));
	}
	
	// Summary:
	//     Conducts application-defined tasks associated with releasing unmanaged resources
	//     and also managed resources generally.
	public void Dispose()
	{
		//" if called already, return immediately
		if (disposed) return;
		//" release all resources
		qlshb(true);
		//" set current state
		disposed = true;
	}
	/// <summary>
	/// Releases nothing in this class; it is the virtual hook for derived classes, called by
	/// Dispose with disposing set to true.
	/// </summary>
	protected virtual void qlshb (bool disposing)
	{
	}
	/// <summary>
	/// Guard called first by most public members; when disposed is set it passes the runtime type,
	/// so the name of a derived class is what gets reported.
	/// </summary>
	protected void ujgec ()
	{
		if (disposed)
		{
			yvseu.tzxpl(this.GetType());
		}
	}
	/// <summary>
	/// Builds the algorithm groups once per process; rsa, rsaPss, ecdsa and eddsa are the groups
	/// evxla returns per key, and the group order is the preference order rzohk uses.
	/// </summary>
	static vrqfq ()
	{
		oklsv[] all = new oklsv[]{oklsv. uyexf, oklsv. slnpe, oklsv. ilexh, oklsv. dldpv, oklsv. adevd, oklsv. cqbcm, oklsv. rbujr, oklsv. ycmmg, oklsv. ypkig, oklsv. ewycl, oklsv. pnwsd};
		supportedAlgorithms = all;
		oklsv[] rsa = new oklsv[]{oklsv. dldpv, oklsv. adevd, oklsv. cqbcm};
		rsaAlgorithms = rsa;
		oklsv[] rsaPss = new oklsv[]{oklsv. rbujr, oklsv. ycmmg, oklsv. ypkig};
		rsaPssAlgorithms = rsaPss;
		oklsv[] ecdsa = new oklsv[]{oklsv. uyexf, oklsv. slnpe, oklsv. ilexh};
		ecdsaAlgorithms = ecdsa;
		oklsv[] eddsa = new oklsv[]{oklsv. ewycl};
		eddsaAlgorithms = eddsa;
		npgbi = new oklsv[1];
		// serverContext and clientContext are the fixed prefixes placed before the transcript hash
		// when signing and verifying; which one is used depends on role and direction.
		byte[] serverBytes = new byte[]{32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 84, 76, 83, 32, 49, 46, 51, 44, 32, 115, 101, 114, 118, 101, 114, 32, 67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102, 121, 0};
		serverContext = serverBytes;
		byte[] clientBytes = new byte[]{32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 32, 84, 76, 83, 32, 49, 46, 51, 44, 32, 99, 108, 105, 101, 110, 116, 32, 67, 101, 114, 116, 105, 102, 105, 99, 97, 116, 101, 86, 101, 114, 105, 102, 121, 0};
		clientContext = clientBytes;
	}
	/// <summary>
	/// Only ewycl produces a Raw signature; every other listed value produces Pkcs.
	/// </summary>
	private static Rebex.Security.Cryptography.SignatureFormat GetSignatureFormat (oklsv algorithm)
	{
		switch (algorithm)
		{
		case oklsv. onifl:
		case oklsv. pnbme:
		case oklsv. bfvhs:
		case oklsv. irucp:
		case oklsv. efjra:
		case oklsv. ilexh:
		case oklsv. slnpe:
		case oklsv. uyexf:
		case oklsv. dldpv:
		case oklsv. adevd:
		case oklsv. cqbcm:
		case oklsv. rbujr:
		case oklsv. ycmmg:
		case oklsv. ypkig:
				return Rebex.Security.Cryptography.SignatureFormat.Pkcs;
		case oklsv. ewycl:
				return Rebex.Security.Cryptography.SignatureFormat.Raw;
		case oklsv. pnwsd:
				throw CreateHandshakeFailure("ED448 algorithm is not supported.");
		default:
				throw new ArgumentOutOfRangeException("algorithm");
		}
	}
	/// <summary>
	/// Members of both rsaAlgorithms and rsaPssAlgorithms map to Pss, as do onifl, bfvhs, irucp and
	/// efjra; the remaining listed values, including ewycl, use Default.
	/// </summary>
	private static Rebex.Security.Cryptography.SignaturePaddingScheme GetPaddingScheme (oklsv algorithm)
	{
		switch (algorithm)
		{
		case oklsv. onifl:
		case oklsv. bfvhs:
		case oklsv. irucp:
		case oklsv. efjra:
				return Rebex.Security.Cryptography.SignaturePaddingScheme.Pss;
		case oklsv. pnbme:
		case oklsv. slnpe:
		case oklsv. uyexf:
		case oklsv. ilexh:
		case oklsv. ewycl:
				return Rebex.Security.Cryptography.SignaturePaddingScheme.Default;
		case oklsv. pnwsd:
				throw CreateHandshakeFailure("ED448 algorithm is not supported.");
		case oklsv. dldpv:
		case oklsv. adevd:
		case oklsv. cqbcm:
		case oklsv. rbujr:
		case oklsv. ycmmg:
		case oklsv. ypkig:
				return Rebex.Security.Cryptography.SignaturePaddingScheme.Pss;
		default:
				throw new ArgumentOutOfRangeException("algorithm");
		}
	}
	/// <summary>
	/// Values group by hash: onifl and pnbme give SHA1; each 256, 384 and 512 group holds one value
	/// from each family, and ewycl also gives SHA512.
	/// </summary>
	private static Rebex.Security.Cryptography.HashingAlgorithmId GetHashAlgorithm (oklsv algorithm)
	{
		switch (algorithm)
		{
		case oklsv. onifl:
		case oklsv. pnbme:
				return Rebex.Security.Cryptography.HashingAlgorithmId.SHA1;
		case oklsv. dldpv:
		case oklsv. bfvhs:
		case oklsv. rbujr:
		case oklsv. uyexf:
				return Rebex.Security.Cryptography.HashingAlgorithmId.SHA256;
		case oklsv. adevd:
		case oklsv. irucp:
		case oklsv. ycmmg:
		case oklsv. slnpe:
				return Rebex.Security.Cryptography.HashingAlgorithmId.SHA384;
		case oklsv. cqbcm:
		case oklsv. efjra:
		case oklsv. ypkig:
		case oklsv. ilexh:
				return Rebex.Security.Cryptography.HashingAlgorithmId.SHA512;
		case oklsv. ewycl:
				return Rebex.Security.Cryptography.HashingAlgorithmId.SHA512;
		case oklsv. pnwsd:
				throw CreateHandshakeFailure("ED448 algorithm is not supported.");
		default:
				throw new ArgumentOutOfRangeException("algorithm");
		}
	}
	/// <summary>
	/// Wraps the certificate's raw bytes as an mzmyy entry, with holxl&lt;byte&gt;.oyfgx and
	/// juoml.gpjmv in the other two slots.
	/// </summary>
	private static cxygw CreateCertificateEntry (Rebex.Security.Certificates.Certificate certificate)
	{
		return new cxygw(svggh. mzmyy, holxl<byte>.oyfgx, certificate.GetRawCertData(), juoml.gpjmv);
	}
	private static jalleza.mzxgl CreateHandshakeFailure (string message)
	{
		return CreateAlert(message, Rebex.Net.Tls13.AlertProtocol.AlertDescription.HandshakeFailure);
	}
	/// <summary>
	/// Every alert built here is Fatal; only the description changes.
	/// </summary>
	private static jalleza.mzxgl CreateAlert (string message, Rebex.Net.Tls13.AlertProtocol.AlertDescription description)
	{
		return new mzxgl(message, new vrbsy(fpscm.Fatal, description));
	}
	private static string GetKeyAlgorithmOid (Rebex.Security.Certificates.Certificate certificate)
	{
		return certificate.aawrg().Oid.Value;
	}
	private static string GetSignatureAlgorithmOid (Rebex.Security.Certificates.Certificate certificate)
	{
		return certificate.jiqwa().Oid.Value;
	}
	/// <summary>
	/// Chooses the signing group by the certificate's key algorithm OID. The OID the code's own
	/// message names as RSASSA-PSS, and any unknown OID, either throw a handshake failure or, with
	/// throwIfUnsupported false, yield npgbi.
	/// </summary>
	protected static oklsv[] evxla (Rebex.Security.Certificates.Certificate certificate, bool throwIfUnsupported)
	{
		string keyOid = GetKeyAlgorithmOid(certificate);
		switch (keyOid)
		{
		case "1.2.840.10045.2.1":
				return ecdsaAlgorithms;
		case "1.2.840.113549.1.1.1":
				return rsaAlgorithms;
		case "1.2.840.113549.1.1.10":
				if (throwIfUnsupported)
				{
					throw CreateHandshakeFailure("Certificate has RSASSA-PSS key, which is not supported yet.");
				}
				return npgbi;
		case "1.3.101.112":
				return eddsaAlgorithms;
		default:
				if (throwIfUnsupported)
				{
					throw CreateHandshakeFailure(UnknownKeyAlgorithmMessage);
				}
				return npgbi;
		}
	}
	/// <summary>
	/// Maps the certificate's signature algorithm OID to an oklsv value, with onono for anything
	/// unrecognised.
	/// </summary>
	protected static oklsv qjgji (Rebex.Security.Certificates.Certificate certificate, Rebex.Security.Certificates.Certificate issuer)
	{
		string signatureOid = GetSignatureAlgorithmOid(certificate);
		switch (signatureOid)
		{
		case "1.2.840.10045.4.1":
				return oklsv. pnbme;
		case "1.2.840.10045.4.3.2":
				return oklsv. uyexf;
		case "1.2.840.10045.4.3.3":
				return oklsv. slnpe;
		case "1.2.840.10045.4.3.4":
				return oklsv. ilexh;
		case "1.2.840.113549.1.1.5":
				return oklsv. onifl;
		case "1.2.840.113549.1.1.11":
				return oklsv. bfvhs;
		case "1.2.840.113549.1.1.12":
				return oklsv. irucp;
		case "1.2.840.113549.1.1.13":
				return oklsv. efjra;
		// This OID is treated specially only when the issuer's key has the same OID: then the
		// signature hash picks rbujr, ycmmg or ypkig. Otherwise, including a null issuer, the
		// break falls through to the hash switch below, which yields dldpv, adevd or cqbcm.
		case "1.2.840.113549.1.1.10":
				if (issuer != null)
				{
					if (GetKeyAlgorithmOid(issuer) == "1.2.840.113549.1.1.10")
					{
						Rebex.Security.Certificates.SignatureHashAlgorithm pssHash;
						pssHash = certificate.GetSignatureHashAlgorithm();
						switch (pssHash)
						{
						case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256:
								return oklsv. rbujr;
						case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384:
								return oklsv. ycmmg;
						case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512:
								return oklsv. ypkig;
						default:
								return oklsv. onono;
						}
					}
				}
				break;
		case "1.3.101.112":
				return oklsv. ewycl;
		default:
				return oklsv. onono;
		}
		Rebex.Security.Certificates.SignatureHashAlgorithm hash;
		hash = certificate.GetSignatureHashAlgorithm();
		switch (hash)
		{
		case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA256:
				return oklsv. dldpv;
		case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA384:
				return oklsv. adevd;
		case Rebex.Security.Certificates.SignatureHashAlgorithm.SHA512:
				return oklsv. cqbcm;
		}
		return oklsv. onono;
	}
	/// <summary>
	/// True only for onifl and pnbme, the two values GetHashAlgorithm maps to SHA1.
	/// </summary>
	protected static bool uhbbp (oklsv algorithm)
	{
		switch (algorithm)
		{
		case oklsv. onifl:
		case oklsv. pnbme:
				return true;
		default:
				return false;
		}
	}
}


/// <summary>
/// Pairs IV bytes with a declared gbnpc size; the constructor is the only place isSet becomes true,
/// so default(dmszp) reports gfxqy as false.
/// </summary>
internal struct dmszp: System.IEquatable<dmszp>
{
	[hzafr]
	private holxl<byte> iv;
	[hzafr]
	private readonly gbnpc ivSize;
	[hzafr]
	private bool isSet;
	public dmszp (holxl<byte> ivValue, gbnpc size)
	{
		// Rejects a buffer whose enwcm differs from size.wwdnk, so a constructed value always has
		// matching length and size.
		if (ivValue.enwcm != size.wwdnk)
		{
			throw new ArgumentException("ivValue");
		}
		this.iv = ivValue;
		this.ivSize = size;
		this.isSet = true;
	}
	public bool gfxqy
	{
		get
		{
			return isSet;
		}
	}
	public holxl<byte> yyymn
	{
		get
		{
			return iv;
		}
	}
	public gbnpc jaibm
	{
		get
		{
			return ivSize;
		}
	}
	/// <summary>
	/// Because of the Conditional attribute, calls to hhtkr are removed from builds without DEBUG,
	/// and the unset check then never runs.
	/// </summary>
	[System.Diagnostics.Conditional ("DEBUG")]
	public void hhtkr ()
	{
		if (!(gfxqy))
		{
			yvseu.utmgo<dmszp>();
		}
	}
	/// <summary>
	/// Unlike the xiosy conversion, this one does no set check, so a default dmszp converts to its
	/// default buffer.
	/// </summary>
	public static implicit operator holxl<byte> (dmszp iv)
	{
		return iv.yyymn;
	}
	/// <summary>
	/// Compares bytes and size but not isSet.
	/// </summary>
	public bool Equals (dmszp other)
	{
		if (!(iv.Equals(other.iv)))
		{
			return false;
		}
		gbnpc size = ivSize;
		return size.Equals(other.ivSize);
	}
	public override bool Equals (object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (obj is dmszp)
		{
			return Equals((dmszp)obj);
		}
		return false;
	}
	public override int GetHashCode ()
	{
		// Multiplication binds tighter than xor, so this is (iv hash * 397) ^ size hash.
		return iv.GetHashCode() * 397 ^ ivSize.GetHashCode();
	}
}


/// <summary>
/// Pairs key bytes with a declared sajys size; the constructor requires key.enwcm to equal
/// keySize.owlfy and is the only place isSet becomes true.
/// </summary>
internal struct xiosy: System.IEquatable<xiosy>
{
	[hzafr]
	private holxl<byte> keyBytes;
	[hzafr]
	private readonly sajys size;
	[hzafr]
	private bool isSet;
	public xiosy (holxl<byte> key, sajys keySize)
	{
		if (key.enwcm != keySize.owlfy)
		{
			throw new ArgumentException("key");
		}
		this.keyBytes = key;
		this.size = keySize;
		this.isSet = true;
	}
	public bool izhsm
	{
		get
		{
			return isSet;
		}
	}
	public holxl<byte> oofih
	{
		get
		{
			return keyBytes;
		}
	}
	public sajys tbhms
	{
		get
		{
			return size;
		}
	}
	/// <summary>
	/// Unlike dmszp.hhtkr this check is not conditional, so it runs in every build.
	/// </summary>
	public void jjsfk ()
	{
		if (!(izhsm))
		{
			yvseu.utmgo<xiosy>();
		}
	}
	/// <summary>
	/// Converting a default, unset key first goes through jjsfk, so the unset case reaches
	/// yvseu.utmgo before any bytes are handed out.
	/// </summary>
	public static implicit operator holxl<byte> (xiosy key)
	{
		key.jjsfk();
		return key.oofih;
	}
	public bool Equals (xiosy other)
	{
		if (!(keyBytes.Equals(other.keyBytes)))
		{
			return false;
		}
		sajys keySize = size;
		return keySize.Equals(other.size);
	}
	public override bool Equals (object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (obj is xiosy)
		{
			return Equals((xiosy)obj);
		}
		return false;
	}
	public override int GetHashCode ()
	{
		return keyBytes.GetHashCode() * 397 ^ size.GetHashCode();
	}
}


/// <summary>
/// Holds the client and server chains for one side of a connection; both setters are private, so
/// the pair cannot change after construction.
/// </summary>
internal class hppll
{
	private fgfsd<Rebex.Security.Certificates.CertificateChain> clientChain;
	private fgfsd<Rebex.Security.Certificates.CertificateChain> serverChain;
	public hppll (fgfsd<Rebex.Security.Certificates.CertificateChain> clientCertificate, fgfsd<Rebex.Security.Certificates.CertificateChain> serverCertificate)
	{
		xugff = clientCertificate;
		lpgka = serverCertificate;
	}
	public fgfsd<Rebex.Security.Certificates.CertificateChain> xugff
	{
		get
		{
			return clientChain;
		}
		private set
		{
			clientChain = value;
		}
	}
	public fgfsd<Rebex.Security.Certificates.CertificateChain> lpgka
	{
		get
		{
			return serverChain;
		}
		private set
		{
			serverChain = value;
		}
	}
	/// <summary>
	/// Returns one shared instance whose chains are both qpudl, so callers share it rather than
	/// allocating an empty pair.
	/// </summary>
	public static hppll fpyrl
	{
		get
		{
			return empty;
		}
	}
	private static readonly hppll empty = new hppll(fgfsd<Rebex.Security.Certificates.CertificateChain>.qpudl, fgfsd<Rebex.Security.Certificates.CertificateChain>.qpudl);
}

}
