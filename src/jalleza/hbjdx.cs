/*
 * Ushort enum: ratcm is 0, the rest run 23 to 25, 29 to 30 and 256 to 260.
 */
namespace jalleza
{
	internal enum hbjdx : ushort
	{
		ratcm = 0,
		orawa = 0x17,
		deuhx = 24,
		uazho = 0x19,
		brekj = 29,
		mgtbq = 30,
		uroei = 0x100,
		qrpju = 257,
		apmbh = 258,
		jzlyd = 259,
		hvplm = 260
	}
}
