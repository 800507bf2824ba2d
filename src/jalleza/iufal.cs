/*
 * hkvfy plus llisv taking an hdcnz; jidev adds the same parameter type through jancl.
 */
namespace jalleza
{
	internal interface iufal : hkvfy, hajjq, System.IDisposable
	{
		void llisv(hdcnz p0);
	}
}
