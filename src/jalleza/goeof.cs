/*
 * Three methods each take a string, an eeohq and a pdwzx, returning fcflx, hjdlt or eeohq.
 */
namespace jalleza
{
	internal interface goeof
	{
		fcflx oxajj(string p0, eeohq p1, pdwzx p2);

		hjdlt bqbwi(string p0, eeohq p1, pdwzx p2);

		eeohq udamd(string p0, eeohq p1, pdwzx p2);
	}
}
