/*
 * Flags of bits 0x1 through 0x80 plus a lone 0x8000, declared in name order.
 */
using System;

namespace jalleza
{
	[Flags]
	internal enum iwbmo : int
	{
		bohvb = 2,
		bxbfi = 8,
		clmvf = 0x80,
		eoosl = 0x10,
		fspie = 1,
		gfekm = 4,
		msfuz = 0x8000,
		nzurf = 0x20,
		rrvvy = 0x40
	}
}
