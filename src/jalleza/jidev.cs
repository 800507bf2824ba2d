/*
 * kugtg extended with jancl, which accepts an hdcnz.
 */
namespace jalleza
{
	internal interface jidev : kugtg, hajjq, System.IDisposable
	{
		void jancl(hdcnz p0);
	}
}
