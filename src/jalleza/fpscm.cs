/*
 * Byte enum with three explicit values, 0, 1 and 2.
 */
namespace jalleza
{
	internal enum fpscm : byte
	{
		tkliw = 0,
		jxxjp = 1,
		ztuws = 2
	}
}
