/*
 * String constants holding SSH algorithm names: ECDSA host-key names over NIST, Brainpool,
 * secp256k1 and Curve25519 curves, the matching ECDH key-exchange names, Ed25519,
 * curve25519-sha256, DSS and RSA names, and X.509v3 signing names.
 */
namespace jalleza
{
	internal static class fjmuy
	{
		public const string ekugt = "ecdsa-sha2-nistp256";

		public const string dejfl = "ecdsa-sha2-nistp384";

		public const string gnnbj = "ecdsa-sha2-nistp521";

		public const string uhqyu = "ecdsa-sha2-brainpoolp256r1";

		public const string cuxcw = "ecdsa-sha2-brainpoolp384r1";

		public const string cuhzp = "ecdsa-sha2-brainpoolp512r1";

		public const string gwlzf = "ecdsa-sha2-secp256k1";

		/// <summary>
		/// Same curve as gwlzf, named by its object identifier 1.3.132.0.10 instead of secp256k1;
		/// fzang.vqrxv holds that identifier on its own.
		/// </summary>
		public const string xxdod = "ecdsa-sha2-1.3.132.0.10";

		public const string qtndy = "ecdsa-sha2-curve25519";

		/// <summary>
		/// The short values here (ecdh-, rsa, dsa, dh, sha2 and the hyphen) are fragments; each
		/// occurs inside one or more of the full names in this class.
		/// </summary>
		public const string yhftj = "ecdh-";

		public const string zzdgx = "ecdh-sha2-nistp256";

		public const string sodcz = "ecdh-sha2-nistp384";

		public const string yelyn = "ecdh-sha2-nistp521";

		public const string trrsu = "ecdh-sha2-brainpoolp256r1";

		public const string clfna = "ecdh-sha2-brainpoolp384r1";

		public const string svfek = "ecdh-sha2-brainpoolp512r1";

		public const string fomxf = "ecdh-sha2-secp256k1";

		public const string cbaoz = "ecdh-sha2-1.3.132.0.10";

		public const string ndujy = "ecdh-sha2-curve25519";

		public const string cqpsi = "ssh-ed25519";

		public const string quzlf = "curve25519-sha256";

		public const string kmjiv = "ssh-dss";

		public const string emokn = "ssh-rsa";

		public const string qwwyj = "ed25519-sha512";

		public const string wxamz = "rsa";

		public const string wogqm = "dsa";

		public const string qkzzl = "dh";

		public const string arpzu = "sha2";

		public const string kbvsp = "-";

		public const string uxpjo = "x509v3-sign-dss";

		public const string fjmjc = "x509v3-sign-rsa";
	}
}
