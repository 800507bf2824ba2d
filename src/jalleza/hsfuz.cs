/*
 * Five members numbered 0 to 4.
 */
namespace jalleza
{
	internal enum hsfuz
	{
		bwsgv,
		votaw,
		emqax,
		jfrat,
		rslmv
	}
}
