namespace jalleza
{
	/// <summary>
	/// Origin of a seek; the values are those of System.IO.SeekOrigin and of the Win32 move
	/// methods (begin 0, end 2).
	/// </summary>
	internal enum FileSeekOrigin
	{
		fusvi = 0,
		ttakq = 2
	}
}
