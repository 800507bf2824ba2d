/*
 * Int enum from -4 to 30 with gaps; no member equals 0, so default(eygdy) is unnamed, and zcxjo
 * (12) is declared last, out of order.
 */
namespace jalleza
{
	internal enum eygdy
	{
		lqvhz = -4,
		nobdt,
		xverq,
		eblmu,
		wruld = 1,
		sasla,
		awgwf,
		acqyb,
		tzlxs,
		ohlma,
		cthmr = 10,
		lsaeo = 16,
		pjsub,
		assuu = 19,
		lxqps = 20,
		elnuq = 22,
		zgqpw,
		fksxv,
		ulozg,
		pcljn,
		bmcbk,
		dwslx,
		ecsdu = 30,
		zcxjo = 12
	}
}
