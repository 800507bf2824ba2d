using System.Collections;
using System.Collections.Generic;

namespace jalleza
{
	/// <summary>
	/// Dictionary that enumerates its entries in the order their keys were first added (the role
	/// of IndexedDictionary in jalleza/MeldaVik.cs, which is not built).
	/// </summary>
	internal class wnorh<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
		private readonly List<TKey> keys = new List<TKey>();

		public TValue this[TKey key]
		{
			set
			{
				if (!values.ContainsKey(key))
				{
					keys.Add(key);
				}

				values[key] = value;
			}
		}

		public int Count
		{
			get { return keys.Count; }
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			foreach (TKey key in keys)
			{
				yield return new KeyValuePair<TKey, TValue>(key, values[key]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
