/*
 * Bundles the five secrets of one key schedule and cuts off access to them on disposal. The
 * constructor requires the base and client secrets to carry a value, while the server, binder and
 * resumption secrets may be empty. Every getter throws once Dispose has run.
 */
namespace Rebex.Net.Tls13.CryptoServices.KeySchedule.Internal {

	using System;

	sealed class KeyScheduleSecrets: IDisposable
	{
		BinderSecret binderSecret;
		ResumptionSecret resumptionSecret;

		bool disposed;

		public KeyScheduleSecrets(
			BaseSecret baseSecret,
			ClientSecret clientSecret,
			ServerSecret serverSecret,
			BinderSecret binderSecret,
			ResumptionSecret resumptionSecret
		)
		{
			// The server, binder and resumption secrets are not checked, so readers of those
			// properties must expect them to have no value.
			if (!baseSecret.HasValue) {
				throw new ArgumentException(nameof(baseSecret));
			}
			if (!clientSecret.HasValue) {
				throw new ArgumentException(nameof(clientSecret));
			}

			this.baseSecret = baseSecret;
			this.clientSecret = clientSecret;
			this.serverSecret = serverSecret;
			this.binderSecret = binderSecret;
			this.resumptionSecret = resumptionSecret;
		}

		public BaseSecret BaseSecret {
			get {
				ThrowIfDisposed();
				return baseSecret;
			}
		} BaseSecret baseSecret;

		public ClientSecret ClientSecret {
			get {
				ThrowIfDisposed();
				return clientSecret;
			}
		} ClientSecret clientSecret;

		public ServerSecret ServerSecret {
			get {
				ThrowIfDisposed();
				return serverSecret;
			}
		} ServerSecret serverSecret;

		public BinderSecret BinderSecret {
			get {
				ThrowIfDisposed();
				return binderSecret;
			}
		}

		public ResumptionSecret ResumptionSecret {
			get {
				ThrowIfDisposed();
				return resumptionSecret;
			}
		}

		/// <summary>
		/// Overwrites each field with its default value rather than calling anything on it; a
		/// second call returns early.
		/// </summary>
		public void Dispose() {
			if (disposed) {
				return;
			}

			baseSecret = default(BaseSecret);
			clientSecret = default(ClientSecret);
			serverSecret = default(ServerSecret);
			binderSecret = default(BinderSecret);
			resumptionSecret = default(ResumptionSecret);

			disposed = true;
		}

		void ThrowIfDisposed() {
			if (disposed) {
				DisposedExceptionCreator.ThrowDisposed(GetType());
			}
		}
	}
}
