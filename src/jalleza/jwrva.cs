/*
 * Fifteen members numbered 1 to 15; zero has no name.
 */
namespace jalleza
{
	internal enum jwrva
	{
		hjckw = 1,
		yypzu,
		wdftt,
		mqfsp,
		bglrk,
		nzzzs,
		nvlho,
		lykoo,
		gabcq,
		wwwtt,
		nvufm,
		cavnf,
		esvpb,
		rjbzs,
		esttg
	}
}
