/*
 * Adapts a task-based byte channel (wajqj) to Rebex's blocking ISocket, and provides such a
 * channel over a System.Net.Sockets.Socket. vztxk turns each blocking Receive, Send and Poll into
 * a wait on the channel's tasks, bounded by an optional timeout; Poll may start a read-ahead into
 * an 8192-byte buffer that later Receive calls drain before reading again. tecsr drives the Socket
 * with one SocketAsyncEventArgs per direction, reused on every call, and a static OnCompleted
 * settles either a TaskCompletionSource or an ofuao<int>, whichever the UserToken holds. Disposing
 * tecsr shuts down the send side first, then releases the socket and event args and cancels
 * whatever is still pending.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Rebex.Net;
using jalleza;
namespace jalleza
{
	/// <summary>
	/// Blocking Rebex socket over a wajqj channel; the endpoints are fixed at construction and only
	/// reported back, never used for I/O.
	/// </summary>
	internal class vztxk : Rebex.Net.ISocket, IStreamSocket, System.IDisposable
	{
		public vztxk(wajqj channel, System.Net.EndPoint localEndPoint, System.Net.EndPoint remoteEndPoint)
		{
			if (!(channel != null))
			{
				throw new System.ArgumentNullException("channel");
			}
			if (!(localEndPoint != null))
			{
				throw new System.ArgumentNullException("localEndPoint");
			}
			if (!(remoteEndPoint != null))
			{
				throw new System.ArgumentNullException("remoteEndPoint");
			}
			this.channel = channel;
			this.localEndPoint = localEndPoint;
			this.remoteEndPoint = remoteEndPoint;
			this.receiveState = new iugju();
			// -1 means no timeout, so ApplyTimeout passes channel tasks through unchanged.
			this.timeout = -1;
		}

		/// <summary>
		/// The channel is disposed only on the first call; later calls just keep the flag set, and
		/// every member that calls ThrowIfDisposed then throws ObjectDisposedException.
		/// </summary>
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.vpefn(true);
			}
			this.disposed = true;
		}

		/// <summary>
		/// Read-readiness check with p0 in microseconds, delegated to Poll; the mode argument is
		/// not otherwise looked at by Poll.
		/// </summary>
		public bool cvqga(int p0)
		{
			return this.Poll(p0, Rebex.Net.SocketSelectMode.SelectRead);
		}

		public int Receive(byte[] buffer, int offset, int count)
		{
			this.ThrowIfDisposed();
			return this.Receive(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
		}

		public int Send(byte[] buffer, int offset, int count)
		{
			this.ThrowIfDisposed();
			return this.Send(buffer, offset, count, System.Net.Sockets.SocketFlags.None);
		}

		public int Timeout
		{
			get
			{
				this.ThrowIfDisposed();
				return this.timeout;
			}
			set
			{
				this.ThrowIfDisposed();
				// Any value of 0 or less is stored as -1: setting 0 or -5 reads back as -1 and
				// leaves operations unbounded.
				this.timeout = ((value > 0) ? value : -1);
			}
		}

		public bool Connected
		{
			get
			{
				this.ThrowIfDisposed();
				// Always true while not disposed; the channel's own state is not consulted.
				return true;
			}
		}

		public System.Net.EndPoint LocalEndPoint
		{
			get
			{
				this.ThrowIfDisposed();
				return this.localEndPoint;
			}
		}

		public System.Net.EndPoint RemoteEndPoint
		{
			get
			{
				this.ThrowIfDisposed();
				return this.remoteEndPoint;
			}
		}

		/// <summary>
		/// Checks, in order, buffered bytes, a read already in flight, receiveState.izeap, and only
		/// then starts a new read-ahead, so Poll never starts a second read while one is pending.
		/// </summary>
		public bool Poll(int microSeconds, Rebex.Net.SocketSelectMode mode)
		{
			this.ThrowIfDisposed();
			// A receiveBuffer with ljzfm false and a nonzero lcqmj counts as readable at once,
			// because Receive copies from it without touching the channel.
			if (!this.receiveBuffer.ljzfm && this.receiveBuffer.lcqmj != 0)
			{
				return true;
			}
			if (this.pendingReceive != null)
			{
				// A zero-wait check comes first; if the read is not done, Sleep(0) yields the
				// thread once before the real wait for microSeconds.
				if (!this.WaitForPendingReceive(0))
				{
					System.Threading.Thread.Sleep(0);
				}
				return this.WaitForPendingReceive(microSeconds);
			}
			// Once receiveState.izeap is true, Poll reports readable and Receive returns 0, with
			// no channel read started.
			if (this.receiveState.izeap)
			{
				return true;
			}
			if (this.receiveBuffer.ljzfm)
			{
				// When receiveBuffer.ljzfm is true, a fresh 8192-byte array is wrapped for the
				// read-ahead.
				this.receiveBuffer = fzfnn.sxgrv<byte>(new byte[ReceiveBufferSize]);
			}
			// The read-ahead task stays in pendingReceive; a later Poll waits on it again and
			// Receive collects its byte count.
			this.pendingReceive = this.channel.ReceiveAsync((System.ArraySegment<byte>)this.receiveBuffer);
			return this.WaitForPendingReceive(microSeconds);
		}

		public void Connect(System.Net.EndPoint remoteEP)
		{
			this.ThrowIfDisposed();
			// Both Connect overloads always throw InvalidOperationException once past the disposed
			// check.
			this.ThrowCannotReconnect();
		}

		public void Connect(string serverName, int serverPort)
		{
			this.ThrowIfDisposed();
			this.ThrowCannotReconnect();
		}

		/// <summary>
		/// Blocks until the channel's send task, bounded by ApplyTimeout and passed through
		/// xawvf.ovylh, finishes, and returns its count.
		/// </summary>
		public int Send(byte[] buffer, int offset, int count, System.Net.Sockets.SocketFlags socketFlags)
		{
			this.ThrowIfDisposed();
			System.ArraySegment<byte> a = new System.ArraySegment<byte>(buffer, offset, count);
			System.Threading.Tasks.Task<int> task = this.ApplyTimeout(this.channel.SendAsync(a));
			xawvf.ovylh(task);
			return task.Result;
		}

		/// <summary>
		/// Serves data in this order: nothing for an empty target or after receiveState.izeap, then
		/// buffered read-ahead bytes, then a direct channel read, and last the result of a pending
		/// read-ahead.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int count, System.Net.Sockets.SocketFlags socketFlags)
		{
			this.ThrowIfDisposed();
			holxl<byte> target = fzfnn.afxsu<byte>(buffer, offset, count);
			if (target.ljzfm)
			{
				return 0;
			}
			if (this.receiveState.izeap)
			{
				return 0;
			}
			if (this.receiveBuffer.lcqmj != 0)
			{
				return this.CopyBuffered(target);
			}
			if (this.pendingReceive == null)
			{
				// With nothing buffered or pending, the channel reads straight into the caller's
				// segment, so no copy through receiveBuffer is made.
				System.Threading.Tasks.Task<int> task = this.ApplyTimeout(this.channel.ReceiveAsync((System.ArraySegment<byte>)target));
				xawvf.ovylh(task);
				return task.Result;
			}
			// A pending read-ahead was filling receiveBuffer; its count trims the buffer with
			// vodjp(0, received), and a count of 0 also calls receiveState.duoss. Example: a
			// read-ahead of 5000 bytes and a 1024-byte target return 1024 and keep the rest for
			// later calls.
			System.Threading.Tasks.Task<int> task2 = this.ApplyTimeout(this.pendingReceive);
			xawvf.ovylh(task2);
			// Cleared before the result is read, so the next Poll or Receive does not wait on a
			// finished task again.
			this.pendingReceive = null;
			int received = task2.Result;
			if (received == 0)
			{
				this.receiveState.duoss();
			}
			this.receiveBuffer = this.receiveBuffer.vodjp(0, received);
			return this.CopyBuffered(target);
		}

		public void Shutdown(System.Net.Sockets.SocketShutdown how)
		{
			this.ThrowIfDisposed();
			// Send and Both reach the channel and block on its ShutdownAsync task; a Receive-only
			// shutdown does nothing.
			if (how != System.Net.Sockets.SocketShutdown.Receive)
			{
				this.channel.ShutdownAsync().Wait();
			}
		}

		public void Close()
		{
			this.Dispose();
		}

		/// <summary>
		/// Disposes the channel only when p0 is true; Dispose always passes true.
		/// </summary>
		protected void vpefn(bool p0)
		{
			if (p0)
			{
				this.channel.Dispose();
			}
		}

		private System.Threading.Tasks.Task<int> ApplyTimeout(System.Threading.Tasks.Task<int> p0)
		{
			if (this.timeout != -1)
			{
				// A positive timeout wraps the channel task with jpyad.ahbal using the timeout in
				// milliseconds.
				return jpyad.ahbal<int>(p0, System.TimeSpan.FromMilliseconds((double)this.timeout));
			}
			return p0;
		}

		private void ThrowIfDisposed()
		{
			if (this.disposed)
			{
				throw new System.ObjectDisposedException(typeof(vztxk).FullName);
			}
		}

		private void ThrowCannotReconnect()
		{
			throw new System.InvalidOperationException("ChannelToRebexSocketAdapter - could not reconnect socket.");
		}

		/// <summary>
		/// p0 is in microseconds and Task.Wait takes milliseconds, so it is scaled by 0.001 and
		/// rounded by Convert.ToInt32: 2500 gives 2.5, which rounds to 2 ms, and 400 gives 0, an
		/// immediate check. Values of 0 or less skip the wait; the answer always comes from
		/// IsCompleted, and a faulted read makes Wait throw.
		/// </summary>
		private bool WaitForPendingReceive(int p0)
		{
			if (p0 > 0)
			{
				int num = System.Convert.ToInt32((double)p0 * 0.001);
				this.pendingReceive.Wait(num);
			}
			return this.pendingReceive.IsCompleted;
		}

		/// <summary>
		/// Copies as much as fits and returns that count. Example: with 100 bytes buffered and a
		/// 30-byte target, num is 30 and receiveBuffer.dftbs(30) becomes the buffer; a 200-byte
		/// target takes all 100 and the buffer is rebuilt over its gaobb array.
		/// </summary>
		private int CopyBuffered(holxl<byte> p0)
		{
			int num = System.Math.Min(p0.enwcm, this.receiveBuffer.enwcm);
			this.receiveBuffer.vodjp(0, num).mkxpz(p0);
			this.receiveBuffer = ((num < this.receiveBuffer.enwcm) ? this.receiveBuffer.dftbs(num) : byorp.tbzsk(fzfnn.sxgrv<byte>(this.receiveBuffer.gaobb)));
			return num;
		}

		/// <summary>
		/// Same value as the timeout field's no-timeout marker.
		/// </summary>
		public const int eussk = -1;

		private const int ReceiveBufferSize = 8192;

		private const string CannotReconnectMessage = "ChannelToRebexSocketAdapter - could not reconnect socket.";

		private readonly wajqj channel;

		private readonly System.Net.EndPoint localEndPoint;

		private readonly System.Net.EndPoint remoteEndPoint;

		private bool disposed;

		/// <summary>
		/// Read-ahead started by Poll and still not collected by Receive; null when none is in
		/// flight.
		/// </summary>
		private System.Threading.Tasks.Task<int> pendingReceive;

		private holxl<byte> receiveBuffer;

		private readonly iugju receiveState;

		private int timeout;
	}
}
namespace jalleza
{
	/// <summary>
	/// Socket-backed channel with task-based receive, send and shutdown, plus a reusable
	/// ofuao&lt;int&gt; form through ygyuj; each direction reuses one SocketAsyncEventArgs for
	/// every call.
	/// </summary>
	internal class tecsr : ygyuj, wajqj, jghxm, wyrbw, System.IDisposable, jkwqb, sawxa, jybbv
	{
		public tecsr(System.Net.Sockets.Socket socket)
		{
			if (!(socket != null))
			{
				throw new System.ArgumentNullException("socket");
			}
			this.socket = socket;
			this.state = new ekccp<tecsr>();
			// Both event args route completions to the static OnCompleted, which finds the waiter
			// through UserToken.
			this.receiveArgs = this.CreateEventArgs();
			this.sendArgs = this.CreateEventArgs();
			this.disposed = false;
			this.pendingReceive = null;
			this.pendingSend = null;
			this.receiveOperation = new ofuao<int>();
			this.sendOperation = new ofuao<int>();
		}

		/// <summary>
		/// Each call makes a new TaskCompletionSource and records it in pendingReceive for
		/// CancelPending; failures inside StartOperation, cancellation after disposal and the byte
		/// count all arrive through the returned task.
		/// </summary>
		public virtual System.Threading.Tasks.Task<int> ReceiveAsync(System.ArraySegment<byte> data)
		{
			this.state.dweyi();
			System.Threading.Tasks.TaskCompletionSource<int> result = new System.Threading.Tasks.TaskCompletionSource<int>();
			this.pendingReceive = result;
			this.StartOperation(result, data, tecsr.StartReceive, this.receiveArgs);
			return result.Task;
		}

		/// <summary>
		/// Same as ReceiveAsync with sendArgs and pendingSend, but state.xlbsa is called first.
		/// </summary>
		public virtual System.Threading.Tasks.Task<int> SendAsync(System.ArraySegment<byte> data)
		{
			this.state.dweyi();
			this.state.xlbsa();
			System.Threading.Tasks.TaskCompletionSource<int> result = new System.Threading.Tasks.TaskCompletionSource<int>();
			this.pendingSend = result;
			this.StartOperation(this.pendingSend, data, tecsr.StartSend, this.sendArgs);
			return result.Task;
		}

		public virtual System.Threading.Tasks.Task ShutdownAsync()
		{
			this.state.dweyi();
			return this.ShutdownCoreAsync();
		}

		public void Dispose()
		{
			// Blocks until DisposeAsync finishes; DisposeCoreAsync swallows its exceptions.
			xawvf.gbpdv(this.DisposeAsync()).Wait();
		}

		public System.Threading.Tasks.Task DisposeAsync()
		{
			return this.DisposeCoreAsync();
		}

		protected virtual void nkkna(bool p0)
		{
			if (p0)
			{
				// Each resource is released in its own gydql.tipms call and its field nulled, so a
				// later StartOperation sees null and cancels instead of using a disposed object.
				gydql.tipms(delegate
				{
					((System.IDisposable)this.socket).Dispose();
					this.socket = null;
				});
				gydql.tipms(delegate
				{
					this.receiveArgs.Dispose();
					this.receiveArgs = null;
				});
				gydql.tipms(delegate
				{
					this.sendArgs.Dispose();
					this.sendArgs = null;
				});
				// Runs after release so any waiter still pending is cancelled.
				this.CancelPending();
			}
		}

		protected virtual System.Threading.Tasks.Task kgwgj()
		{
			try
			{
				// Shuts down only the sending side; a SocketException whose code from fbpgm.moupj
				// is 10054, 10053 or 10038 is ignored, and any other code is rethrown.
				this.socket.Shutdown(System.Net.Sockets.SocketShutdown.Send);
			}
			catch (System.Net.Sockets.SocketException ex)
			{
				int num = fbpgm.moupj(ex);
				if (num != 10054 && num != 10053 && num != 10038)
				{
					throw;
				}
			}
			return azepi.gmauq;
		}

		private System.Net.Sockets.SocketAsyncEventArgs CreateEventArgs()
		{
			System.Net.Sockets.SocketAsyncEventArgs result = new System.Net.Sockets.SocketAsyncEventArgs
			{
				UserToken = null
			};
			result.Completed += new System.EventHandler<System.Net.Sockets.SocketAsyncEventArgs>(tecsr.OnCompleted);
			return result;
		}

		/// <summary>
		/// p2 begins the socket call and returns false when it finished synchronously; the socket
		/// then raises no Completed event, so OnCompleted is called directly to settle p0.
		/// </summary>
		private void StartOperation(System.Threading.Tasks.TaskCompletionSource<int> p0, System.ArraySegment<byte> p1, System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool> p2, System.Net.Sockets.SocketAsyncEventArgs p3)
		{
			bool flag = false;
			System.Exception ex = null;
			try
			{
				System.Net.Sockets.Socket socket = this.socket;
				// A null socket or event args means nkkna has run, so the task is cancelled rather
				// than faulted.
				if (socket == null || p3 == null)
				{
					flag = true;
				}
				else
				{
					p3.SetBuffer(p1.Array, p1.Offset, p1.Count);
					p3.UserToken = p0;
					if (!p2(socket, p3))
					{
						tecsr.OnCompleted(p3, p3);
					}
				}
			}
			catch (System.ObjectDisposedException)
			{
				// A disposal racing with the start also cancels instead of faulting.
				flag = true;
			}
			catch (System.Exception caught)
			{
				ex = caught;
			}
			finally
			{
				// Only failures before the operation started settle p0 here; on success p0 is left
				// for OnCompleted, and the TrySet calls do nothing to a task already completed.
				try
				{
					if (flag)
					{
						p0.TrySetCanceled();
					}
					else if (ex != null)
					{
						p0.TrySetException(ex);
					}
				}
				catch (System.Exception exception)
				{
					p0.TrySetException(exception);
				}
			}
		}

		/// <summary>
		/// Mirrors StartOperation for the reusable ofuao&lt;int&gt;: hbepz takes the place of
		/// TrySetCanceled and huqvh that of TrySetException.
		/// </summary>
		private void StartReusableOperation(ofuao<int> p0, System.ArraySegment<byte> p1, System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool> p2, System.Net.Sockets.SocketAsyncEventArgs p3)
		{
			bool flag = false;
			System.Exception ex = null;
			try
			{
				System.Net.Sockets.Socket socket = this.socket;
				if (socket == null || p3 == null)
				{
					flag = true;
				}
				else
				{
					p3.SetBuffer(p1.Array, p1.Offset, p1.Count);
					p3.UserToken = p0;
					if (!p2(socket, p3))
					{
						tecsr.OnCompleted(p3, p3);
					}
				}
			}
			catch (System.ObjectDisposedException)
			{
				flag = true;
			}
			catch (System.Exception caught)
			{
				ex = caught;
			}
			finally
			{
				try
				{
					if (flag)
					{
						p0.hbepz();
					}
					else if (ex != null)
					{
						p0.huqvh(ex);
					}
				}
				catch (System.Exception value)
				{
					p0.huqvh(value);
				}
			}
		}

		/// <summary>
		/// Shared by both event args: a TaskCompletionSource token goes to CompleteTask, anything
		/// else is passed to CompleteOperation as an ofuao&lt;int&gt;.
		/// </summary>
		private static void OnCompleted(object p0, System.Net.Sockets.SocketAsyncEventArgs p1)
		{
			System.Threading.Tasks.TaskCompletionSource<int> taskCompletionSource = p1.UserToken as System.Threading.Tasks.TaskCompletionSource<int>;
			if (taskCompletionSource != null)
			{
				tecsr.CompleteTask(taskCompletionSource, p1);
				return;
			}
			tecsr.CompleteOperation(p1.UserToken as ofuao<int>, p1);
		}

		private static void CompleteTask(System.Threading.Tasks.TaskCompletionSource<int> p0, System.Net.Sockets.SocketAsyncEventArgs p1)
		{
			System.Exception ex = null;
			System.Nullable<int> nullable = null;
			bool flag = false;
			try
			{
				// A non-success SocketError becomes a SocketException carrying that code;
				// otherwise BytesTransferred is the result.
				if (p1.SocketError != System.Net.Sockets.SocketError.Success)
				{
					ex = new System.Net.Sockets.SocketException((int)p1.SocketError);
				}
				else
				{
					nullable = new System.Nullable<int>(p1.BytesTransferred);
				}
			}
			catch (System.ObjectDisposedException)
			{
				flag = true;
			}
			catch (System.Exception caught)
			{
				ex = caught;
			}
			finally
			{
				try
				{
					// UserToken is cleared before the task is settled, so the args no longer point
					// at this waiter when a continuation starts the next operation on them.
					p1.UserToken = null;
					if (flag)
					{
						p0.TrySetCanceled();
					}
					else if (ex != null)
					{
						p0.TrySetException(ex);
					}
					else
					{
						// TrySetResult leaves a task already cancelled by CancelPending cancelled
						// instead of throwing.
						p0.TrySetResult(nullable.Value);
					}
				}
				catch (System.ObjectDisposedException exception)
				{
					p0.TrySetException(exception);
				}
				catch (System.Exception exception2)
				{
					p0.TrySetException(exception2);
				}
			}
		}

		/// <summary>
		/// Same steps as CompleteTask, settling the ofuao&lt;int&gt; with poqcs, huqvh or hbepz.
		/// </summary>
		private static void CompleteOperation(ofuao<int> p0, System.Net.Sockets.SocketAsyncEventArgs p1)
		{
			System.Exception ex = null;
			System.Nullable<int> nullable = null;
			bool flag = false;
			try
			{
				if (p1.SocketError != System.Net.Sockets.SocketError.Success)
				{
					ex = new System.Net.Sockets.SocketException((int)p1.SocketError);
				}
				else
				{
					nullable = new System.Nullable<int>(p1.BytesTransferred);
				}
			}
			catch (System.ObjectDisposedException)
			{
				flag = true;
			}
			catch (System.Exception caught)
			{
				ex = caught;
			}
			finally
			{
				try
				{
					p1.UserToken = null;
					if (flag)
					{
						p0.hbepz();
					}
					else if (ex != null)
					{
						p0.huqvh(ex);
					}
					else
					{
						p0.poqcs(nullable.Value);
					}
				}
				catch (System.ObjectDisposedException value)
				{
					p0.huqvh(value);
				}
				catch (System.Exception value2)
				{
					p0.huqvh(value2);
				}
			}
		}

		/// <summary>
		/// The first call releases everything through nkkna; later calls only repeat CancelPending.
		/// </summary>
		private void CloseResources()
		{
			if (!this.disposed)
			{
				this.nkkna(true);
			}
			else
			{
				this.CancelPending();
			}
			this.disposed = true;
		}

		private System.Threading.Tasks.Task ShutdownCoreAsync()
		{
			// Shutdown runs through state.qgngo, as close runs through state.xnrli.
			return this.state.qgngo(new System.Func<System.Threading.Tasks.Task>(this.kgwgj));
		}

		private async System.Threading.Tasks.Task DisposeCoreAsync()
		{
			try
			{
				// Send-side shutdown comes before closing, each step through gydql.raksl, and any
				// exception reaching this method is swallowed.
				await gydql.raksl(new System.Func<System.Threading.Tasks.Task>(this.ShutdownCoreAsync)).ConfigureAwait(false);
				await gydql.raksl(new System.Func<System.Threading.Tasks.Task>(this.CloseCoreAsync)).ConfigureAwait(false);
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Cancels only the latest TaskCompletionSource of each direction, plus both reusable
		/// operations through hbepz.
		/// </summary>
		private void CancelPending()
		{
			if (this.pendingReceive != null)
			{
				this.pendingReceive.TrySetCanceled();
			}
			if (this.pendingSend != null)
			{
				this.pendingSend.TrySetCanceled();
			}
			if (this.receiveOperation != null)
			{
				this.receiveOperation.hbepz();
			}
			if (this.sendOperation != null)
			{
				this.sendOperation.hbepz();
			}
		}

		public override string ToString()
		{
			this.state.dweyi();
			return apdrl.kmceu("Channel Info: {0}", this.state);
		}

		private static bool ReceiveOnSocket(System.Net.Sockets.Socket p0, System.Net.Sockets.SocketAsyncEventArgs p1)
		{
			return p0.ReceiveAsync(p1);
		}

		private static bool SendOnSocket(System.Net.Sockets.Socket p0, System.Net.Sockets.SocketAsyncEventArgs p1)
		{
			return p0.SendAsync(p1);
		}

		/// <summary>
		/// The jybbv view gives fgfsd&lt;ISocket&gt;.qpudl here and the wrapped Socket below; once
		/// nkkna has run, the socket field is null.
		/// </summary>
		fgfsd<Rebex.Net.ISocket> jybbv.ujaiu
		{
			get
			{
				return fgfsd<Rebex.Net.ISocket>.qpudl;
			}
		}

		fgfsd<System.Net.Sockets.Socket> jybbv.loqzw
		{
			get
			{
				return (fgfsd<System.Net.Sockets.Socket>)this.socket;
			}
		}

		/// <summary>
		/// The same receiveOperation instance is reset with flxnw and returned on every call, so
		/// each call reuses the object an earlier caller may still hold.
		/// </summary>
		ofuao<int> ygyuj.ontrx(System.ArraySegment<byte> p0)
		{
			this.state.dweyi();
			this.receiveOperation.flxnw();
			this.StartReusableOperation(this.receiveOperation, p0, tecsr.StartReceive, this.receiveArgs);
			return this.receiveOperation;
		}

		/// <summary>
		/// Send counterpart of ontrx, reusing sendOperation and sendArgs.
		/// </summary>
		ofuao<int> ygyuj.vnxjh(System.ArraySegment<byte> p0)
		{
			this.state.dweyi();
			this.sendOperation.flxnw();
			this.StartReusableOperation(this.sendOperation, p0, tecsr.StartSend, this.sendArgs);
			return this.sendOperation;
		}

		private System.Threading.Tasks.Task CloseCoreAsync()
		{
			return this.state.xnrli(new System.Func<System.Threading.Tasks.Task>(this.CloseCore));
		}

		private System.Threading.Tasks.Task CloseCore()
		{
			this.CloseResources();
			return azepi.gmauq;
		}

		/// <summary>
		/// Cached delegates, so starting an operation allocates no new delegate.
		/// </summary>
		private static readonly System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool> StartReceive = new System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool>(tecsr.ReceiveOnSocket);

		private static readonly System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool> StartSend = new System.Func<System.Net.Sockets.Socket, System.Net.Sockets.SocketAsyncEventArgs, bool>(tecsr.SendOnSocket);

		private readonly ekccp<tecsr> state;

		private bool disposed;

		private System.Net.Sockets.Socket socket;

		private System.Net.Sockets.SocketAsyncEventArgs receiveArgs;

		private System.Net.Sockets.SocketAsyncEventArgs sendArgs;

		/// <summary>
		/// Only the latest task per direction is kept, for CancelPending to cancel.
		/// </summary>
		private System.Threading.Tasks.TaskCompletionSource<int> pendingReceive;

		private System.Threading.Tasks.TaskCompletionSource<int> pendingSend;

		/// <summary>
		/// Created once in the constructor and reused by every ontrx and vnxjh call.
		/// </summary>
		private readonly ofuao<int> receiveOperation;

		private readonly ofuao<int> sendOperation;
	}
}
