/*
 * Defines the common surface of a key schedule: its crypto objects, secrets, counter and metadata,
 * plus the ownership and disposal operations. The only state kept here is the disposed flag, which
 * subclasses set through the protected IsDisposed setter.
 */
namespace Rebex.Net.Tls13.CryptoServices.KeySchedule.Internal.KeySchedules {

	using System;
	using Rebex.Security.Cryptography;

	abstract class KeyScheduleResult: IDisposable
	{
		#region private fields
		bool disposed;
		#endregion

		#region constructors
		protected KeyScheduleResult() { }
		#endregion

		#region Properties

		public abstract Option<Encryptor> ActiveEncryptor { get; }

		public abstract Option<Decryptor> ActiveDecryptor { get; }

		public abstract Option<Encryptor> InactiveEncryptor { get; }

		public abstract Option<Decryptor> InactiveDecryptor { get; }

		public abstract bool IsEncryptorActive { get; }

		public abstract bool IsDecryptorActive { get; }

		public abstract KeyScheduleType Type { get; }

		public abstract HashingAlgorithmId HashingAlgorithmId { get; }

		public abstract StandardCipherSuite CipherSuite { get; }

		public abstract RecordCounter RecordCounter { get; }

		public abstract KeyScheduleSecrets Secrets { get; }

		public abstract EndPointRole KeyScheduleEndPointRole { get; }

		/// <summary>
		/// Link to a following schedule stage; KeySchedule returns it as stored and never disposes
		/// it.
		/// </summary>
		public abstract Option<KeyScheduleResult> NextKeyScheduleResult { get; }

		#endregion

		#region methods

		public abstract void Dispose();

		/// <summary>
		/// Returns the underlying concrete schedule: KeySchedule returns itself, and its transfer
		/// wrapper returns the wrapped instance.
		/// </summary>
		public abstract KeyScheduleResult ToKeySchedule();

		public abstract void DetachDecryptor();

		public abstract void DetachEncryptor();
		#endregion

		#region helper properties

		/// <summary>
		/// Set by KeySchedule.Dispose. The transfer wrapper never sets it, so the wrapper reports
		/// false even after the wrapped schedule is disposed.
		/// </summary>
		public bool IsDisposed {
			get { return disposed; }
			protected set { disposed = value; }
		}
		#endregion
	}
}
