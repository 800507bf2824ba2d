/*
 * Data transfer mode; Ascii is 0, so an unset field means Ascii.
 */
namespace Rebex.Net
{
	internal enum TransferType
	{
		Ascii,
		Binary
	}
}
