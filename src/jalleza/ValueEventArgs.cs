namespace jalleza
{
	/// <summary>
	/// Event arguments carrying a single value.
	/// </summary>
	/// <typeparam name="T">Type of the carried value.</typeparam>
	internal class ValueEventArgs<T> : System.EventArgs
	{
		private readonly T _value;

		public T lqysc
		{
			get { return _value; }
		}

		public ValueEventArgs(T value)
		{
			// Stored once at construction, so every handler reading lqysc sees the same instance.
			_value = value;
		}
	}
}
