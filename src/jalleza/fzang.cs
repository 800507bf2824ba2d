/*
 * Dotted object identifier strings for cryptographic algorithms and curves, grouped by arc:
 * symmetric ciphers, digests and HMACs, RSA, DSA and ECDSA signatures, elliptic curves, AES modes
 * and password-based encryption schemes.
 */
namespace jalleza
{
	internal static class fzang
	{
		/// <summary>
		/// Symmetric ciphers: triple-DES CBC, DES CBC, RC2 CBC and RC4.
		/// </summary>
		public const string wokfs = "1.2.840.113549.3.7";

		public const string uupyr = "1.3.14.3.2.7";

		public const string jnkbz = "1.2.840.113549.3.2";

		public const string hocrh = "1.2.840.113549.3.4";

		/// <summary>
		/// DSA key identifier, then DSA with SHA-1.
		/// </summary>
		public const string bktgq = "1.2.840.10040.4.1";

		public const string shjoo = "1.2.840.10040.4.3";

		/// <summary>
		/// MD4, MD5 and SHA-1 digests, then HMAC with SHA-1, SHA-224, SHA-256, SHA-384 and SHA-512.
		/// </summary>
		public const string xslle = "1.2.840.113549.2.4";

		public const string lomtx = "1.2.840.113549.2.5";

		public const string jjhhu = "1.3.14.3.2.26";

		public const string dsjkb = "1.2.840.113549.2.7";

		public const string zihlx = "1.2.840.113549.2.8";

		public const string kdlnv = "1.2.840.113549.2.9";

		public const string vuowf = "1.2.840.113549.2.10";

		public const string gsgbt = "1.2.840.113549.2.11";

		/// <summary>
		/// NIST SHA-2 digests, listed SHA-224 first, then SHA-256, SHA-384 and SHA-512.
		/// </summary>
		public const string ibiaa = "2.16.840.1.101.3.4.2.4";

		public const string jxssr = "2.16.840.1.101.3.4.2.1";

		public const string jsvbi = "2.16.840.1.101.3.4.2.2";

		public const string uxqfh = "2.16.840.1.101.3.4.2.3";

		public const string tobxb = "1.3.6.1.4.1.51682.42.1";

		/// <summary>
		/// PKCS #1 arc: rsaEncryption, then MD2, MD4, MD5 and SHA-1 with RSA, RSASSA-PSS,
		/// RSAES-OAEP, and SHA-256, SHA-384, SHA-512 and SHA-224 with RSA.
		/// </summary>
		public const string wbjqu = "1.2.840.113549.1.1.1";

		public const string ffuyx = "1.2.840.113549.1.1.2";

		public const string aavgd = "1.2.840.113549.1.1.3";

		public const string plpuq = "1.2.840.113549.1.1.4";

		public const string oqxad = "1.2.840.113549.1.1.5";

		public const string emkkt = "1.2.840.113549.1.1.10";

		public const string mqzqa = "1.2.840.113549.1.1.7";

		public const string lalre = "1.2.840.113549.1.1.11";

		public const string dccvi = "1.2.840.113549.1.1.12";

		public const string udmkr = "1.2.840.113549.1.1.13";

		public const string owbwx = "1.2.840.113549.1.1.14";

		public const string sanvx = "1.3.6.1.4.1.11591.15.1";

		/// <summary>
		/// X25519 and Ed25519 from the 1.3.101 arc.
		/// </summary>
		public const string hdxwi = "1.3.101.110";

		public const string vfmel = "1.3.101.112";

		/// <summary>
		/// ECDSA with SHA-1, SHA-224, SHA-256, SHA-384 and SHA-512, then the generic EC public key
		/// identifier.
		/// </summary>
		public const string skszj = "1.2.840.10045.4.1";

		public const string dfhng = "1.2.840.10045.4.3.1";

		public const string essdy = "1.2.840.10045.4.3.2";

		public const string xgdep = "1.2.840.10045.4.3.3";

		public const string lyvnb = "1.2.840.10045.4.3.4";

		public const string nmsmn = "1.2.840.10045.2.1";

		/// <summary>
		/// AES-128, AES-192 and AES-256 in CBC mode.
		/// </summary>
		public const string fulfw = "2.16.840.1.101.3.4.1.2";

		public const string lsyww = "2.16.840.1.101.3.4.1.22";

		public const string pfbrx = "2.16.840.1.101.3.4.1.42";

		public const string ulutm = "1.3.6.1.4.1.25258.3.3";

		public const string guidf = "1.3.6.1.4.1.25258.3.2.5";

		public const string uixev = "1.3.6.1.4.1.25258.3.102";

		public const string wwvsh = "1.3.6.1.4.1.3029.1.1.1";

		public const string nuqeq = "1.3.6.1.4.1.3029.1.1.2";

		public const string xvbtu = "1.3.6.1.4.1.3029.1.1.3";

		public const string swgak = "1.3.6.1.4.1.3029.1.1.4";

		/// <summary>
		/// Named curves: NIST P-256, P-384 and P-521, then Brainpool P256r1, P384r1 and P512r1,
		/// then secp256k1.
		/// </summary>
		public const string wufnt = "1.2.840.10045.3.1.7";

		public const string khumc = "1.3.132.0.34";

		public const string jbzge = "1.3.132.0.35";

		public const string rbfyl = "1.3.36.3.3.2.8.1.1.7";

		public const string dlwpp = "1.3.36.3.3.2.8.1.1.11";

		public const string ctnos = "1.3.36.3.3.2.8.1.1.13";

		public const string vqrxv = "1.3.132.0.10";

		/// <summary>
		/// bgznq, ujdyz and nqobb repeat the values of wufnt, khumc and jbzge, so either name of
		/// each pair gives an equal string.
		/// </summary>
		public const string bgznq = "1.2.840.10045.3.1.7";

		public const string ujdyz = "1.3.132.0.34";

		public const string nqobb = "1.3.132.0.35";

		/// <summary>
		/// The RSA mask generation function MGF1 and the pSpecified source used with RSAES-OAEP.
		/// </summary>
		public const string nfpxd = "1.2.840.113549.1.1.8";

		public const string xbfvz = "1.2.840.113549.1.1.9";

		/// <summary>
		/// PKCS #5 password-based encryption: MD5 with DES-CBC, MD5 with RC2-CBC, SHA-1 with
		/// DES-CBC and SHA-1 with RC2-CBC.
		/// </summary>
		public const string wbrxw = "1.2.840.113549.1.5.3";

		public const string yvjvj = "1.2.840.113549.1.5.6";

		public const string psyvg = "1.2.840.113549.1.5.10";

		public const string ddpam = "1.2.840.113549.1.5.11";

		/// <summary>
		/// PKCS #12 password-based schemes in arc order 1, 2, 5, 6, 3, 4: SHA-1 with 128-bit RC4,
		/// 40-bit RC4, 128-bit RC2-CBC, 40-bit RC2-CBC, then three-key and two-key triple DES.
		/// </summary>
		public const string rcmlp = "1.2.840.113549.1.12.1.1";

		public const string sucsd = "1.2.840.113549.1.12.1.2";

		public const string fduzf = "1.2.840.113549.1.12.1.5";

		public const string zsxhp = "1.2.840.113549.1.12.1.6";

		public const string tifpz = "1.2.840.113549.1.12.1.3";

		public const string zdafe = "1.2.840.113549.1.12.1.4";
	}
}
