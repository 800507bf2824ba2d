/*
 * Wraps a Socket with blocking send, shutdown and close, plus a receive that starts asynchronously
 * and reports its outcome to a callback as a SocketException (null on success) and a byte count.
 * Only one receive may be pending at a time. ckyjh records the pending flag and callback under a
 * lock on the socket. CompleteReceive clears both before invoking the callback. Failures from
 * BeginReceive or EndReceive are passed to the callback as a SocketException rather than thrown.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace jalleza
{
	internal class AsyncSocket
	{
		private readonly Socket socket;
		private bool receivePending;
		private Action<SocketException, int> receiveCallback;
		public EndPoint eublm
		{
			get
			{
				return socket.LocalEndPoint;
			}
		}
		public EndPoint euxad
		{
			get
			{
				return socket.RemoteEndPoint;
			}
		}

		public AsyncSocket(Socket socket)
		{
			this.socket = socket;
		}

		public void dzoli(byte[] buffer, int offset, int count)
		{
			socket.Send(buffer, offset, count, SocketFlags.None);
		}
		/// <summary>
		/// Clears the callback and pending flag before invoking the callback, so a new receive
		/// started from inside the callback is not rejected as already pending.
		/// </summary>
		private void CompleteReceive(SocketException error, int byteCount)
		{
			Action<SocketException, int> action = receiveCallback;
			receiveCallback = null;
			receivePending = false;
			action(error, byteCount);
		}
		private void OnReceiveCompleted(IAsyncResult result)
		{
			int byteCount;
			SocketException ex;
			try
			{
				byteCount = socket.EndReceive(result);
				ex = null;
			}
			catch (ObjectDisposedException)
			{
				byteCount = 0;
				// A disposed socket is reported as a SocketException with a fixed code; any other
				// non-socket exception gets code -1.
				ex = new SocketException(10058);
			}
			catch (SocketException ex2)
			{
				byteCount = 0;
				ex = ex2;
			}
			catch (Exception)
			{
				byteCount = 0;
				ex = new SocketException(-1);
			}
			CompleteReceive(ex, byteCount);
		}

		public void ckyjh(byte[] buffer, int offset, int count, Action<SocketException, int> callback)
		{
			object obj = socket;
			bool flag = false;
			SocketException ex = null;
			try
			{
				System.Threading.Monitor.Enter(obj, ref flag);
				// A second receive before the first completes is thrown to the caller, not passed
				// to the callback.
				if (receivePending)
					throw new InvalidOperationException("Receive operation is already pending.");
				receivePending = true;
				receiveCallback = callback;
				try
				{
					socket.BeginReceive(buffer, offset, count, SocketFlags.None, OnReceiveCompleted, null);
				}
				catch (ObjectDisposedException)
				{
					ex = new SocketException(10058);
				}
				catch (SocketException ex2)
				{
					ex = ex2;
				}
				catch (Exception)
				{
					ex = new SocketException(-1);
				}
			}
			finally
			{
				if (flag)
				{
					System.Threading.Monitor.Exit(obj);
				}
			}
			// Runs after the lock is released; when starting the receive failed, the callback is
			// invoked synchronously on this thread with zero bytes.
			if (ex != null)
			{
				CompleteReceive(ex, 0);
			}
		}

		public void sxmti(SocketShutdown how)
		{
			socket.Shutdown(how);
		}
		public void loqhq()
		{
			socket.Close();
		}
	}
}
