/*
 * Sixteen members numbered 0 to 15 in declaration order.
 */
namespace jalleza
{
	internal enum heexm
	{
		egrqq,
		tybyh,
		harux,
		pqstm,
		tytil,
		nrusn,
		lfczg,
		qorzb,
		equxi,
		ewchj,
		xynza,
		gmgyr,
		puflz,
		nohgd,
		qrxis,
		xsomn
	}
}
