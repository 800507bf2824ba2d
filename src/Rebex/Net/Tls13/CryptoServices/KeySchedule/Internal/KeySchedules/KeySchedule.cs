/*
 * Holds the record-protection state of one key schedule stage. This covers the active and inactive
 * encryptor and decryptor, the secrets, the record counter, the hashing algorithm and cipher
 * suite, and a link to the next schedule. Getters throw once the schedule is disposed. Disposal
 * releases the inactive objects, the secrets and the counter, and it releases the active encryptor
 * or decryptor only while this schedule still owns them. DetachEncryptor and DetachDecryptor give
 * up that ownership. CreateTransferWrapper hands out a forwarding view whose Dispose does nothing,
 * so the receiver can read and detach but cannot dispose the schedule.
 */
namespace Rebex.Net.Tls13.CryptoServices.KeySchedule.Internal.KeySchedules {

	using System;
	using Rebex.Security.Cryptography;
	using Rebex.Net.Tls13.CryptoServices.KeySchedule;
	using Rebex.Net.Tls13.Internal;

	sealed class KeySchedule: KeyScheduleResult
	{
		#region private fields

		[DataReleaseLock]
		Option<Encryptor> encryptor;

		[DataReleaseLock]
		Option<Decryptor> decryptor;

		[DataReleaseLock]
		Option<Encryptor> inactiveEncryptor;

		[DataReleaseLock]
		Option<Decryptor> inactiveDecryptor;

		/// <summary>
		/// Disposed together with the schedule. If two live schedules share one secrets object,
		/// disposing either makes the other's getters throw.
		/// </summary>
		readonly KeyScheduleSecrets secrets;
		readonly HashingAlgorithmId hashingAlgorithmId;
		readonly StandardCipherSuite cipherSuite;
		/// <summary>
		/// Disposed by this schedule even when the caller supplied it, so a counter passed in
		/// belongs to the schedule afterwards.
		/// </summary>
		readonly RecordCounter recordCounter;
		readonly EndPointRole endPointRole;
		readonly KeyScheduleType type;

		/// <summary>
		/// Only stored and returned; Dispose leaves it alone, so its owner must dispose it
		/// separately.
		/// </summary>
		[DataReleaseLock]
		Option<KeyScheduleResult> nextSchedule;

		/// <summary>
		/// Both start true. A Detach call clears one of them, so Dispose skips that active object
		/// and its new holder becomes responsible for it.
		/// </summary>
		bool ownsEncryptor;
		bool ownsDecryptor;
		#endregion

		#region constructors

		/// <summary>
		/// Convenience form for a schedule with no inactive encryptor or decryptor; it passes a
		/// null KeyScheduleResult as the next schedule.
		/// </summary>
		public KeySchedule(
			EndPointRole endPointRole,
			KeyScheduleType type,
			Option<Encryptor> encryptor,
			Option<Decryptor> decryptor,
			KeyScheduleSecrets keyScheduleSecrets,
			HashingAlgorithmId hashingAlgorithmId,
			StandardCipherSuite cipherSuite,
			RecordCounter recordCounter = null
		) :
			this(endPointRole, 
				type, 
				encryptor,
				decryptor, 
				Option<Encryptor>.None, 
				Option<Decryptor>.None, 
				keyScheduleSecrets,
				hashingAlgorithmId, 
				cipherSuite,
				default(KeyScheduleResult),
				recordCounter
			) { }

		public KeySchedule(
			EndPointRole endPointRole,
			KeyScheduleType type,
			Option<Encryptor> encryptor,
			Option<Decryptor> decryptor,
			Option<Encryptor> inactiveEncryptor,
			Option<Decryptor> inactiveDecryptor,
			KeyScheduleSecrets secrets,
			HashingAlgorithmId hashingAlgorithmId,
			StandardCipherSuite cipherSuite,
			Option<KeyScheduleResult> nextSchedule,
			RecordCounter recordCounter = null
		)
		{
			if (secrets == null) {
				throw new ArgumentNullException(nameof(secrets));
			}
			// Rejects the zero value of KeyScheduleType, so every schedule carries an explicit
			// type.
			if (type == default(KeyScheduleType)) {
				throw new ArgumentException(nameof(type));
			}

			this.endPointRole = endPointRole;
			this.type = type;
			this.encryptor = encryptor;
			this.inactiveEncryptor = inactiveEncryptor;
			this.decryptor = decryptor;
			this.inactiveDecryptor = inactiveDecryptor;

			this.secrets = secrets;
			this.hashingAlgorithmId = hashingAlgorithmId;
			this.cipherSuite = cipherSuite;
			this.nextSchedule = nextSchedule;

			// Creates a fresh counter when none is given, and the schedule then owns it.
			this.recordCounter = recordCounter ?? new RecordCounter();

			IsDisposed = false;
			ownsEncryptor = ownsDecryptor = true;
		}

		#endregion

		#region properties

		public override Option<Encryptor> ActiveEncryptor {
			get {
				ThrowIfDisposing();
				return encryptor;
			}
		}

		public override Option<Decryptor> ActiveDecryptor {
			get {
				ThrowIfDisposing();
				return decryptor;
			}
		}

		public override Option<Encryptor> InactiveEncryptor {
			get {
				ThrowIfDisposing();
				return inactiveEncryptor;
			}
		}

		public override Option<Decryptor> InactiveDecryptor {
			get {
				ThrowIfDisposing();
				return inactiveDecryptor;
			}
		}

		/// <summary>
		/// True when the active encryptor option has a value; reading ActiveEncryptor repeats the
		/// disposed check.
		/// </summary>
		public override bool IsEncryptorActive {
			get {
				ThrowIfDisposing();
				return ActiveEncryptor.HasValue;
			}
		}

