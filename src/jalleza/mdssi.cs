/*
 * Enum from -1 (irhww) through 15 with no gaps.
 */
namespace jalleza
{
	internal enum mdssi
	{
		irhww = -1,
		ltcxq,
		rcaga,
		zuitb,
		nwlpb,
		woprq,
		nntbl,
		xhqhy,
		qemwl,
		nsflz,
		pvoti,
		gberp,
		yyxzr,
		ibsbm,
		qqmus,
		nxoxa,
		dkrtb
	}
}
