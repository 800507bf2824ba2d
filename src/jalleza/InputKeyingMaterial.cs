using System;

namespace jalleza
{
	/// <summary>
	/// A structure representing input keying material (IKM).
	/// </summary>
	internal struct InputKeyingMaterial : IEquatable<InputKeyingMaterial>
	{
		[hzafr]
		bool m_isInitialized;

		[hzafr]
		holxl<byte> m_key;

		/// <summary>
		/// Initializes a new instance of the <see cref="InputKeyingMaterial"/> struct.
		/// </summary>
		/// <param name="key">Key material.</param>
		public InputKeyingMaterial(holxl<byte> key)
		{
			if (key.ljzfm)
				throw new ArgumentNullException(nameof(key));

			m_key = key;
			// IsInitialized is true only for instances built by this constructor.
			// default(InputKeyingMaterial) leaves it false and m_key at its default value.
			m_isInitialized = true;
		}

		/// <summary>
		/// Gets a value that indicates whether this instance has been initialized (i.e. the value was explicitly set by constructor).
		/// </summary>
		public bool IsInitialized => m_isInitialized;

		/// <summary>
		/// Gets a key.
		/// </summary>
		public holxl<byte> Key => m_key;

		/// <inheritdoc/>
		public bool Equals(InputKeyingMaterial other)
		{
			// Equality and hashing use only Key, so m_isInitialized takes no part.
			return Key.Equals(other.Key);
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return (obj == null) ? false : (obj is InputKeyingMaterial) && Equals((InputKeyingMaterial)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		/// <summary>Gets the key material which can be used as a source of entropy for other keyed algorithms.</summary>
		/// <param name="ikm">An instance of <see cref="InputKeyingMaterial"/>.</param>
		public static implicit operator holxl<byte>(InputKeyingMaterial ikm)
		{
			return ikm.Key;
		}
	}
}
