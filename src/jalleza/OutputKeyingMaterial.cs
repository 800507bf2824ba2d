using System;

namespace jalleza
{
	/// <summary>
	/// A structure representing output keying material (OKM).
	/// </summary>
	internal struct OutputKeyingMaterial : IEquatable<OutputKeyingMaterial>
	{
		[hzafr]
		holxl<byte> m_key;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutputKeyingMaterial"/> struct.
		/// </summary>
		/// <param name="key">Key material.</param>
		public OutputKeyingMaterial(holxl<byte> key)
		{
			// Construction rejects key material whose ljzfm is set. A
			// default(OutputKeyingMaterial) skips this check and carries m_key's default value.
			if (key.ljzfm)
				throw new ArgumentNullException(nameof(key));

			m_key = key;
		}

		/// <summary>
		/// Gets a key.
		/// </summary>
		public holxl<byte> Key => m_key;

		/// <inheritdoc/>
		public bool Equals(OutputKeyingMaterial other)
		{
			// Equality and the hash code both follow Key alone, which keeps them consistent.
			return Key.Equals(other.Key);
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return (obj == null) ? false : (obj is OutputKeyingMaterial) && Equals((OutputKeyingMaterial)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		/// <summary>Gets the output key material.</summary>
		/// <param name="ikm">An instance of <see cref="OutputKeyingMaterial"/>.</param>
		public static implicit operator holxl<byte>(OutputKeyingMaterial ikm)
		{
			return ikm.Key;
		}
	}
}
