using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace jalleza
{
	
	/// <summary>
	/// A light (stack allocated) List.
	/// Preferred over System.Collections.Generic.List because it supports allocators.
	/// </summary>
	internal struct ljkvq<T0, T1> : IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable
		where T1 : struct, mrdhk<T0>
	{
		
		
		/// <summary>
		/// Default initial capacity for the internal storage.
		/// </summary>
		public const int oautp = 8;
		
		private const int UninitializedCapacity = -1; 
		private const int NotFoundIndex = -1; 
		
		private const string UninitializedMessage = "LightList is uninitialized (default instance of a struct).";
		private const string InvalidRangeMessage = "Invalid range in LightList.";
		private const string CannotGrowMessage = "Cannot grow storage due to the 'shared' ownership of the current storage.";
		
		private T0[] _items;	
		private int _capacity; int _count;
		private aipkh _ownership;
		private bool _initialized;
		
		
		public ljkvq(int capacity)
		{
			if (capacity < 0)
			{
				throw new ArgumentOutOfRangeException("capacity");
			}
			
			// _capacity is set to -1 so that fhnrc(0) still calls Grow and allocates the minimum
			// of 8 slots.
			_capacity = -1; _count = 0; _items = null;
			_ownership = aipkh.yuyug; _initialized = true;
			
			this.fhnrc(capacity);
		}
		
		
		/// <summary>
		/// Constructs a resizable list with pre-allocated storage.
		/// </summary>
		/// <param name="preAllocatedStorage">Pre-allocated provided as List storage.</param> 
		/// <param name="preallocatedStorageOwnershipType">
		/// Custom storage ownership type (used for length-changing operations).</param>
		public ljkvq(holxl<T0> preAllocatedStorage, 
			aipkh preallocatedStorageOwnershipType = aipkh.aecci)
		{
			// The list starts with a count of zero, and existing content in the provided storage
			// is treated as free slots.
			_items = preAllocatedStorage.rbpmn();
			
			_capacity = _items.Length;
			_count = 0;
			_ownership = preallocatedStorageOwnershipType;
			
			_initialized = true;
		}
		
		/// <summary>
		/// The given array becomes the storage without being copied, and every slot counts as a
		/// live element.
		/// </summary>
		private ljkvq(T0[] rangeList)
		{	
			_items = rangeList;
			
			_capacity = rangeList.Length;
			_count = rangeList.Length;
			_ownership = aipkh.yuyug;
			
			_initialized = true;
		}
		
		/// <summary>
		/// The size in number of elements, of the internally allocated backing store.
		/// </summary>
		public int umszl
		{
			get { return _capacity; }
		}
		
		/// <summary>
		/// The count of actually meaningful logical elements in the internally backing store. 
		/// </summary>
		public int vrngr
		{
			get { return _count; }
		}
		
		public bool lvjst
		{
			get { return !_initialized; }
		}
		
		/// <summary>
		/// Provides the containment information about the internal backing store.
		/// </summary>
		public aipkh tlkdd
		{
			get { return _ownership; }
		}
		
		public T0 this[int index] 
		{
			get 
			{
				CheckIndex(index);
				return _items[index];
			}
			set 
			{
				CheckIndex(index);
				_items[index] = value;
			}
		}
		
		
		/// <summary>
		/// Adds an item to the end of the list.
		/// </summary>
		/// <param name="item">The item to be added to the list.</param>
		public void jcgbv(T0 item)
		{
			EnsureSpareSlot();
			_items[_count++] = item;
		}
		
		/// <summary>
		/// Adds the elements of the IEnumerable to the end of the list - in enumeration order.
		/// </summary>
		public void ctcxh(IEnumerable<T0> items)
		{
			if (items == null) 
			{ 
				throw new ArgumentNullException("items"); 
			}
			
			foreach (T0 item in items)
			{
				jcgbv(item);
			}
		}
		
		/// <summary>
		/// Appends the content of the span.
		/// </summary>
		public void lwqdv(holxl<T0> items)
		{
			if (items == (holxl<T0>)(T0[])null) 
			{ 
				throw new ArgumentNullException("items"); 
			}
			
			// Storage is sized exactly to the new total before the copy. Doubling is not used
			// here.
			int capacity = _count + items.kgqrq;
			
			this.fhnrc(capacity);
			items.mkxpz(fzfnn.yfphi<T0>(_items, _count));
			
			// commit new 'count'
			_count += items.kgqrq;
		}
		
		public int gyuxy(T0 item)
		{
			return firqy(0, _count, item, null);
		}
		
		public int bxgyg(T0 item, IComparer<T0> comparer)
		{
			return firqy(0, _count, item, comparer);
		}
		
		public int firqy(int index, int count, T0 item, IComparer<T0> comparer)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (index + count > _count)
			{
				throw new ArgumentException(InvalidRangeMessage);
			}
			
			IComparer<T0> effectiveComparer = comparer;
			// A null comparer falls back to Comparer<T0>.Default.
			if (comparer == null)
			{
				effectiveComparer = Comparer<T0>.Default;
			}
			
			// Array.BinarySearch needs the range to be sorted by the same comparer. When the item
			// is not found, it returns the bitwise complement of the insertion point.
			return Array.BinarySearch(_items, index, count, item, effectiveComparer);
		}
		
		/// <summary>
		/// Trivial zapping of memory, then 'empty' in the list-sense as well.
		/// </summary>
		public void egneg()
		{
			// The whole backing array is cleared, not just the live part, so values past the count
			// are also dropped.
			Array.Clear(_items, 0, _items.Length);
			_count = 0;
		}
		
		public bool wlwcv(T0 item)
		{
			// Only the live elements up to the count are searched, not every slot of the backing
			// array.
			return Array.IndexOf(_items, item, 0, _count) > -1;
		}
		
		public void gymhq(T0[] array)
		{
			htnpy(array, 0);
		}
		
		public void htnpy(T0[] array, int arrayIndex)
		{
			sttry(0, array, arrayIndex, _count);
		}
		
		public void sttry(int index, T0[] array, int arrayIndex, int count)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (arrayIndex < 0)
			{
				throw new ArgumentOutOfRangeException("arrayIndex");
			}
			// On an empty list index 0 is accepted, so that copying zero items succeeds.
			if (index > _count - 1 && _count != 0)
			{
				throw new ArgumentException("index");
			}
			if (index + count > _count)
			{
				throw new ArgumentException("index + count");
			}
			
			Array.Copy(_items, index, array, arrayIndex, count);
		}
		
		/// <summary>
		/// Grows the internal storage to hold at least the given number of elements.
		/// </summary>
		/// <param name="capacity">The required capacity.</param>
		/// <returns>The resulting capacity.</returns>
		public int fhnrc(int capacity)
		{
			if (_capacity < capacity)
			{
				Grow(capacity);
			}
			
			return _capacity;
		}
		
		/// <summary>
		/// Returns an enumerator over the list.
		/// </summary>
		public ljkvq<T0, T1>.fwanh hyaxs()
		{
			return new ljkvq<T0, T1>.fwanh(_items, _count);
		}
		
		/// <summary>
		/// Constructs a new list from a range of the current one.
		/// </summary>
		public ljkvq<T0, T1> disiz(int index, int count)
		{
			// The range is copied by xpgwk, so the new list does not share storage with this one.
			return new ljkvq<T0, T1>(fzfnn.afxsu(_items, index, count).xpgwk());
		}
		
		public int bvjac(T0 item)
		{
			return dtmkt(item, 0);
		}
		
		public int dtmkt(T0 item, int index)
		{
			return lekrh(item, index, _count - index);
		}
		
		public int lekrh(T0 item, int index, int count)
		{
			// Only the upper bound is checked here. Negative values are left for Array.IndexOf to
			// reject.
			if (index + count > _count)
			{
				throw new ArgumentOutOfRangeException("index + count");
			}
				
			return Array.IndexOf(_items, item, index, count);
		}
		
		public void ixzhs(int index, T0 item)
		{	
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			else if (index > _count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			else if (index == _count)
			{
				jcgbv(item);
				return;
			}
			
			EnsureSpareSlot();
			
			// The tail is moved right by one before the new item is written. EnsureSpareSlot above
			// makes sure slot _count exists.
			Array.Copy(_items, index, _items, index + 1, _count - index);
			_count++;
			
			_items[index] = item;
		}
		
		public void mjqvy(int index, IEnumerable<T0> collection)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			else if (index > _count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			
			// Count() may enumerate the collection once here and again in the loop below, so the
			// collection must give the same items both times.
			int count = collection.Count();
			if (count == 0)
			{
				return;
			}
			
			this.fhnrc(_count + count);
			
			// Items from the insertion point onward are moved right by count first, to open a gap
			// of count slots. Array.Copy handles the overlapping ranges.
			Array.Copy(_items, index, _items, index + count, _count - index);
			
			var position = index;
			foreach (var item in collection)
			{
				_items[position++] = item;
			}
			
			_count += count;
		}
		
		public int xdfeo(T0 item)
		{
			// This searches backward from the last element across all _count elements. On an empty
			// list vulki returns -1 before validating.
			return vulki(item, _count - 1, _count);
		}
		
		public int ltumr(T0 item, int index)
		{
			// The count is index + 1, so the search runs from index back to element 0.
			return vulki(item, index, index + 1);
		}
		
		// this method duplicates a confusing part of the API. Array.LastIndexOf, to be exact,
		// takes the index of the last element, and the COUNT. strange. so we will match the same
		// odd API here. after all, this is a LastIndexOf, so its easy to forget that the last 
		// argument is a count and not an ending index.
		public int vulki(T0 item, int index, int count)
		{
			if (_count == 0)
			{
				return -1;
			}
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			// Array.LastIndexOf scans count elements ending at index, so count may not reach past
			// element 0. For example, index 2 allows a count of at most 3.
			if (count > index + 1)
			{
				throw new ArgumentOutOfRangeException("count, index");
			}
			
			return Array.LastIndexOf(_items, item, index, count);
		}
		
		public bool feeep(T0 item)
		{
			var num = this.bvjac(item);
			if (num == -1)
			{
				return false;
			}
			
			this.dhbov(num);
			return true;
		}
		
		public void dhbov(int index)
		{
			if (index < 0 || index >= _count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			
			// Removing the last element only decrements the count, so the old value stays in that
			// slot.
			if (index == _count - 1)
			{
				// last element
				_count--;
				return;
			}
			
			Array.Copy(
				sourceArray: _items, 
				sourceIndex: index + 1, 
				destinationArray: _items, 
				destinationIndex: index, 
				length: _count - index - 1);
			
			_count--;
		}
		
		public void zuktr(int index, int count)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (index + count > _count)
			{
				throw new ArgumentException(InvalidRangeMessage);
			}
			
			// The removed range is cleared before the tail moves down. The slots freed at the end
			// are not cleared, so they keep their old references.
			Array.Clear(_items, index, count);
			Array.Copy(
				sourceArray: _items, 
				sourceIndex: index + count, 
				destinationArray: _items, 
				destinationIndex: index, 
				length: _count - index - count);
			
			_count -= count;
		}
		
		public void qjtsh()
		{
			Array.Reverse(_items, 0, _count);
		}
		
		public void glujp(int index, int count)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (index + count > _count)
			{
				throw new ArgumentException("index + count");
			}
			
			Array.Reverse(_items, index, count);
		}
		
		public void lbwil(int index, int count, IComparer<T0> comparer)
		{
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException("count");
			}
			if (index + count > _count)
			{
				throw new ArgumentException("index + count");
			}
			
			Array.Sort(_items, index, count, comparer);
		}
		
		public void zehhw(IComparer<T0> comparer)
		{
			Array.Sort(_items, 0, _count, comparer);
		}
		
		public void gkkdw()
		{
			Array.Sort(_items, 0, _count);
		}
		
		public void fiand()
		{
		}
		
		public holxl<T0> euubn()
		{
			return (holxl<T0>)_items;
		}
		
		public holxl<T0> qzkkl()
		{
			return (holxl<T0>)_items;
		}
		
		public holxl<T0> fxlwb()
		{
			if (_items != null)
			{
				return ovqlj(0, _count);
			}
			
			return holxl<T0>.oyfgx;
		}
		
		public holxl<T0> besou()
		{
			return fxlwb();
		}
		
		/// <summary>
		/// The list gives up its array without releasing it. The caller then owns the storage, and
		/// the list is left empty with zero capacity.
		/// </summary>
		public holxl<T0> nddib()
		{
			var span = _items;
			
			_items = null;
			_capacity = 0;
			_count = 0;
			_ownership = aipkh.yuyug;
			
			return (holxl<T0>)span;
		}
		
		/// <summary>
		/// Zeroes the accesor to the inner resource, unless the storage is shared.
		/// </summary>
		/// <returns>
		/// True if the internal storage was deallocated,
		///		false if it was left in place.
		/// </returns>
		public bool neewz()
		{
			var dealloc = _items;
			
			// Storage with the aecci ownership type is left untouched and false is returned. The
			// list keeps its items and count.
			if (_ownership == aipkh.aecci)
			{
				return false;
			}
			
			_items = null;
			_count = 0;
			_capacity = 0;
			
			ljkvq<T0, T1>.Release(dealloc);
			
			return true;
		}
		
		public holxl<T0> cwjhj(int index)
		{
			return fzfnn.afxsu(_items, index, _count - index);
		}
		
		/// <summary>
		/// Provides the logically saved segment out of a chunk of list elements.
		/// </summary>
		/// <param name="offset">The logical start of the element range.</param>
		/// <param name="count">The number of elements in the range.</param>
		public holxl<T0> ovqlj(int offset, int count)
		{
			if ((offset + count) > _count)
			{
				throw new ArgumentException("offset + count");
			}
			
			return fzfnn.afxsu(_items, offset, count);
		}
		/// <summary>
		/// Creates a new sequental array with the logically saved content.
		/// </summary>
		public T0[] etcji()
		{
			return ovqlj(0, _count).xpgwk();
		}
		
		/// <summary>
		/// The copy is taken before the storage is released, so the returned array stays valid even
		/// when the release succeeds.
		/// </summary>
		public T0[] eqyxm()
		{
			var span = etcji();
			neewz();
			
			return span;
		}
		
		public List<T0> deumo()
		{
			return new List<T0>(ovqlj(0, _count));
		}
		
		/// <summary>
		/// Visualizable representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return apdrl.vhwvm("LightList<T, TAllocator> - Capacity: {0}, Count: {1}, InnerSpanOwnerShipType: {2}",
				umszl,
				vrngr,
				tlkdd);
		}
		
		
		/// <summary>
		/// Single element advancing enumerator.
		/// </summary>
		public struct fwanh : IEnumerator<T0>, IDisposable, IEnumerator
		{
			private const int BeforeStart = -1; 
			
			[hzafr]
			private T0[] _storage;
			[hzafr]
			private int _count; private int _position;
			
			public fwanh(T0[] storage, int count)
			{
				_storage = storage;
				// The position starts before the first element, so the first MoveNext moves it to
				// 0.
				_position = -1;
				
				_count = count;
			}
			
			public bool MoveNext()
			{
				_position++;
				
				// The snapshot count is fixed when the enumerator is made, so changes to the list
				// afterward are not seen and do not throw.
				return _position < _count;
			}
			
			public void Reset()
			{
				throw new NotSupportedException();
			}
			
			public T0 Current 
			{
				get { return _storage[_position]; }
			}
			
			object IEnumerator.Current 
			{
				get { return Current; }
			}

			public void Dispose()
			{
				// * nothing to do
			}
		}

		bool ICollection<T0>.IsReadOnly 
		{
			get { return false; }
		}

		int ICollection<T0>.Count 
		{
			get { return vrngr; }
		}

		bool ICollection<T0>.Remove(T0 item)
		{
			return feeep(item);
		}

		void ICollection<T0>.CopyTo(T0[] array, int arrayIndex)
		{
			htnpy(array, arrayIndex);
		}

		bool ICollection<T0>.Contains(T0 item)
		{
			return wlwcv(item);
		}

		void ICollection<T0>.Clear()
		{
			egneg();
		}

		void ICollection<T0>.Add(T0 item)
		{
			jcgbv(item);
		}

		int IList<T0>.IndexOf(T0 item)
		{
			return bvjac(item);
		}

		void IList<T0>.Insert(int index, T0 item)
		{
			ixzhs(index, item);
		}

		void IList<T0>.RemoveAt(int index)
		{
			dhbov(index);
		}

		T0 IList<T0>.this[int index] 
		{ 
			get { return this[index]; } 
			set { this[index] = value; }
		}

		IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
		{
			return hyaxs();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return hyaxs();
		}

		private void CheckIndex(int index)
		{
			// Valid indexes run from 0 to count - 1. Slots beyond the count are capacity, not
			// elements.
			if (index < 0 || index > _count - 1)
			{
				throw new IndexOutOfRangeException("index");
			}
		}
		
		private void EnsureSpareSlot()
		{
			if (_count == _capacity)
			{
				// Doubling from a count of zero gives zero, so Grow's floor of 8 is what lets an
				// empty list take its first item.
				Grow(_capacity << 1);
			}
		}
		
		private void Grow(int capacity)
		{
			// Storage with the aecci ownership type has a fixed length, so any operation that must
			// grow it throws instead.
			if (_ownership == aipkh.aecci)
			{
				throw new InvalidOperationException(CannotGrowMessage);
			}

			// Requests below 8 are raised to 8, for example fhnrc(3) on a new list still allocates
			// 8 slots.
			var size = Math.Max(capacity, 8);
			
			var allocator = default(T1);			

			var storage = allocator.skfro(size).xiwny;

			// Old storage is released only when it held items, so an empty array that is replaced
			// is never passed to the allocator.
			if (_items != null && _count > 0)
			{
				Array.Copy(sourceArray: _items, destinationArray: storage, length: _count);
				
				ljkvq<T0, T1>.Release(_items);
			}
			
			_items = storage;
			// Capacity is taken from the allocator's array length, which may be larger than the
			// size that was asked for.
			_capacity = _items.Length;
		}
		
		private static void Release(T0[] storage)
		{
			var allocator = default(T1);
			
			allocator.jzwqr(new jgrjx<T0>((holxl<T0>)storage, storage));
		}
		
		[Conditional("DEBUG")]
		private void AssertInitialized()
		{
			if (!_initialized)
			{
				throw new InvalidOperationException(UninitializedMessage);
			}
		}
	}
	
}
