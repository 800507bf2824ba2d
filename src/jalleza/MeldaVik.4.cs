/*
 * Models SSH transport and authentication messages. Each class parses one message from a buffer,
 * writes itself through an omcuf override, or does both. Parsing constructors share one pattern:
 * build an rgdsm reader over the given range, read the leading type byte, throw SshException if it
 * is not the expected number, then read the fields in wire order. Writers emit the type byte
 * through zejoe.howev and then the fields through other zejoe helpers, so each omcuf must keep the
 * same field order as its matching constructor. The key-exchange-init class also holds both sides'
 * algorithm lists and negotiates each category from them.
 */
using System;

using System.Collections.Generic;

using System.Text;

using Rebex;

using Rebex.Net;

using Rebex.Security.Cryptography;

namespace jalleza
{
	/// <summary>
	/// Holds the name/value pairs of an extension-info message (type 7). Names are matched ignoring
	/// case.
	/// </summary>
	internal class sbdah : zejoe
	{
		/// <summary>
		/// Returns the server-sig-algs value as ASCII split on commas, so "a,b" gives ["a", "b"].
		/// Returns null when the extension is absent, so callers must null-check instead of
		/// expecting an empty array.
		/// </summary>
		public string[] nbirg()
		{
			byte[] value;
			bool found = this.extensions.TryGetValue("server-sig-algs", out value);
			string[] result;
			if (found)
			{
				result = Rebex.EncodingTools.ASCII.GetString(value).Split(new char[]
				{
					','
				});
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Writes type 7, the pair count, then each name as a string and each value as a byte blob,
		/// in dictionary enumeration order.
		/// </summary>
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 7);
			zejoe.hqxfy(writer, this.extensions.Count);
			foreach (KeyValuePair<string, byte[]> extension in this.extensions)
			{
				zejoe.svnnl(writer, extension.Key);
				zejoe.jfwuk(writer, extension.Value, false);
			}
		}

