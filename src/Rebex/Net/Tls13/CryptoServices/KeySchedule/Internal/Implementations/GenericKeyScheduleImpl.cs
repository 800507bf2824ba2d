/*
 * Computes and checks Finished verify data for both TLS 1.3 endpoints. Each public method first
 * refuses to run after Dispose. It then rejects a base key that is missing or empty, and an empty
 * transcript hash. It derives the expected value through HkdfKeyDerive, which hands the stored
 * HKDF provider to CommonServicesProvider.ExtractVerifyData. The client and server variants run
 * the same code, so they differ only in which base key the caller passes. The IsValid methods then
 * compare the derived bytes with the received ones.
 */
namespace Rebex.Net.Tls13.CryptoServices.KeySchedule.Internal.Implementations {

	using System;
	using Rebex.Security.Cryptography;
	using Rebex.Net.Tls13.CryptoServices.Internal;
	using Rebex.Net.Tls13.Internal;

	class GenericKeyScheduleImpl: IKeySchedule, IDisposable, IFinishedDataProvider
	{
		/// <summary>
		/// Held for the object's lifetime and never disposed here; every derivation goes through
		/// it.
		/// </summary>
		readonly IHkdfServiceProvider hkdfServiceProvider;
		bool disposed;

		/// <summary>
		/// Fails fast on a null provider so that the derivation methods need no null check later.
		/// </summary>
		public GenericKeyScheduleImpl(IHkdfServiceProvider hashServiceProvider) {
			if (hashServiceProvider == null) {
				throw new ArgumentNullException(nameof(hashServiceProvider));
			}

			this.hkdfServiceProvider = hashServiceProvider;
		}

		public HolderArray<byte> ComputeClientFinished(
			Secret baseKey,
			TranscriptHash transcriptHash,
			HashingAlgorithmId hashingAlgorithmId
		)
		{
			ThrowIfDisposing();
			// A Secret without a value and one whose holder is empty are both refused before any
			// derivation runs.
			if (!baseKey.HasValue || baseKey.HolderSecret.IsEmpty) {
				throw new ArgumentException(nameof(baseKey));
			}
			if (transcriptHash.HashedData.IsEmpty) {
				throw new ArgumentException(nameof(transcriptHash));
			}

			return HkdfKeyDerive(baseKey, transcriptHash, hashingAlgorithmId);
		}

		public bool IsValidClientFinishedMessage(
			Secret baseKey,
			TranscriptHash transcriptHash,
			HolderArray<byte> clientVerifyData,
			HashingAlgorithmId hashingAlgorithmId
		)
		{
			ThrowIfDisposing();
			if (!baseKey.HasValue || baseKey.HolderSecret.IsEmpty) {
				throw new ArgumentException("clientHandshakeTrafficSecret");
			}
			if (transcriptHash.HashedData.IsEmpty) {
				throw new ArgumentException(nameof(transcriptHash));
			}
			if (clientVerifyData.IsEmpty) {
				throw new ArgumentException(nameof(clientVerifyData));
			}

			// Recomputes the expected value from the base key and transcript alone; the received
			// data plays no part in the derivation.
			var verifyData = HkdfKeyDerive(
				baseKey,
				transcriptHash,
				hashingAlgorithmId
			);

			// Compares exactly verifyData.Length bytes from offset 0 of both arrays. For example,
			// 32 derived bytes are matched against the first 32 received bytes.
			return BinaryKit.FastSequenceEqual(
				verifyData.GetReadonlyArray(),
				0,
				clientVerifyData.GetReadonlyArray(),
				0,
				verifyData.Length
			);
		}

		public HolderArray<byte> ComputeServerFinished(
			Secret baseKey,
			TranscriptHash transcriptHash,
			HashingAlgorithmId hashingAlgorithmId
		)
		{
			ThrowIfDisposing();
			if (!baseKey.HasValue || baseKey.HolderSecret.IsEmpty) {
				throw new ArgumentException(nameof(baseKey));
			}
			if (transcriptHash.HashedData.IsEmpty) {
				throw new ArgumentException(nameof(transcriptHash));
			}

			return HkdfKeyDerive(baseKey, transcriptHash, hashingAlgorithmId);
		}

		public bool IsValidServerFinishedMessage(
			Secret baseKey,
			TranscriptHash transcriptHash,
			HolderArray<byte> serverVerifyData,
			HashingAlgorithmId hashingAlgorithmId
		)
		{
			ThrowIfDisposing();
			if (!baseKey.HasValue || baseKey.HolderSecret.IsEmpty) {
				throw new ArgumentException(nameof(baseKey));
			}
			if (transcriptHash.HashedData.IsEmpty) {
				throw new ArgumentException(nameof(transcriptHash));
			}
			if (serverVerifyData.IsEmpty) {
				throw new ArgumentException(nameof(serverVerifyData));
			}

			var verifyData = HkdfKeyDerive(
				baseKey,
				transcriptHash,
				hashingAlgorithmId
			);

			return BinaryKit.FastSequenceEqual(
				verifyData.GetReadonlyArray(),
				0,
				serverVerifyData.GetReadonlyArray(),
				0,
				verifyData.Length
			);
		}

		/// <summary>
		/// Only sets the flag and leaves the provider to its owner; a repeat call returns at once.
		/// </summary>
		public void Dispose() {
			if(disposed) {
				return;
			}

			disposed = true;
		}

		/// <summary>
		/// Called first in every public method, so a disposed instance throws instead of deriving.
		/// </summary>
		protected virtual void ThrowIfDisposing() {
			if (disposed) {
				DisposedExceptionCreator.ThrowDisposed(GetType());
			}
		}

		protected void Dispose(bool disposing) {}

		HolderArray<byte> HkdfKeyDerive(
			Secret secret,
			TranscriptHash transcriptHash,
			HashingAlgorithmId hashingAlgorithmId
		)
			=> CommonServicesProvider.ExtractVerifyData(
				hkdfServiceProvider,
				secret,
				transcriptHash,
				hashingAlgorithmId
			);
	}
}
