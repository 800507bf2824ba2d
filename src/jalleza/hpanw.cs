/*
 * Flags enum of 24 single-bit values from 0x1 to 0x2000000, declared in name order rather than by
 * value; bits 0x8000 and 0x1000000 have no name.
 */
using System;

namespace jalleza
{
	[Flags]
	internal enum hpanw : int
	{
		akyiq = 2,
		baayi = 0x10,
		bpsnb = 0x80000,
		buhfs = 1,
		dizih = 4,
		ecoyu = 0x200000,
		etcxb = 0x400,
		khswh = 0x40000,
		lrexo = 0x400000,
		mneah = 0x2000000,
		nvkav = 0x200,
		pklgz = 0x80,
		pnacu = 0x20000,
		qgdmn = 0x100,
		tycoi = 0x100000,
		ufvtu = 0x1000,
		usozn = 0x800000,
		vjwbj = 0x40,
		xqqdx = 0x2000,
		yzupe = 0x10000,
		zagqc = 8,
		zmyfl = 0x800,
		zpbkz = 0x4000,
		zywgh = 0x20
	}
}