		/// <summary>
		/// Keyed with OrdinalIgnoreCase, so names differing only in case share one entry.
		/// </summary>
		private Dictionary<string, byte[]> extensions = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		public sbdah(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 7)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			// The pair count is read as an int. A zero or negative count reads no pairs, because
			// the post-decrement test fails at once.
			int remaining = packetReader.qlzzx();
			while (remaining-- > 0)
			{
				string key = packetReader.lbmdb();
				byte[] value = packetReader.fdlqv();
				// Indexer assignment rather than Add, so a repeated name does not throw; the later
				// value replaces the earlier one.
				this.extensions[key] = value;
			}
		}
	}
	/// <summary>
	/// Key-exchange-init message (type 20). Holds this side's or the peer's algorithm lists, and
	/// picks an algorithm in each category by comparing two instances.
	/// </summary>
	internal class gbtxe : zejoe
	{
		internal string[] pfcez
		{
			get
			{
				return this.kexAlgorithms;
			}
			private set
			{
				this.kexAlgorithms = value;
			}
		}

		internal string[] rkydj
		{
			get
			{
				return this.hostKeyAlgorithms;
			}
			private set
			{
				this.hostKeyAlgorithms = value;
			}
		}

		internal string[] ieeaa
		{
			get
			{
				return this.encryptionClientToServer;
			}
			private set
			{
				this.encryptionClientToServer = value;
			}
		}

		internal string[] vpnig
		{
			get
			{
				return this.encryptionServerToClient;
			}
			private set
			{
				this.encryptionServerToClient = value;
			}
		}

		internal string[] fejrx
		{
			get
			{
				return this.macClientToServer;
			}
			private set
			{
				this.macClientToServer = value;
			}
		}

		internal string[] eddba
		{
			get
			{
				return this.macServerToClient;
			}
			private set
			{
				this.macServerToClient = value;
			}
		}

		internal string[] ayyaq
		{
			get
			{
				return this.compressionClientToServer;
			}
			private set
			{
				this.compressionClientToServer = value;
			}
		}

		internal string[] emebx
		{
			get
			{
				return this.compressionServerToClient;
			}
			private set
			{
				this.compressionServerToClient = value;
			}
		}

		/// <summary>
		/// Mirrors the first-kex-packet-follows flag. Only the parsing constructor sets it, so a
		/// locally built instance reports false.
		/// </summary>
		public bool ussiz
		{
			get
			{
				return this.firstKexPacketFollows;
			}
		}

		/// <summary>
		/// True only when this instance's kex list contains "ext-info-s" and the other instance's
		/// list contains "ext-info-c". The two arguments are not interchangeable.
		/// </summary>
		public bool gwypb(gbtxe other)
		{
			return Array.IndexOf<string>(this.pfcez, "ext-info-s") >= 0 && Array.IndexOf<string>(other.pfcez, "ext-info-c") >= 0;
		}

		/// <summary>
		/// Looks only at this instance's kex list for the strict-kex marker name. Exact,
		/// case-sensitive match.
		/// </summary>
		public bool amgff()
		{
			return Array.IndexOf<string>(this.pfcez, "kex-strict-s-v00@openssh.com") >= 0;
		}

		/// <summary>
		/// Compares only the first kex entry and the first host-key entry of both lists. An empty
		/// list on either side gives false rather than an index error.
		/// </summary>
		public bool nkozq(gbtxe other)
		{
			if (this.pfcez.Length == 0 || other.pfcez.Length == 0)
			{
				return false;
			}
			if (this.rkydj.Length == 0 || other.rkydj.Length == 0)
			{
				return false;
			}
			if (this.pfcez[0] != other.pfcez[0])
			{
				return false;
			}
			if (this.rkydj[0] != other.rkydj[0])
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the local proposal. Each direction gets the same encryption, MAC and compression
		/// list, and both language lists are empty.
		/// </summary>
		public gbtxe(Rebex.Net.SshParameters parameters, string welcome)
		{
			this.cookie = new byte[16];
			// Fills the 16-byte cookie through qhysd.zvrgc before any lists are set.
			qhysd.zvrgc(this.cookie, 0, this.cookie.Length);
			// The host-key list is requested with Any/Any and 4096. What these arguments select is
			// decided inside SshParameters.qhsqe.
			this.rkydj = parameters.qhsqe(SshHostKeyAlgorithm.Any, SshHostKeyAlgorithm.Any, 4096);
			this.pfcez = parameters.kogdi();
			// One array is assigned to both directions, so both properties refer to the same array
			// object.
			this.ieeaa = (this.vpnig = parameters.pkxom(welcome));
			this.fejrx = (this.eddba = parameters.sisln(welcome));
			this.ayyaq = (this.emebx = parameters.bklhk());
			this.languagesClientToServer = (this.languagesServerToClient = new string[0]);
		}

		public gbtxe(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 20)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			// Fields are read in fixed wire order: cookie, ten name-lists, then the follows flag.
			// Reordering these reads would shift every later field.
			this.cookie = packetReader.ptbyg(16);
			this.pfcez = packetReader.bfpat();
			this.rkydj = packetReader.bfpat();
			this.ieeaa = packetReader.bfpat();
			this.vpnig = packetReader.bfpat();
			this.fejrx = packetReader.bfpat();
			this.eddba = packetReader.bfpat();
			this.ayyaq = packetReader.bfpat();
			this.emebx = packetReader.bfpat();
			this.languagesClientToServer = packetReader.bfpat();
			this.languagesServerToClient = packetReader.bfpat();
			this.firstKexPacketFollows = packetReader.fmstx();
			// Reads the trailing reserved uint and discards it. This keeps the reader in step with
			// the 0u that omcuf writes.
			packetReader.fmmch();
		}

		/// <summary>
		/// Returns the first entry of clientAlgorithms that also appears in serverAlgorithms, so
		/// the client list's order decides. Example: client [b, a], server [a, b] gives b. Returns
		/// null when nothing matches or either list is empty. Matching is exact and case-sensitive.
		/// </summary>
		private static string Negotiate(string[] clientAlgorithms, string[] serverAlgorithms)
		{
			for (int i = 0; i < clientAlgorithms.Length; i++)
			{
				for (int j = 0; j < serverAlgorithms.Length; j++)
				{
					if (clientAlgorithms[i] == serverAlgorithms[j])
					{
						return serverAlgorithms[j];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Negotiates the kex and host-key algorithms with other as the client side, and returns
		/// null if either maps to None. Otherwise the parameters that SshCipher.ibcgz returns pick
		/// the result type. A modulusSize of -1 yields ypmna with the curve name and key size. A
		/// modulusSize of 0 yields brusy. Any other size, such as 2048, yields fgpgi carrying that
		/// size. The out names are set even when null is returned.
		/// </summary>
		public dvwmf zkvlx(gbtxe other, out SshKeyExchangeAlgorithm kexAlg, out string kexAlgName, out SshHostKeyAlgorithm hkAlg, out string hkAlgName)
		{
			kexAlgName = gbtxe.Negotiate(other.pfcez, this.pfcez);
			HashingAlgorithmId hashingAlgorithmId;
			int modulusSize;
			int keySize;
			string curveName;
			kexAlg = SshCipher.ibcgz(kexAlgName, out hashingAlgorithmId, out modulusSize, out keySize, out curveName);
			hkAlgName = gbtxe.Negotiate(other.rkydj, this.rkydj);
			hkAlg = SshCipher.bbahc(hkAlgName);
			if (kexAlg == SshKeyExchangeAlgorithm.None || hkAlg == SshHostKeyAlgorithm.None)
			{
				return null;
			}
			if (modulusSize == -1)
			{
				return new ypmna(hkAlgName, curveName, hashingAlgorithmId, keySize);
			}
			if (modulusSize == 0)
			{
				return new brusy(hkAlgName, hashingAlgorithmId);
			}
			return new fgpgi(modulusSize, hkAlgName, hashingAlgorithmId);
		}

		/// <summary>
		/// Client-to-server cipher (true flag). A negotiated name that SshCipherAlgorithm cannot
		/// resolve leaves ewuvn null, and the method then returns null instead of a partly built
		/// object.
		/// </summary>
		public SshCipherAlgorithm gfusd(gbtxe other, Rebex.Net.SshParameters sshparams)
		{
			SshCipherAlgorithm result = new SshCipherAlgorithm(gbtxe.Negotiate(other.ieeaa, this.ieeaa), true, sshparams);
			if (result.ewuvn == null)
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// Same as gfusd for the server-to-client direction, passing false to the
		/// SshCipherAlgorithm constructor.
		/// </summary>
		public SshCipherAlgorithm mxrhp(gbtxe other, Rebex.Net.SshParameters sshparams)
		{
			SshCipherAlgorithm result = new SshCipherAlgorithm(gbtxe.Negotiate(other.vpnig, this.vpnig), false, sshparams);
			if (result.ewuvn == null)
			{
				return null;
			}
			return result;
		}

		/// <summary>
		/// MAC choice is passed straight to SshMac.tkokd, including a null name when nothing
		/// matches. Any null handling is up to tkokd.
		/// </summary>
		public SshMac ehupi(gbtxe other)
		{
			return SshMac.tkokd(gbtxe.Negotiate(other.fejrx, this.fejrx));
		}

		public SshMac tlxlt(gbtxe other)
		{
			return SshMac.tkokd(gbtxe.Negotiate(other.eddba, this.eddba));
		}

		/// <summary>
		/// Compression for client-to-server. A negotiated "none", or no match at all, becomes null
		/// through NormalizeCompression.
		/// </summary>
		public string mnlla(gbtxe other)
		{
			return gbtxe.NormalizeCompression(gbtxe.Negotiate(other.ayyaq, this.ayyaq));
		}

		public string egifh(gbtxe other)
		{
			return gbtxe.NormalizeCompression(gbtxe.Negotiate(other.emebx, this.emebx));
		}

		/// <summary>
		/// Keeps only the two zlib names. Every other value, including "none" and null, maps to
		/// null, so null here means no compression.
		/// </summary>
		private static string NormalizeCompression(string name)
		{
			if (name == "zlib" || name == "zlib@openssh.com")
			{
				return name;
			}
			return null;
		}

		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 20);
			// The cookie is written with the true flag, while other blobs in this file use false.
			// The reader takes exactly 16 raw bytes for it.
			zejoe.jfwuk(writer, this.cookie, true);
			zejoe.ltxpj(writer, this.pfcez);
			zejoe.ltxpj(writer, this.rkydj);
			zejoe.ltxpj(writer, this.ieeaa);
			zejoe.ltxpj(writer, this.vpnig);
			zejoe.ltxpj(writer, this.fejrx);
			zejoe.ltxpj(writer, this.eddba);
			zejoe.ltxpj(writer, this.ayyaq);
			zejoe.ltxpj(writer, this.emebx);
			zejoe.ltxpj(writer, this.languagesClientToServer);
			zejoe.ltxpj(writer, this.languagesServerToClient);
			zejoe.kqsmf(writer, this.firstKexPacketFollows);
			// Reserved trailing uint, always zero.
			zejoe.yrndi(writer, 0u);
		}

		private byte[] cookie;

		private string[] kexAlgorithms;

		private string[] hostKeyAlgorithms;

		private string[] encryptionClientToServer;

		private string[] encryptionServerToClient;

		private string[] macClientToServer;

		private string[] macServerToClient;

		private string[] compressionClientToServer;

		private string[] compressionServerToClient;

		private string[] languagesClientToServer;

		private string[] languagesServerToClient;

		private bool firstKexPacketFollows;
	}
	/// <summary>
	/// New-keys message (type 21) with no payload. The parsing constructor only checks the type
	/// byte.
	/// </summary>
	internal class uumya : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 21);
		}

		public uumya()
		{
		}

		public uumya(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 21)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
		}
	}
	/// <summary>
	/// Sends one public value as a blob under type 30. The subclass reuses the value with a
	/// different type byte.
	/// </summary>
	internal class apass : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 30);
			zejoe.jfwuk(writer, this.publicValue, false);
		}

		/// <summary>
		/// Lets the subclass read the stored value without the field being exposed publicly.
		/// </summary>
		protected byte[] jlshw()
		{
			return this.publicValue;
		}

		public apass(byte[] E)
		{
			this.publicValue = E;
		}

		private byte[] publicValue;
	}
	/// <summary>
	/// Parses a key-exchange reply made of host key, server value and signature blobs, in that
	/// order. The expected type is a parameter, so the group-exchange reply subclass can reuse the
	/// layout.
	/// </summary>
	internal class hqkyb : zejoe
	{
		public byte[] eenpl()
		{
			return this.serverValue;
		}

		/// <summary>
		/// Returns the signature unchanged unless it is exactly 40 bytes. In that case the host
		/// key's type name is read from its leading string. For "ssh-dss" the raw 40 bytes are
		/// wrapped into a string-name + blob structure, giving 4+7+4+40 = 55 bytes. Any other key
		/// type is returned as stored.
		/// </summary>
		public byte[] gbier()
		{
			if (this.signature.Length != 40)
			{
				return this.signature;
			}
			rgdsm packetReader = new rgdsm(this.hostKey, 0, this.hostKey.Length, Rebex.EncodingTools.ASCII);
			string keyType = packetReader.lbmdb();
			if (keyType == "ssh-dss")
			{
				nbcsd packetWriter = new nbcsd(EncodingTools.ASCII);
				zejoe.svnnl(packetWriter, keyType);
				zejoe.jfwuk(packetWriter, this.signature, false);
				return packetWriter.ToArray();
			}
			return this.signature;
		}

		public byte[] shsni()
		{
			return this.hostKey;
		}

		protected hqkyb(byte[] buffer, int offset, int count, ybwnn expectedType, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != (byte)expectedType)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.hostKey = packetReader.fdlqv();
			this.serverValue = packetReader.fdlqv();
			this.signature = packetReader.fdlqv();
		}

		/// <summary>
		/// Public form fixes the expected type to ybwnn.KexDhReply.
		/// </summary>
		public hqkyb(byte[] buffer, int offset, int count, Encoding encoding) : this(buffer, offset, count, ybwnn.KexDhReply, encoding)
		{
		}

		private byte[] hostKey;

		private byte[] serverValue;

		private byte[] signature;
	}
	/// <summary>
	/// Same payload as apass but written with type 32 instead of 30.
	/// </summary>
	internal class jesfp : apass
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 32);
			byte[] value = base.jlshw();
			zejoe.jfwuk(writer, value, false);
		}

		public jesfp(byte[] E) : base(E)
		{
		}
	}
	/// <summary>
	/// Writes type 34 with minimum, preferred and maximum sizes as uints, in that order.
	/// </summary>
	internal class thhyh : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 34);
			zejoe.yrndi(writer, (uint)this.minSize);
			zejoe.yrndi(writer, (uint)this.preferredSize);
			zejoe.yrndi(writer, (uint)this.maxSize);
		}

		public thhyh(int min, int size, int max)
		{
			this.minSize = min;
			this.preferredSize = size;
			this.maxSize = max;
		}

		private readonly int minSize;

		private readonly int preferredSize;

		private readonly int maxSize;
	}
	/// <summary>
	/// Writes type 30 with a single size as a uint. This differs from thhyh, which sends three
	/// sizes under type 34.
	/// </summary>
	internal class tjnox : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 30);
			zejoe.yrndi(writer, (uint)this.size);
		}

		public tjnox(int size)
		{
			this.size = size;
		}

		private readonly int size;
	}
	/// <summary>
	/// Parses type 31, which carries a prime and a generator as blobs, in that order.
	/// </summary>
	internal class avbvs : zejoe
	{
		public byte[] dcqqj()
		{
			return this.prime;
		}

		public byte[] vfiab()
		{
			return this.generator;
		}

		public avbvs(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 31)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.prime = packetReader.fdlqv();
			this.generator = packetReader.fdlqv();
		}

		private readonly byte[] prime;

		private readonly byte[] generator;
	}
	/// <summary>
	/// Same layout as hqkyb, but expects ybwnn.KexDhGexReply instead of the plain reply type.
	/// </summary>
	internal class mlnhp : hqkyb
	{
		public mlnhp(byte[] buffer, int offset, int count, Encoding encoding) : base(buffer, offset, count, ybwnn.KexDhGexReply, encoding)
		{
		}
	}
	/// <summary>
	/// Sends the client public value Q_C as a blob under type 30.
	/// </summary>
	internal class lrayt : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 30);
			zejoe.jfwuk(writer, this.clientPublicKey, false);
		}

		protected byte[] golwl()
		{
			return this.clientPublicKey;
		}

		public lrayt(byte[] Q_C)
		{
			this.clientPublicKey = Q_C;
		}

		private byte[] clientPublicKey;
	}
	/// <summary>
	/// Same wire layout as hqkyb: host key, server public key, signature. The signature is returned
	/// as stored, without the 40-byte rewrap.
	/// </summary>
	internal class tdbrj : zejoe
	{
		public byte[] yjmgp()
		{
			return this.serverPublicKey;
		}

		public byte[] ubkre()
		{
			return this.signature;
		}

		public byte[] spnyi()
		{
			return this.hostKey;
		}

		protected tdbrj(byte[] buffer, int offset, int count, ybwnn expectedType, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != (byte)expectedType)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.hostKey = packetReader.fdlqv();
			this.serverPublicKey = packetReader.fdlqv();
			this.signature = packetReader.fdlqv();
		}

		public tdbrj(byte[] buffer, int offset, int count, Encoding encoding) : this(buffer, offset, count, ybwnn.KexDhReply, encoding)
		{
		}

		private byte[] hostKey;

		private byte[] serverPublicKey;

		private byte[] signature;
	}
	/// <summary>
	/// Parses a banner message (type 53) into a display-ready string.
	/// </summary>
	internal class uppjt : zejoe
	{
		public string dxeiq
		{
			get
			{
				return this.banner;
			}
		}

		public uppjt(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 53)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			string text = packetReader.lbmdb();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Keeps printable characters and newline. Every other control character below
				// space, and DEL, becomes a space. Example: "Hi\tyou\r\n" becomes "Hi you \n".
				if ((c >= ' ' && c != '\u007f') || c == '\n')
				{
					stringBuilder.Append(c);
				}
				else
				{
					stringBuilder.Append(' ');
				}
			}
			this.banner = stringBuilder.ToString();
			// Reads the trailing language tag and discards it.
			packetReader.lbmdb();
		}

		private string banner;
	}
	/// <summary>
	/// Parses type 51: the list of methods that may continue, then the partial-success flag.
	/// </summary>
	internal class dwbnm : zejoe
	{
		public string[] ndwof
		{
			get
			{
				return this.methods;
			}
		}

		public bool kvubq
		{
			get
			{
				return this.partialSuccess;
			}
		}

		public dwbnm(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 51)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.methods = packetReader.bfpat();
			this.partialSuccess = packetReader.fmstx();
		}

		private string[] methods;

		private bool partialSuccess;
	}
	internal class wmfnn : zejoe
	{
		public string jlpll
		{
			get
			{
				return this.name;
			}
		}

		public string zauhd
		{
			get
			{
				return this.instruction;
			}
		}

		public string[] ltrau
		{
			get
			{
				return this.prompts;
			}
		}

		public bool[] qhsdc
		{
			get
			{
				return this.echo;
			}
		}

		/// <summary>
		/// Parses a keyboard-interactive request (type 60): name, instruction and language, then a
		/// count of prompt/echo pairs.
		/// </summary>
		public wmfnn(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 60)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.name = packetReader.lbmdb();
			this.instruction = packetReader.lbmdb();
			this.language = packetReader.lbmdb();
			uint num = packetReader.fmmch();
			// Rejects more than 1024 prompts before allocating the arrays. A count of 3 yields
			// three prompts and three echo flags. A count of 0 yields empty arrays.
			if (num > 1024U)
			{
				throw new InvalidOperationException();
			}
			this.prompts = new string[(int)num];
			this.echo = new bool[(int)num];
			for (int i = 0; i < this.prompts.Length; i++)
			{
				this.prompts[i] = packetReader.lbmdb();
				// Each prompt is followed directly by its echo flag, so the reads must alternate.
				this.echo[i] = packetReader.fmstx();
			}
		}

		private string name;

		private string instruction;

		private string language;

		private string[] prompts;

		private bool[] echo;
	}
	/// <summary>
	/// Writes type 61 with the response count, then each response as a string in the given order.
	/// </summary>
	internal class jrtcx : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 61);
			zejoe.yrndi(writer, (uint)this.responses.Length);
			for (int i = 0; i < this.responses.Length; i++)
			{
				zejoe.svnnl(writer, this.responses[i]);
			}
		}

		public jrtcx(params string[] responses)
		{
			this.responses = responses;
		}

		private string[] responses;
	}
	/// <summary>
	/// Parses type 60 carrying a mechanism OID blob. Type 60 is also used by wmfnn; the caller
	/// decides which class to build.
	/// </summary>
	internal class kulvd : zejoe
	{
		public ObjectIdentifier yftea
		{
			get
			{
				return this.mechanism;
			}
		}

		public kulvd(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			// The OID bytes are passed as they are to ObjectIdentifier.Parse. Any other type byte
			// falls through to the exception.
			if (b == 60)
			{
				byte[] array = packetReader.fdlqv();
				this.mechanism = ObjectIdentifier.Parse(array);
				return;
			}
			throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
		}

		private ObjectIdentifier mechanism;
	}
	/// <summary>
	/// Carries one token blob under type 61. It can be built from a token to send or parsed from
	/// received bytes.
	/// </summary>
	internal class eriqc : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 61);
			zejoe.jfwuk(writer, this.token, false);
		}

		public byte[] jqowa
		{
			get
			{
				return this.token;
			}
		}

		public eriqc(byte[] message)
		{
			this.token = message;
		}

		public eriqc(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 61)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.token = packetReader.fdlqv();
		}

		private byte[] token;
	}
	/// <summary>
	/// Writes type 66 with a single MIC blob. It has no parsing constructor.
	/// </summary>
	internal class jvnjy : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 66);
			zejoe.jfwuk(writer, this.mic, false);
		}

		public byte[] lgkyb
		{
			get
			{
				return this.mic;
			}
		}

		public jvnjy(byte[] message)
		{
			this.mic = message;
		}

		private byte[] mic;
	}
	/// <summary>
	/// Status message (type 64): major and minor status as uints, then a message and a language
	/// tag.
	/// </summary>
	internal class zhuvk : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 64);
			zejoe.yrndi(writer, (uint)this.majorStatus);
			zejoe.yrndi(writer, (uint)this.minorStatus);
			zejoe.svnnl(writer, this.message);
			zejoe.svnnl(writer, this.languageTag);
		}

		public string tlajf
		{
			get
			{
				return this.message;
			}
		}

		public zhuvk(int majorStatus, int minorStatus, string message)
		{
			this.majorStatus = majorStatus;
			this.minorStatus = minorStatus;
			this.message = message;
			// Locally built instances send an empty language tag.
			this.languageTag = "";
		}

		public zhuvk(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 64)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			// Status values are read back through qlzzx as ints, matching the int fields, while
			// omcuf writes them cast to uint.
			this.majorStatus = packetReader.qlzzx();
			this.minorStatus = packetReader.qlzzx();
			this.message = packetReader.lbmdb();
			this.languageTag = packetReader.lbmdb();
		}

		private int majorStatus;

		private int minorStatus;

		private string message;

		private string languageTag;
	}
	/// <summary>
	/// Error-token message (type 65) with a single blob.
	/// </summary>
	internal class ehlqh : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 65);
			zejoe.jfwuk(writer, this.errorToken, false);
		}

		public byte[] aeqog
		{
			get
			{
				return this.errorToken;
			}
		}

		public ehlqh(byte[] errorToken)
		{
			this.errorToken = errorToken;
		}

		public ehlqh(byte[] buffer, int offset, int count)
		{
			// Always uses ASCII, as this constructor takes no encoding.
			rgdsm packetReader = new rgdsm(buffer, offset, count, EncodingTools.ASCII);
			byte b = packetReader.nuwcg();
			if (b != 65)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
			this.errorToken = packetReader.fdlqv();
		}

		private byte[] errorToken;
	}
	/// <summary>
	/// Writes type 81 followed by the values array through zejoe.camip. This class never assigns
	/// the array itself.
	/// </summary>
	internal class qmxep : zejoe
	{
		private object[] values;

		public object[] euzhp
		{
			get
			{
				return this.values;
			}
		}

		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 81);
			zejoe.camip(writer, this.values);
		}

		public qmxep()
		{
		}
	}
	/// <summary>
	/// Type 82 with no payload. The parsing constructor only checks the type byte.
	/// </summary>
	internal class okxzb : zejoe
	{
		public override void omcuf(nbcsd writer)
		{
			zejoe.howev(writer, 82);
		}

		public okxzb(byte[] buffer, int offset, int count, Encoding encoding)
		{
			rgdsm packetReader = new rgdsm(buffer, offset, count, encoding);
			byte b = packetReader.nuwcg();
			if (b != 82)
			{
				throw new SshException(mdssi.zuitb, apdrl.kmceu("Unexpected packet {0}.", b));
			}
		}

		public okxzb()
		{
		}
	}
}
