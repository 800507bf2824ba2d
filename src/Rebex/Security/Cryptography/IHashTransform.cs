using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// An incremental hash or HMAC: data is fed with Process, GetHash returns the value and starts
	/// over.
	/// </summary>
	public interface IHashTransform : IDisposable
	{
		/// <summary>
		/// Size of the hash value in bits.
		/// </summary>
		int HashSize { get; }

		void Process(byte[] buffer, int offset, int count);

		byte[] GetHash();

		void Reset();
	}
}
