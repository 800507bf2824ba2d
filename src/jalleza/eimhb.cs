/*
 * Extends jkwqb with votlv, which returns an xjbrk from a wajqj, an int, an ntgic and an rkzcv.
 */
namespace jalleza
{
	internal interface eimhb : jkwqb
	{
		xjbrk votlv(wajqj p0, int p1, ntgic p2, rkzcv p3);
	}
}
