using System;

namespace jalleza
{
	/// <summary>
	/// A structure representing a pseudorandom key (PRK).
	/// </summary>
	internal struct PseudoRandomKey : IEquatable<PseudoRandomKey>
	{
		const string InvalidObject = "Object is not valid (PseudoRandomKey).";

		[hzafr]
		holxl<byte> m_key;

		[hzafr]
		bool m_isInitialized;

		/// <summary>
		/// Initializes a new instance of the <see cref="PseudoRandomKey"/> struct.
		/// </summary>
		/// <param name="key">Key material.</param>
		public PseudoRandomKey(holxl<byte> key)
		{
			if (key.ljzfm)
				throw new ArgumentException(nameof(key));

			m_key = key;

			m_isInitialized = true;
		}

		/// <summary>
		/// Gets the key.
		/// </summary>
		public holxl<byte> Key => m_key;

		/// <summary>
		/// Gets a value that indicates whether this instance has been initialized (i.e. the value was explicitly set by constructor).
		/// </summary>
		public bool IsInitialized => m_isInitialized;

		/// <summary>
		/// Checks that this object is valid. Throws an exception otherwise.
		/// </summary>
		public void Check()
		{
			// Only the constructor sets m_isInitialized. Check therefore throws for
			// default(PseudoRandomKey) and passes for any constructed instance.
			if (!m_isInitialized)
				throw new InvalidOperationException(InvalidObject);
		}

		/// <inheritdoc/>
		public bool Equals(PseudoRandomKey other)
		{
			// Equality looks at Key alone, so m_isInitialized plays no part.
			return Key.Equals(other.Key);
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return (obj == null) ? false : (obj is PseudoRandomKey) && Equals((PseudoRandomKey)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		/// <summary>Gets the key material which can be used as a source of entropy for other keyed algorithms.</summary>
		/// <param name="prk">An instance of <see cref="PseudoRandomKey"/>.</param>
		public static implicit operator holxl<byte>(PseudoRandomKey prk)
		{
			// The conversion performs no Check, so a default instance yields its default m_key.
			return prk.Key;
		}
	}
}
