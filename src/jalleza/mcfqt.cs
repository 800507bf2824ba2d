/*
 * Mutable state: settable fgfsd wrappers of hppll and TlsCipher, an rhysd, a string, a holxl<byte>
 * and two ints, one nullable, plus a read-only eqwrb<rhysd> and bool, and two bool queries, rqmyf
 * and mofqw.
 */
using Rebex.Net.Tls13;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;

namespace jalleza
{
	internal interface mcfqt
	{
		fgfsd<hppll> zuwpn
		{
			 
			get;
			 
			set;
		}

		fgfsd<Rebex.Net.TlsCipher> ripfa
		{
			 
			get;
			 
			set;
		}

		eqwrb<rhysd> fgvov
		{
			 
			get;
			 
		}

		rhysd leqea
		{
			 
			get;
			 
			set;
		}

		bool tevaq
		{
			 
			get;
			 
		}

		string yphue
		{
			 
			get;
			 
			set;
		}

		holxl<byte> talue
		{
			 
			get;
			 
			set;
		}

		int iczoi
		{
			 
			get;
			 
			set;
		}

		/// <summary>
		/// Being int?, prqmx can be null as a state apart from any number, 0 included.
		/// </summary>
		int? prqmx
		{
			 
			get;
			 
			set;
		}

		bool rqmyf();

		bool mofqw();
	}
}
