/*
 * Flag set of seven single bits; bvnnc (0x7F) is all seven combined.
 */
using System;

namespace jalleza
{
	[Flags]
	internal enum eosxn : uint
	{
		qolqk = 0x1u,
		sbcdq = 0x2u,
		deubl = 0x4u,
		tngon = 0x8u,
		wdcit = 0x10u,
		srdcs = 0x20u,
		siahe = 0x40u,
		bvnnc = 0x7Fu
	}
}
