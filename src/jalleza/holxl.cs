using System;

namespace jalleza
{
	/// <summary>
	/// A view of a range of an array: gaobb is the array, lcqmj the offset of the first item and
	/// kgqrq the number of items. The items are not copied.
	/// </summary>
	internal struct holxl<T>
	{
		public static readonly holxl<T> oyfgx = new holxl<T>(new T[0]);

		private readonly T[] array;
		private readonly int offset;
		private readonly int count;

		public holxl(T[] array)
			: this(array, 0, array == null ? 0 : array.Length)
		{
		}

		public holxl(T[] array, int offset, int count)
		{
			if (array == null ? (offset != 0 || count != 0) : (offset < 0 || count < 0 || offset > array.Length - count))
				throw new ArgumentOutOfRangeException("count");
			this.array = array;
			this.offset = offset;
			this.count = count;
		}

		public T[] gaobb { get { return array; } }

		public int lcqmj { get { return offset; } }

		public int kgqrq { get { return count; } }

		public bool ljzfm { get { return count == 0; } }

		public T this[int index]
		{
			get
			{
				if ((uint)index >= (uint)count)
					throw new ArgumentOutOfRangeException("index");
				return array[offset + index];
			}
		}

		/// <summary>
		/// Returns the part that starts at start and holds length items.
		/// </summary>
		public holxl<T> vodjp(int start, int length)
		{
			if (start < 0 || length < 0 || start > count - length)
				throw new ArgumentOutOfRangeException("length");
			return new holxl<T>(array, offset + start, length);
		}

		/// <summary>
		/// Copies the items into a new array.
		/// </summary>
		public T[] rbpmn()
		{
			T[] result = new T[count];
			if (count > 0)
				Array.Copy(array, offset, result, 0, count);
			return result;
		}

		public static implicit operator holxl<T>(T[] array)
		{
			return new holxl<T>(array);
		}
	}
}
