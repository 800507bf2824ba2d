/*
 * Exposes one read-only msdac value through qnuqw.
 */
namespace jalleza
{
	internal interface jqwgg
	{
		msdac qnuqw
		{
			 
			get;
			 
		}
	}
}
