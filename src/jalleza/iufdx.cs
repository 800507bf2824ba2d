/*
 * Byte enum with two members, 0 and 1.
 */
namespace jalleza
{
	internal enum iufdx : byte
	{
		hbiwx,
		pambd
	}
}
