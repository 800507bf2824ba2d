/*
 * Byte enum numbered 1 to 3; zero has no name.
 */
namespace jalleza
{
	internal enum fxkyq : byte
	{
		buteh = 1,
		rndtr,
		knemu
	}
}
