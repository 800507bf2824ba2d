/*
 * Bundles a sender, a receiver and a handshake controller, plus an optional extra disposable, and
 * ties their lifetimes together. The accessors go through ThrowIfDisposed once disposal has
 * finished. Disposal releases the parts in a fixed order, and the blocking Dispose is built on the
 * asynchronous path.
 */
using System;
using System.Threading.Tasks;

namespace jalleza
{
	internal class TlsServerChannel : jkwqb, System.IDisposable
	{
		/// <summary>
		/// Only ownedDisposable may be null. The channel disposes all four objects it is given.
		/// </summary>
		public TlsServerChannel( jghxm sender, khlbj receiver, votne handshakeController, System.IDisposable ownedDisposable = null) {
			if ( (sender== (object)null) ) {
				throw new System.ArgumentNullException("sender");
			}
			if ( (receiver== (object)null) ) {
				throw new System.ArgumentNullException("receiver");
			}
			if ( (handshakeController== (object)null) ) {
				throw new System.ArgumentNullException("handshakeController");
			}
			this.sender = sender;
			this.receiver = receiver;
			this.handshakeController = handshakeController;
			this.ownedDisposable = ownedDisposable;
			this.disposed = false;
		}
		public jghxm Sender {
			get {
				this.ThrowIfDisposed();
				return this.sender;
			}
		}
		public khlbj Receiver {
			get {
				this.ThrowIfDisposed();
				return this.receiver;
			}
		}
		public votne HandshakeController {
			get {
				this.ThrowIfDisposed();
				return this.handshakeController;
			}
		}
		/// <summary>
		/// Each part is awaited before the next one starts. disposed becomes true only after all of
		/// them finish, so if one throws, the flag stays false.
		/// </summary>
		protected virtual async System.Threading.Tasks.Task DisposeAsyncCore() {
			await this.sender.DisposeAsync().ConfigureAwait( ((bool)false) );
			await this.receiver.DisposeAsync().ConfigureAwait( ((bool)false) );
			await this.handshakeController.DisposeAsync().ConfigureAwait( ((bool)false) );
			if ( (this.ownedDisposable != (object)null) ) {
				this.ownedDisposable.Dispose();
			}
			this.disposed = true;
		}
		protected virtual void ThrowIfDisposed() {
			// This branch runs only when disposed is true, and it passes the runtime type rather
			// than TlsServerChannel.
			if ( ((this.disposed == false) ? 1 : 0)  == 0) {
				yvseu.tzxpl( GetType());
			}
		}
		private bool disposed;
		private readonly jghxm sender;
		private readonly khlbj receiver;
		private readonly votne handshakeController;
		private readonly System.IDisposable ownedDisposable;
		public async System.Threading.Tasks.Task DisposeAsync() {
			await this.DisposeAsyncCore().ConfigureAwait( ((bool)false) );
		}
		public void Dispose() {
			// Blocks the calling thread until the asynchronous disposal completes.
			xawvf.gbpdv(this.DisposeAsync()).Wait();
		}
	}
}
