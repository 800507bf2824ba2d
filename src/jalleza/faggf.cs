/*
 * Joins hajjq and hkvfy, both disposable, and adds jwesg taking a dmszp.
 */
namespace jalleza
{
	internal interface faggf : hajjq, System.IDisposable, hkvfy
	{
		void jwesg(dmszp p0);
	}
}