		public override bool IsDecryptorActive {
			get {
				ThrowIfDisposing();
				return ActiveDecryptor.HasValue;
			}
		}

		public override KeyScheduleType Type {
			get {
				ThrowIfDisposing();
				return type;
			}
		}

		public override HashingAlgorithmId HashingAlgorithmId {
			get {
				ThrowIfDisposing();
				return hashingAlgorithmId;
			}
		}

		public override StandardCipherSuite CipherSuite {
			get {
				ThrowIfDisposing();
				return cipherSuite;
			}
		}

		public override RecordCounter RecordCounter {
			get {
				ThrowIfDisposing();
				return recordCounter;
			}
		}

		public override KeyScheduleSecrets Secrets {
			get {
				ThrowIfDisposing();
				return secrets;
			}
		}

		public override EndPointRole KeyScheduleEndPointRole {
			get {
				ThrowIfDisposing();
				return endPointRole;
			}
		}

		public override Option<KeyScheduleResult> NextKeyScheduleResult {
			get {
				ThrowIfDisposing();
				return nextSchedule;
			}
		}
		#endregion

		#region methods

		/// <summary>
		/// Marks the schedule disposed only after its resources have been released; later calls
		/// return at once.
		/// </summary>
		public override void Dispose()
		{
			if (IsDisposed) {
				return;
			}

			Dispose(true);
			IsDisposed = true;
		}

		/// <summary>
		/// A real schedule is its own target, whereas the transfer wrapper returns the schedule it
		/// wraps.
		/// </summary>
		public override KeyScheduleResult ToKeySchedule()
		{
			return this;
		}

		/// <summary>
		/// Only clears ownership. The decryptor stays reachable through ActiveDecryptor, and
		/// whoever took it must dispose it.
		/// </summary>
		public override void DetachDecryptor()
		{
			ownsDecryptor = false;
		}

		public override void DetachEncryptor()
		{
			ownsEncryptor = false;
		}

		void ThrowIfDisposing()
		{
			if (IsDisposed) {
				DisposedExceptionCreator.ThrowDisposed(GetType());
			}
		}

		void Dispose(bool disposing)
		{
			if (!disposing) {
				return;
			}

			// The active encryptor and decryptor are disposed only while still owned; the empty
			// second action covers a missing value.
			if (ownsEncryptor) {
				encryptor.Use(
					x => x.Dispose(),
					() => { }
				);
			}

			if (ownsDecryptor) {
				decryptor.Use(
					x => x.Dispose(),
					() => { }
				);
			}

			// Inactive objects have no detach path, so when present they are always disposed with
			// the schedule.
			inactiveEncryptor.Use(
				x => x.Dispose(),
				() => { }
			);

			inactiveDecryptor.Use(
				x => x.Dispose(),
				() => { }
			);

			// Secrets and counter are released last; nextSchedule is not touched.
			secrets.Dispose();
			recordCounter.Dispose();
		}

		#endregion

		#region internal non-public interface

		/// <summary>
		/// Lets the schedule be passed on without handing over the right to dispose it.
		/// </summary>
		internal KeyScheduleResult CreateTransferWrapper()
		{
			return new KeyScheduleResultObjectsTransferImpl(this);
		}
		#endregion

		#region non-public local class
		/// <summary>
		/// Forwards every member to the wrapped schedule, whose getters perform the disposed
		/// checks, so reads through the wrapper fail once the real schedule is disposed.
		/// </summary>
		class KeyScheduleResultObjectsTransferImpl: KeyScheduleResult
		{
			readonly KeyScheduleResult keyScheduleResult;

			public KeyScheduleResultObjectsTransferImpl(KeyScheduleResult keyScheduleResult) {
				this.keyScheduleResult = keyScheduleResult;
			}

			public override Option<Encryptor> ActiveEncryptor =>
				keyScheduleResult.ActiveEncryptor;

			public override Option<Decryptor> ActiveDecryptor =>
				keyScheduleResult.ActiveDecryptor;

			public override Option<Encryptor> InactiveEncryptor =>
				keyScheduleResult.InactiveEncryptor;

			public override Option<Decryptor> InactiveDecryptor =>
				keyScheduleResult.InactiveDecryptor;

			public override bool IsEncryptorActive => keyScheduleResult.IsEncryptorActive;

			public override bool IsDecryptorActive => keyScheduleResult.IsDecryptorActive;

			public override KeyScheduleType Type => keyScheduleResult.Type;

			public override HashingAlgorithmId HashingAlgorithmId => keyScheduleResult.HashingAlgorithmId;

			public override StandardCipherSuite CipherSuite => keyScheduleResult.CipherSuite;

			public override RecordCounter RecordCounter => keyScheduleResult.RecordCounter;

			public override KeyScheduleSecrets Secrets => keyScheduleResult.Secrets;
			
			public override EndPointRole KeyScheduleEndPointRole => keyScheduleResult.KeyScheduleEndPointRole;

			public override Option<KeyScheduleResult> NextKeyScheduleResult => keyScheduleResult.NextKeyScheduleResult;

			/// <summary>
			/// Does nothing, so disposing the wrapper leaves the wrapped schedule and its resources
			/// intact.
			/// </summary>
			public override void Dispose() { }

			public override KeyScheduleResult ToKeySchedule()
				=> keyScheduleResult;

			/// <summary>
			/// Forwards the call, so whoever holds the wrapper can take ownership of the real
			/// schedule's active decryptor or encryptor.
			/// </summary>
			public override void DetachDecryptor()
				=> keyScheduleResult.DetachDecryptor();

			public override void DetachEncryptor()
				=> keyScheduleResult.DetachEncryptor();
		}
		#endregion
	}
}
