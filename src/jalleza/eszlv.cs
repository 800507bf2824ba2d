/*
 * Single parameterless method mzgzv that returns a byte array.
 */
namespace jalleza
{
	internal interface eszlv
	{
		byte[] mzgzv();
	}
}
