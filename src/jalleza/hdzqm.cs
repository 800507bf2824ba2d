namespace jalleza
{
	/// <summary>
	/// Byte enum: bevxn is 0, the rest run 20 to 23.
	/// </summary>
	internal enum hdzqm : byte
	{
		bevxn = 0,
		vmfpz = 0x14,
		afctr,
		qesab = 22,
		wnhft = 0x17
	}
}
