/*
 * Provides TLS 1.3 helpers. The helpers return a buffer's byte arrays to the shared
 * gqnpy<byte>.pmzir pool, supply SshBuffer instances that are never recycled, and map exceptions
 * to TLS alert descriptions. They also read typed values from a yqgfp reader at its jrdfk
 * position, and write handshake messages and their extensions into a yprga builder. The describer
 * methods share one builder: each message opens a section with ckphe, adds named fields, and
 * closes it with zcxne. Nested extension, entry and share sections are written into that same
 * builder between those calls, so the order of open and close calls decides the nesting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Rebex;
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.AlertProtocol;

namespace jalleza
{
	internal static class BufferReleaseExtensions
	{
		/// <summary>
		/// Nothing is released unless the static flag bcodt.xnjlk is set, and a buffer with ljzfm
		/// set is left alone. A buffer with msenp set gives back its single gaobb array. Any other
		/// buffer is walked into a set first, so an array shared by several segments goes back to
		/// the pool once. The set compares arrays by reference, since byte[] keeps the default
		/// equality.
		/// </summary>
		public static void ReleaseBuffers(this holxl<byte> buffer)
		{
			if (!bcodt.xnjlk)
			{
				return;
			}
			if (buffer.ljzfm)
			{
				return;
			}
			if (buffer.msenp)
			{
				gqnpy<byte>.pmzir.lhdrt(buffer.gaobb, bcodt.ownbm);
				return;
			}
			HashSet<byte[]> hashSet = new HashSet<byte[]>();
			BufferReleaseExtensions.CollectArrays(buffer, hashSet);
			using (HashSet<byte[]>.Enumerator enumerator = hashSet.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					byte[] array = enumerator.Current;
					// Segments may carry no array. CollectArrays adds gaobb without checking for
					// null, so nulls are filtered here instead.
					if (array != null)
					{
						gqnpy<byte>.pmzir.lhdrt(array, bcodt.ownbm);
					}
				}
			}
		}

		/// <summary>
		/// Recurses into every segment with chxvz set and takes the gaobb array of every other
		/// segment. Arrays from all depths end up in one flat set.
		/// </summary>
		private static void CollectArrays(holxl<byte> buffer, HashSet<byte[]> arrays)
		{
			using (IEnumerator<holxl<byte>> enumerator = buffer.ncevh.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					holxl<byte> segment = enumerator.Current;
					if (segment.chxvz)
					{
						BufferReleaseExtensions.CollectArrays(segment, arrays);
					}
					else
					{
						arrays.Add(segment.gaobb);
					}
				}
			}
		}
	}

	/// <summary>
	/// Each call to lxlci or kdzgu builds a new SshBuffer. ymonj is empty, so a returned item is
	/// only dropped and left to the garbage collector.
	/// </summary>
	internal class UnpooledFactory : iakhx
	{
		public override SshBuffer lxlci(holxl<byte> data)
		{
			return new SshBuffer(data);
		}

		public override SshBuffer kdzgu()
		{
			return new SshBuffer();
		}

		public override void ymonj(SshBuffer item)
		{
		}
	}

	internal static class Tls13ExceptionExtensions
	{
		/// <summary>
		/// Any exception that is not a Tls13Exception maps to InternalError. For a Tls13Exception,
		/// its Tls13Alert is handed to mrduh with a selector that reads dcsla and a fallback that
		/// also yields InternalError.
		/// </summary>
		public static AlertDescription GetAlertDescription(this Exception exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			Tls13Exception ex = exception as Tls13Exception;
			if (ex == null)
			{
				return AlertDescription.InternalError;
			}
			fgfsd<vrbsy> alert = ex.Tls13Alert;
			tuajj<vrbsy, AlertDescription> selector = new tuajj<vrbsy, AlertDescription>(value => value.dcsla);
			Func<AlertDescription> fallback = () => AlertDescription.InternalError;
			return alert.mrduh<AlertDescription>(selector, fallback);
		}
	}

	internal static class ReaderExtensions
	{
		/// <summary>
		/// The three bytes go to the dnvcd constructor in reverse read order. num and num2 are read
		/// into locals before the third read happens inline. Bytes read as 1, 2, 3 therefore build
		/// dnvcd(3, 2, 1).
		/// </summary>
		public static dnvcd ReadVersion(this yqgfp reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			byte num = reader.ihzvt();
			byte num2 = reader.ihzvt();
			return new dnvcd(reader.ihzvt(), num2, num);
		}

		public static holxl<byte> ReadBytes(this yqgfp reader, int length)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// A zero length returns the shared yjvjr.jjgnk value without calling fchvu. Every
			// other length, negative included, goes to fchvu.
			if (length == 0)
			{
				return yjvjr.jjgnk;
			}
			return reader.fchvu(length);
		}

		/// <summary>
		/// Calls readItem exactly numberOfElements times, in order, storing each result at its
		/// index. Zero gives an empty array with no reads. A negative count throws before anything
		/// is allocated.
		/// </summary>
		public static TITem[] ReadArray<TITem>(this yqgfp reader, Func<yqgfp, TITem> readItem, int numberOfElements)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (numberOfElements < 0)
			{
				throw new ArgumentOutOfRangeException("numberOfElements");
			}
			TITem[] array = new TITem[numberOfElements];
			int num = 0;
			while (num < numberOfElements)
			{
				array[num] = readItem(reader);
				num++;
			}
			return array;
		}

		public static bool IsAtEnd(this yqgfp reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// True only when jrdfk equals dlrra exactly.
			return reader.jrdfk == reader.dlrra;
		}

		public static string ReadAsciiString(this yqgfp reader, int length)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			if (length < 0)
			{
				throw new ArgumentOutOfRangeException("length");
			}
			// The bound is the gap between dlrra and jrdfk. For example, with jrdfk 10 and dlrra
			// 14, a length of 5 throws, while a length of 4 passes.
			if (length > reader.dlrra - reader.jrdfk)
			{
				throw new NotEnoughDataException("Not enough data available.");
			}
			holxl<byte> data = reader.srvxm().vuklv();
			// Decoding happens before mtljn is called because the offset, lcqmj plus jrdfk,
			// depends on the position before it moves.
			string @string = EncodingTools.ASCII.GetString(data.gaobb, data.lcqmj + reader.jrdfk, length);
			reader.mtljn(length);
			return @string;
		}

		public static holxl<byte> GetRemaining(this yqgfp reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// These three helpers measure from jrdfk but call no mtljn, unlike ReadAsciiString.
			return reader.srvxm().dftbs(reader.jrdfk);
		}

		public static holxl<byte> GetSlice(this yqgfp reader, int offset, int count)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// offset is relative to the current position. With jrdfk 4, offset 2 and count 3, this
			// asks vodjp for (6, 3).
			return reader.srvxm().vodjp(reader.jrdfk + offset, count);
		}

		public static holxl<byte> GetRemainingFrom(this yqgfp reader, int offset)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			return reader.srvxm().dftbs(reader.jrdfk + offset);
		}

		/// <summary>
		/// Each item's size is the change in jrdfk across its readItem call, and items are read
		/// until the summed sizes reach length. With length 5 and items of 2 bytes, the totals run
		/// 2, 4, 6, and the final check throws. A length of zero or less skips the loop and yields
		/// an empty list. The bcodt.ghsjb flag picks whether eqyxm or etcji produces the result.
		/// </summary>
		public static holxl<TItem> ReadList<TItem>(this yqgfp reader, Func<yqgfp, TItem> readItem, int length)
		{
			ljkvq<TItem, dsjzz<TItem>> builder = blnea.zquad<TItem>(8);
			int consumed = 0;
			while (consumed < length)
			{
				int start = reader.jrdfk;
				TItem item = readItem(reader);
				builder.jcgbv(item);
				consumed += reader.jrdfk - start;
			}
			if (consumed > length)
			{
				throw new lxyxa("Invalid raw (byte[]) data for extension.");
			}
			if (bcodt.ghsjb)
			{
				return builder.eqyxm();
			}
			return builder.etcji();
		}
	}

	internal static class Tls13MessageDescriber
	{
		/// <summary>
		/// Cipher suites are cast from ushort to StandardCipherSuite, and compression methods from
		/// byte to vknna, before naming. The extensions lambda writes into this same builder, so
		/// each extension nests inside this section.
		/// </summary>
		public static yprga DescribeClientHello(this pyipi message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.dihth("legacy_version", sfwow.ctmle(message.wtenz));
			builder.uuztn("random", message.sbdrl, yprga.aefhv.phwhl);
			builder.uuztn("legacy_session_id", message.xhxzp, yprga.aefhv.phwhl);
			builder.sbzla<ushort>("cipher_suites", message.drbvq, suite => sfwow.aykvx((StandardCipherSuite)suite));
			builder.sbzla<byte>("legacy_compression_methods", message.fkmec, method => sfwow.nojqf((vknna)method));
			builder.cuimu<xznkx>("extensions", message.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		public static yprga DescribeServerHello(this gqjyg message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.dihth("legacy_version", sfwow.ctmle(message.mlauw));
			builder.uuztn("random", message.zotsq, yprga.aefhv.phwhl);
			builder.uuztn("legacy_session_id_echo", message.pqrfj, yprga.aefhv.phwhl);
			builder.dihth("cipher_suite", sfwow.aykvx((StandardCipherSuite)message.pxdxd));
			builder.dihth("legacy_compression_method", sfwow.nojqf((vknna)message.abwyf));
			builder.cuimu<xznkx>("extensions", message.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		public static yprga DescribeCertificate(this ieowg message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.uuztn("certificate_request_context", message.lnuys, yprga.aefhv.phwhl);
			// Each certificate entry becomes its own CertificateEntry section, and that section
			// nests its own extensions in turn.
			builder.cuimu<cxygw>("certificate_list", message.fdjqz, entry => Tls13MessageDescriber.DescribeCertificateEntry(entry, builder));
			return builder.zcxne();
		}

		public static yprga DescribeCertificateEntry(this cxygw entry, yprga builder)
		{
			builder.ckphe("CertificateEntry");
			builder.dihth("certificate_type", sfwow.xjnmw(entry.lzekn));
			builder.uuztn("ASN1_subjectPublicKeyInfo", entry.nrsmg, yprga.aefhv.phwhl);
			builder.uuztn("cert_data", entry.brmlm, yprga.aefhv.phwhl);
			builder.cuimu<xznkx>("extensions", entry.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		public static yprga DescribeEncryptedExtensions(this drkai message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.cuimu<xznkx>("extensions", message.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		public static yprga DescribeCertificateRequest(this wucnn message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.uuztn("certificate_request_context", message.slshn, yprga.aefhv.phwhl);
			builder.cuimu<xznkx>("extensions", message.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		public static yprga DescribeCertificateVerify(this uiayr message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.dihth("algorithm", sfwow.czesy(message.mqyux));
			builder.uuztn("signature", message.rvvfx, yprga.aefhv.phwhl);
			return builder.zcxne();
		}

		public static yprga DescribeFinished(this fsdva message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.uuztn("verify_data", message.szqhs, yprga.aefhv.phwhl);
			return builder.zcxne();
		}

		public static yprga DescribeKeyUpdate(this tjzop message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.dihth("request_update", sfwow.lmvvu(message.wkvrm));
			return builder.zcxne();
		}

		public static yprga DescribeNewSessionTicket(this gsvff message, yprga builder)
		{
			builder.ckphe(message.ydguk());
			builder.dihth("ticket_lifetime", message.futxf);
			builder.dihth("ticket_age_add", message.coxic);
			builder.uuztn("ticket_nonce", message.cbrul, yprga.aefhv.phwhl);
			builder.uuztn("ticket", message.vaqnc, yprga.aefhv.phwhl);
			builder.cuimu<xznkx>("extensions", message.gtlil, extension => Tls13MessageDescriber.DescribeExtension(extension, builder));
			return builder.zcxne();
		}

		/// <summary>
		/// Dispatches on the extension type code qramj. The key share code wbism has three shapes,
		/// told apart by runtime type: gdcqp, apanv and oupvj. Unknown codes reach the generic
		/// output below, as does a key share object of none of those types. If a typed describer
		/// throws, the exception text and a failure prefix are written to the builder first.
		/// Control then falls through, so a malformed extension still shows its name and raw bytes.
		/// </summary>
		public static yprga DescribeExtension(this xznkx extension, yprga builder)
		{
			try
			{
				switch (extension.qramj)
				{
				case noxfr.rubqi:
					return Tls13MessageDescriber.DescribeServerName(extension.vipvh<tlegj>(), builder);
				case noxfr.sibxl:
					return Tls13MessageDescriber.DescribeSupportedGroups(extension.vipvh<lvrfl>(), builder);
				case noxfr.boorw:
					return Tls13MessageDescriber.DescribeSignatureAlgorithms(extension.vipvh<gujyw>(), builder);
				case noxfr.ivpim:
					return Tls13MessageDescriber.DescribePreSharedKey(extension.vipvh<hjtro>(), builder);
				case noxfr.wswir:
					return Tls13MessageDescriber.DescribePskKeyExchangeModes(extension.vipvh<xfksx>(), builder);
				case noxfr.gvlom:
					return Tls13MessageDescriber.DescribeSupportedVersions(extension.vipvh<rpsrr>(), builder);
				case noxfr.cvydg:
					return Tls13MessageDescriber.DescribeApplicationProtocols(extension.vipvh<xexfo>(), builder);
				case noxfr.wbism:
					if (extension is gdcqp)
					{
						return Tls13MessageDescriber.DescribeClientKeyShare(extension.vipvh<gdcqp>(), builder);
					}
					if (extension is apanv)
					{
						return Tls13MessageDescriber.DescribeServerKeyShare(extension.vipvh<apanv>(), builder);
					}
					if (extension is oupvj)
					{
						return Tls13MessageDescriber.DescribeKeyShareRequest(extension.vipvh<oupvj>(), builder);
					}
					break;
				}
			}
			catch (Exception ex)
			{
				builder.sgvfd(ex.ToString());
				builder.rnqxx();
				builder.pwxys("Failed to parse extension: ");
			}
			// The generic form gives the extension name plus its raw data, and is closed by ngvcr
			// rather than zcxne.
			builder.vczdr(sfwow.icnpp(extension.qramj));
			builder.zqatb("data", extension.dbrfz().tnxey, yprga.aefhv.phwhl, false);
			return builder.ngvcr();
		}

		public static yprga DescribeClientKeyShare(this gdcqp extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.wbism));
			ilkok<llidg> shares = extension.sanmx;
			// Each share gets its own client_share section, opened after uxwgk and closed by its
			// own zcxne. The final zcxne then closes the outer key share section.
			using (ilkok<llidg>.rlind enumerator = shares.eihgm())
			{
				while (enumerator.MoveNext())
				{
					llidg share = enumerator.Current;
					builder.uxwgk();
					builder.ckphe("client_share");
					builder.dihth("group", sfwow.frdom(share.nmtti));
					builder.uuztn("key_exchange", share.cnupz, yprga.aefhv.phwhl);
					builder.zcxne();
				}
			}
			return builder.zcxne();
		}

		public static yprga DescribeServerKeyShare(this apanv extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.wbism));
			builder.uxwgk();
			builder.ckphe("server_share");
			builder.dihth("group", sfwow.frdom(extension.qupeu.nmtti));
			builder.uuztn("key_exchange", extension.qupeu.cnupz, yprga.aefhv.phwhl);
			// Two closes are needed: the first ends server_share and the second ends the key share
			// section opened above.
			builder.zcxne();
			return builder.zcxne();
		}

		public static yprga DescribeKeyShareRequest(this oupvj extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.wbism));
			builder.dihth("group", sfwow.frdom(extension.vjpdo));
			return builder.zcxne();
		}

		public static yprga DescribePreSharedKey(this hjtro extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.ivpim));
			// selected_identity and the OfferedPsks block each appear only when their flag is set,
			// so either, both or neither may be written.
			if (extension.gncfw)
			{
				builder.dihth("selected_identity", extension.nwxft);
			}
			if (extension.beshx)
			{
				builder.uxwgk();
				builder.ckphe("OfferedPsks");
				// Only the counts are shown, not the identities or binders themselves. Two
				// identities, for example, render as PskIdentity[2].
				builder.dihth("identities", apdrl.kmceu("PskIdentity[{0}]", extension.szhlf.anxun.ktibz));
				builder.dihth("binders", apdrl.kmceu("PskBinderEntry[{0}]", extension.szhlf.dmcgy.ktibz));
				builder.zcxne();
			}
			return builder.zcxne();
		}

		public static yprga DescribePskKeyExchangeModes(this xfksx extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.wswir));
			builder.tsikk<iufdx>("ke_modes", extension.igcbv);
			return builder.zcxne();
		}

		public static yprga DescribeServerName(this tlegj extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.rubqi));
			builder.tsikk<fkyum>("host_names", extension.fwqcq);
			return builder.zcxne();
		}

		public static yprga DescribeSupportedGroups(this lvrfl extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.sibxl));
			builder.sbzla<hbjdx>("named_groups", extension.mwtpa, group => sfwow.frdom(group));
			return builder.zcxne();
		}

		public static yprga DescribeSignatureAlgorithms(this gujyw extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.boorw));
			builder.sbzla<oklsv>("signature_algorithms", extension.pqgts, scheme => sfwow.czesy(scheme));
			return builder.zcxne();
		}

		public static yprga DescribeSupportedVersions(this rpsrr extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.gvlom));
			// A missing version list or selected version is written as null rather than left out,
			// so both keys always appear.
			if (extension.mdgfs)
			{
				builder.sbzla<qirzk>("versions", extension.qlvqk, version => sfwow.ctmle(version));
			}
			else
			{
				builder.dihth("versions", null);
			}
			if (extension.sxokw)
			{
				builder.dihth("selected_version", sfwow.ctmle(extension.aidfh));
			}
			else
			{
				builder.dihth("selected_version", null);
			}
			return builder.zcxne();
		}

		public static yprga DescribeApplicationProtocols(this xexfo extension, yprga builder)
		{
			builder.ckphe(sfwow.icnpp(noxfr.cvydg));
			// Here, unlike supported versions, absent fields are omitted entirely.
			if (extension.awzro)
			{
				builder.tsikk<string>("ProtocolNames", extension.enrwt);
			}
			if (extension.smeud)
			{
				builder.dihth("SelectedProtocol", extension.leplm);
			}
			return builder.zcxne();
		}
	}
}
