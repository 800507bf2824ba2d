/*
 * Exposes one unsigned 64-bit value, blvmk; kugtg.cgbfs accepts this type.
 */
namespace jalleza
{
	internal interface fplly
	{
		ulong blvmk { get; }
	}
}
