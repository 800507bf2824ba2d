namespace jalleza
{
	using System.Collections.Generic;

	/// <summary>
	/// Identifies a list of key value pairs of string and string.
	/// </summary>
	internal class StringPairList : List<KeyValuePair<string, string>>
	{
	}
}
