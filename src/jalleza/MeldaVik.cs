/*
 * Provides two internal containers: a struct that holds no value, one value or an array of values
 * behind one enumerable and equatable face, and a dictionary that also keeps its values in a list
 * so they can be read back by position. The struct's enumerator walks the single item once, or
 * delegates to an enumerator obtained from a holxl view over the array. The dictionary writes
 * every change to both its inner Dictionary and its value list, and its Count is taken from that
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
namespace jalleza
{
	/// <summary>
	/// The kind field decides which of array or single is meaningful; constructors zero the whole
	/// struct first, so the unused field stays at its default.
	/// </summary>
	internal struct OneOrMany<T> : IEquatable<OneOrMany<T>>, IEnumerable<T>, IEnumerable
	{
		/// <summary>
		/// Reset is not supported, so a fresh enumerator must be taken for each pass.
		/// </summary>
		public struct Enumerator : IEnumerator<T>, IDisposable, IEnumerator
		{
			[hzafr]
			private OneOrMany<T> owner;
			[hzafr]
			private holxl<T>.ltgne arrayEnumerator;
			[hzafr]
			private bool finished;
			public Enumerator(OneOrMany<T> parent)
			{
				owner = parent;
				// An array enumerator is fetched only for array-backed instances; for the
				// single-item kind the default holxl enumerator is kept and never advanced.
				arrayEnumerator = ((!parent.IsArray) ? default(holxl<T>.ltgne) : parent.ItemsView.gqswt());
				// Starting as finished makes MoveNext return false at once for empty values,
				// including a zero-length array.
				finished = parent.IsEmpty;
			}
			public void Dispose()
			{
				arrayEnumerator.Dispose();
			}
			public bool MoveNext()
			{
				if (finished)
				{
					return false;
				}
				if (!owner.IsOneItem)
				{
					bool result = arrayEnumerator.MoveNext();
					finished = !result;
					return result;
				}
				// A single item is yielded exactly once: the first call returns true and marks the
				// walk finished, so the second returns false.
				finished = true;
				return true;
			}
			public void Reset()
			{
				throw new InvalidOperationException();
			}
			public T Current
			{
				get
				{
					// Current throws on an empty owner. For the single-item kind it returns the
					// item even before MoveNext is called.
					if (!owner.IsEmpty)
					{
						if (!owner.IsOneItem)
						{
							return arrayEnumerator.Current;
						}
						return owner.OneItem;
					}
					throw new InvalidOperationException();
				}
			}
			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}
		}
		[hzafr]
		private T[] array;
		[hzafr]
		private T single;
		[hzafr]
		private zaakl kind;
		public bool IsOneItem
		{
			get
			{
				return kind == zaakl.eankj;
			}
		}
		public bool IsArray
		{
			get
			{
				return kind == zaakl.vceoi;
			}
		}
		public bool IsEmpty
		{
			get
			{
				// A zero-length array counts as empty: new OneOrMany<int>(new int[0]) has Count 0,
				// so IsEmpty is true even though IsArray is also true.
				return kind == zaakl.ulzen || Count == 0;
			}
		}
		public T OneItem
		{
			get
			{
				return single;
			}
		}
		public T[] ItemArray
		{
			get
			{
				return array;
			}
		}
		public int Count
		{
			get
			{
				// Any kind value outside the three handled cases throws
				// ArgumentOutOfRangeException.
				switch (kind)
				{
				case zaakl.ulzen:
					return 0;
				case zaakl.eankj:
					return 1;
				case zaakl.vceoi:
					return array.Length;
				default:
					throw new ArgumentOutOfRangeException();
				}
			}
		}
		public holxl<T> ItemsView
		{
			get
			{
				return new holxl<T>(ItemArray);
			}
		}
		public T this[int index]
		{
			get
			{
				// For the single-item kind only index 0 is valid; array indexes are checked by the
				// array itself.
				if (IsEmpty)
				{
					throw new IndexOutOfRangeException("index");
				}
				if (IsOneItem)
				{
					if (index != 0)
					{
						throw new IndexOutOfRangeException("index");
					}
					return single;
				}
				return array[index];
			}
		}
		public OneOrMany(T oneItem)
		{
			// Resetting to default first clears array and single, which Equals and GetHashCode
			// both compare.
			this = default(OneOrMany<T>);
			single = oneItem;
			kind = zaakl.eankj;
		}
		public OneOrMany(T[] items)
		{
			this = default(OneOrMany<T>);
			array = items;
			kind = zaakl.vceoi;
		}
		public static implicit operator OneOrMany<T>(T oneItem)
		{
			return new OneOrMany<T>(oneItem);
		}
		public static implicit operator OneOrMany<T>(T[] items)
		{
			// A null array is not wrapped; the value comes from taqau.glutd instead.
			if (items == null)
			{
				return taqau.glutd<T>();
			}
			return new OneOrMany<T>(items);
		}
		public static implicit operator OneOrMany<T>(holxl<T> itemsView)
		{
			return new OneOrMany<T>(itemsView.rbpmn());
		}
		public static explicit operator T(OneOrMany<T> oneItemOrArray)
		{
			// Returns single without checking kind, so an array-backed instance yields default(T).
			return oneItemOrArray.OneItem;
		}
		public static explicit operator T[](OneOrMany<T> oneItemOrArray)
		{
			return oneItemOrArray.ItemArray;
		}
		public static explicit operator holxl<T>(OneOrMany<T> oneItemOrArray)
		{
			return (holxl<T>)oneItemOrArray.ItemArray;
		}
		public bool Equals(OneOrMany<T> other)
		{
			// Two empty values are equal whatever their kind, so a zero-length array equals any
			// other empty instance. Otherwise arrays are compared by reference through
			// object.Equals, single by the default comparer, and then kind must match.
			if (!IsEmpty || !other.IsEmpty)
			{
				if (Equals(array, other.array) && EqualityComparer<T>.Default.Equals(single, other.single))
				{
					return kind == other.kind;
				}
				return false;
			}
			return true;
		}
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return GetEnumerator();
		}
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is OneOrMany<T>))
			{
				return false;
			}
			return Equals((OneOrMany<T>)obj);
		}
		public override int GetHashCode()
		{
			// Empty values hash to 0 to agree with Equals treating all empties as equal. The array
			// reference hash is mixed with the item hash and the kind byte using the multiplier
			// 397.
			if (IsEmpty)
			{
				return 0;
			}
			return ((((array == null) ? 0 : array.GetHashCode()) * 397) ^ EqualityComparer<T>.Default.GetHashCode(single)) * 397 ^ (byte)kind;
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
	/// <summary>
	/// Keeps a Dictionary for key lookups and a parallel list of values in insertion order. Every
	/// mutator must update both, since Count reads the list and GetValueAt indexes it.
	/// </summary>
	internal class IndexedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable, IDictionary, ICollection
	{
		internal struct ValueList : IEnumerable<TValue>, IEnumerable
		{
			[hzafr]
			private List<TValue> values;
			public ValueList(List<TValue> values)
			{
				this.values = values;
			}
			public List<TValue>.Enumerator GetEnumerator()
			{
				return values.GetEnumerator();
			}
			IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
			{
				return GetEnumerator();
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
		private const int DefaultCapacity = 16;
		protected readonly Dictionary<TKey, TValue> inner;
		/// <summary>
		/// Values only, in the order they were added; keys are not stored here, so positions are
		/// mapped back to entries by value equality.
		/// </summary>
		protected readonly List<TValue> orderedValues;
		void IDictionary.Remove(object key)
		{
			Remove((TKey)key);
		}
		object IDictionary.this[object key]
		{
			get
			{
				return ((IDictionary)inner)[key];
			}
			set
			{
				// If the lookup result reports no existing entry, the value is appended. Otherwise
				// the old value returned by iwipu is found with IndexOf and overwritten in place,
				// so the position is kept.
				fgfsd<TValue> existing = hpgxy.klroj<TKey, TValue>(inner, (TKey)key);
				if (!existing.hzeyb)
				{
					orderedValues.Add((TValue)value);
				}
				else
				{
					int index = orderedValues.IndexOf(existing.iwipu());
					orderedValues[index] = (TValue)value;
				}
				((IDictionary)inner)[key] = value;
			}
		}
		private Dictionary<TKey, TValue>.Enumerator GetDictionaryEnumerator()
		{
			return inner.GetEnumerator();
		}
		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			// Enumeration comes from the inner Dictionary, not the ordered list, so its order is
			// the Dictionary's; use GetOrderedValues for list order.
			return GetDictionaryEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)inner).GetEnumerator();
		}
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)inner).Add(item);
			// Added to the Dictionary first, so a duplicate key throws before the list is touched.
			orderedValues.Add(item.Value);
		}
		bool IDictionary.Contains(object key)
		{
			return ((IDictionary)inner).Contains(key);
		}
		void IDictionary.Add(object key, object value)
		{
			((IDictionary)inner).Add(key, value);
			orderedValues.Add((TValue)value);
		}
		public void Clear()
		{
			inner.Clear();
			orderedValues.Clear();
		}
		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			return ((IDictionary)inner).GetEnumerator();
		}
		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)inner).Contains(item);
		}
		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)inner).CopyTo(array, arrayIndex);
		}
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			bool removed = ((ICollection<KeyValuePair<TKey, TValue>>)inner).Remove(item);
			if (removed)
			{
				// Only the first list element equal to the removed value is dropped.
				orderedValues.Remove(item.Value);
			}
			return removed;
		}
		void ICollection.CopyTo(Array array, int index)
		{
			((ICollection)inner).CopyTo(array, index);
		}
		public int Count
		{
			get
			{
				// Comes from the list, so it relies on the list and the Dictionary being kept in
				// step.
				return orderedValues.Count;
			}
		}
		object ICollection.SyncRoot
		{
			get
			{
				return ((ICollection)inner).SyncRoot;
			}
		}
		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}
		ICollection IDictionary.Values
		{
			get
			{
				return ((IDictionary)inner).Values;
			}
		}
		bool IDictionary.IsReadOnly
		{
			get
			{
				return InnerIsReadOnly;
			}
		}
		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
		{
			get
			{
				return InnerIsReadOnly;
			}
		}
		bool IDictionary.IsFixedSize
		{
			get
			{
				return ((IDictionary)inner).IsFixedSize;
			}
		}
		private bool InnerIsReadOnly
		{
			get
			{
				return ((ICollection<KeyValuePair<TKey, TValue>>)inner).IsReadOnly;
			}
		}
		public bool ContainsKey(TKey key)
		{
			return inner.ContainsKey(key);
		}
		public void Add(TKey key, TValue value)
		{
			inner.Add(key, value);
			orderedValues.Add(value);
		}
		public bool Remove(TKey key)
		{
			fgfsd<TValue> existing = hpgxy.klroj<TKey, TValue>(inner, key);
			// When the lookup reports wvusl nothing is removed. Otherwise the key leaves the
			// Dictionary, and the returned result is whether the old value was found and removed
			// from the list.
			if (existing.wvusl)
			{
				return false;
			}
			inner.Remove(key);
			return orderedValues.Remove(existing.iwipu());
		}
		public bool TryGetValue(TKey key, out TValue value)
		{
			return inner.TryGetValue(key, out value);
		}
		public TValue this[TKey key]
		{
			get
			{
				return inner[key];
			}
			set
			{
				fgfsd<TValue> existing = hpgxy.klroj<TKey, TValue>(inner, key);
				if (!existing.hzeyb)
				{
					orderedValues.Add(value);
				}
				else
				{
					// IndexOf finds the first list element equal to the old value, which is the
					// slot replaced.
					int index = orderedValues.IndexOf(existing.iwipu());
					orderedValues[index] = value;
				}
				inner[key] = value;
			}
		}
		public ICollection<TKey> Keys
		{
			get
			{
				return inner.Keys;
			}
		}
		ICollection IDictionary.Keys
		{
			get
			{
				return ((IDictionary)inner).Keys;
			}
		}
		public ICollection<TValue> Values
		{
			get
			{
				return inner.Values;
			}
		}
		public TValue GetValueAt(int index)
		{
			return orderedValues[index];
		}
		public IndexedDictionary()
			: this(16, (IEqualityComparer<TKey>)EqualityComparer<TKey>.Default)
		{
		}
		public IndexedDictionary(IDictionary<TKey, TValue> dictionary)
			: this(dictionary, (IEqualityComparer<TKey>)EqualityComparer<TKey>.Default)
		{
		}
		public IndexedDictionary(int capacity)
			: this(capacity, (IEqualityComparer<TKey>)EqualityComparer<TKey>.Default)
		{
		}
		private IndexedDictionary(IEqualityComparer<TKey> comparer)
			: this(16, comparer)
		{
		}
		private IndexedDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
		{
			// The list is filled in the source dictionary's enumeration order, which becomes the
			// positional order used by GetValueAt.
			inner = new Dictionary<TKey, TValue>(dictionary, comparer);
			orderedValues = new List<TValue>(dictionary.Count);
			using (IEnumerator<KeyValuePair<TKey, TValue>> enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<TKey, TValue> current = enumerator.Current;
					orderedValues.Add(current.Value);
				}
			}
		}
		private IndexedDictionary(int capacity, IEqualityComparer<TKey> comparer)
		{
			inner = new Dictionary<TKey, TValue>(capacity, comparer);
			// Both stores are sized to the same capacity, 16 when the parameterless constructor is
			// used.
			orderedValues = new List<TValue>(capacity);
		}
		public ValueList GetOrderedValues()
		{
			// Wraps the live list without copying, so later changes to the dictionary show through
			// the returned value.
			return new ValueList(orderedValues);
		}
	}
}
