namespace jalleza
{
	/// <summary>
	/// How a file is opened; the values are those of System.IO.FileMode (CreateNew, Create, Open,
	/// OpenOrCreate, Truncate).
	/// </summary>
	internal enum FileOpenMode
	{
		btduw = 1,
		swbqo = 2,
		tuxzy = 3,
		ibtot = 4,
		beuur = 5
	}
}
