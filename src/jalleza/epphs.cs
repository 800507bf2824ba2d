/*
 * Byte enum numbered 1 to 5; zero has no name.
 */
namespace jalleza
{
	internal enum epphs : byte
	{
		hprlb = 1,
		ehxah,
		bfbyb,
		ikqcl,
		esngi
	}
}
