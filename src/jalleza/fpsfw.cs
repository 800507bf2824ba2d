/*
 * Int enum of explicitly numbered codes from 1 to 100, written partly in hex and partly in
 * decimal.
 */
namespace jalleza
{
	internal enum fpsfw
	{
		shhrj = 1,
		pbxxv = 2,
		ulvvd = 3,
		feyla = 4,
		fclif = 5,
		advgy = 6,
		dwsqu = 7,
		iaeog = 20,
		fzdlk = 0x15,
		/// <summary>
		/// uubbr, jbgxk, zafan and jaswv are all 30, and the names after them repeat 31 to 34 the
		/// same way; ToString on a shared value may return any of its aliases.
		/// </summary>
		uubbr = 30,
		cawjw = 0x1f,
		jbgxk = 30,
		ggouy = 0x1f,
		yapen = 0x20,
		oznno = 0x21,
		aztez = 0x22,
		zafan = 30,
		tfugc = 0x1f,
		jaswv = 30,
		mfmdl = 0x1f,
		duryy = 0x20,
		eoojg = 0x21,
		mxfks = 0x22,
		jbqrh = 40,
		hwtcr = 0x29,
		sydcj = 50,
		mwxsa = 0x33,
		orcbp = 0x34,
		abcrl = 0x35,
		/// <summary>
		/// dxypt, xxbix and oezxy are three names for 60.
		/// </summary>
		dxypt = 60,
		xxbix = 60,
		oezxy = 60,
		rbhyl = 0x3d,
		fysxr = 0x50,
		nzatj = 0x51,
		acmax = 0x52,
		akxee = 90,
		ipggr = 0x5b,
		shpyh = 0x5c,
		pghcx = 0x5d,
		xsyzq = 0x5e,
		hcnkc = 0x5f,
		oesoi = 96,
		vptwk = 0x61,
		aqefc = 0x62,
		fikzf = 0x63,
		qvncv = 100
	}
}
