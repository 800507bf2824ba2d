/*
 * Byte enum with values 1 and 2; zero has no name.
 */
namespace jalleza
{
	internal enum hzzjg : byte
	{
		owvpw = 1,
		fffrq
	}
}
