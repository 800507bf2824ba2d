/*
 * Provides a single-slot asynchronous receive handoff and a name-keyed user collection, followed
 * by enums and interfaces for logging, file transfer, file systems, proxies, SSH and sockets. With
 * ReceiveAsyncResult, a reader registers a target buffer with BeginReceive, a producer pushes
 * bytes through Deliver, and EndReceive blocks until that delivery has signalled the wait handle.
 * UserCollection<T> wraps a shared dictionary of ServerUser keyed by name. Stored entries are
 * handed out as T, and ConvertUser is called whenever an entry is not already a T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rebex;
using Rebex.Net.Servers.Core;

namespace ServerInternals
{
	/// <summary>
	/// isCompleted true means idle: no receive has started, or the last one has been ended.
	/// isPending true means a buffer is registered and waiting for data. Both fields are written
	/// under syncRoot except in EndReceive.
	/// </summary>
	internal class ReceiveAsyncResult : IAsyncResult
	{
		private readonly object syncRoot;

		/// <summary>
		/// Manual-reset, so once Deliver sets it, an EndReceive that arrives later returns at once
		/// instead of blocking.
		/// </summary>
		private readonly ManualResetEvent waitHandle;

		private byte[] buffer;

		private int offset;

		private int count;

		private int bytesReceived;

		private object asyncState;

		private AsyncCallback callback;

		private bool isCompleted;

		private bool isPending;

		object IAsyncResult.AsyncState => asyncState;

		WaitHandle IAsyncResult.AsyncWaitHandle => waitHandle;

		bool IAsyncResult.CompletedSynchronously => false;

		bool IAsyncResult.IsCompleted => isCompleted;

		public ReceiveAsyncResult()
		{
			// Starting as completed puts the object in the idle state, so the first BeginReceive
			// is accepted.
			isCompleted = true;
			syncRoot = new object();
			waitHandle = new ManualResetEvent(initialState: false);
		}

		public void BeginReceive(byte[] targetBuffer, int targetOffset, int targetCount, AsyncCallback asyncCallback, object state)
		{
			lock (syncRoot)
			{
				// Only one receive may be outstanding; a second BeginReceive before EndReceive
				// throws.
				if (!isCompleted)
				{
					throw new InvalidOperationException("Another read operation is pending.");
				}
				// Reset happens before isPending is raised, so a wait for this operation cannot
				// see the signal left by the previous delivery.
				waitHandle.Reset();
				isCompleted = false;
				buffer = targetBuffer;
				offset = targetOffset;
				count = targetCount;
				bytesReceived = 0;
				callback = asyncCallback;
				asyncState = state;
				isPending = true;
			}
		}

		/// <summary>
		/// Returns how many bytes were consumed; the caller keeps the rest. Example: count 10 and
		/// dataCount 25 copies 10 bytes and returns 10, leaving 15 with the caller. With no pending
		/// receive it copies nothing and returns 0.
		/// </summary>
		public int Deliver(byte[] data, int dataOffset, int dataCount)
		{
			int num;
			AsyncCallback asyncCallback;
			lock (syncRoot)
			{
				if (!isPending)
				{
					return 0;
				}
				num = Math.Min(count, dataCount);
				Array.Copy(data, dataOffset, buffer, offset, num);
				offset += num;
				count -= num;
				bytesReceived += num;
				// Clearing isPending ends the operation after one chunk, even if fewer than count
				// bytes arrived; further Deliver calls return 0 until the next BeginReceive.
				isPending = false;
				waitHandle.Set();
				// The callback is captured under the lock but invoked after it is released, so
				// callback code runs without syncRoot held.
				asyncCallback = callback;
			}
			asyncCallback?.Invoke(this);
			return num;
		}

		/// <summary>
		/// Throws when idle, that is before any BeginReceive or on a second call. Otherwise it
		/// waits outside the lock until Deliver sets the handle.
		/// </summary>
		public int EndReceive()
		{
			if (isCompleted)
			{
				throw new InvalidOperationException("EndReceive already called.");
			}
			waitHandle.WaitOne();
			// Returning to idle here is what lets the next BeginReceive through.
			isCompleted = true;
			return bytesReceived;
		}
	}
}
namespace Rebex.Net.Servers.Core
{
	/// <summary>
	/// A view over a dictionary passed in by the creator and keyed by user name. Entries are stored
	/// as ServerUser and converted to T when they are read.
	/// </summary>
	public abstract class UserCollection<T> : ICollection<T>, IEnumerable<T>, IEnumerable where T : ServerUser
	{
		private class Enumerator : IEnumerator<T>, IDisposable, IEnumerator
		{
			private readonly UserCollection<T> collection;

			private readonly IEnumerator<ServerUser> inner;

			/// <summary>
			/// The generic Current converts just as the indexer does, while the non-generic Current
			/// returns the raw ServerUser without conversion.
			/// </summary>
			T IEnumerator<T>.Current => (inner.Current as T) ?? collection.ConvertUser(inner.Current);

			object IEnumerator.Current => inner.Current;

			public Enumerator(UserCollection<T> collection)
			{
				this.collection = collection;
				// Enumeration walks the dictionary's Values directly, so changing the collection
				// mid-loop follows that dictionary's own enumerator rules.
				inner = this.collection.users.Values.GetEnumerator();
			}

			void IDisposable.Dispose()
			{
				inner.Dispose();
			}

			bool IEnumerator.MoveNext()
			{
				return inner.MoveNext();
			}

			void IEnumerator.Reset()
			{
				inner.Reset();
			}
		}

		private readonly IDictionary<string, ServerUser> users;

		bool ICollection<T>.IsReadOnly => false;

		public int Count => users.Count;

		public T this[string userName]
		{
			get
			{
				users.TryGetValue(userName, out var value);
				if (value != null)
				{
					return (value as T) ?? ConvertUser(value);
				}
				return null;
			}
		}

		internal UserCollection(IDictionary<string, ServerUser> users)
		{
			this.users = users;
		}

		/// <summary>
		/// Called by the indexer, the enumerator and CopyTo whenever a stored entry is not already
		/// a T.
		/// </summary>
		internal abstract T ConvertUser(ServerUser user);

		public void Add(T user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			// Names must be unique; a duplicate throws rather than replacing the existing entry.
			// The key is user.Name as it stands at the moment of Add.
			if (users.ContainsKey(user.Name))
			{
				throw new InvalidOperationException("The user with specified name already exists.");
			}
			users.Add(user.Name, user);
		}

		public void Clear()
		{
			users.Clear();
		}

		public bool Contains(string userName)
		{
			if (userName == null)
			{
				return false;
			}
			return users.ContainsKey(userName);
		}

		public bool Contains(T user)
		{
			// A matching name is not enough: user.GetUser() must equal the stored entry, so another
			// object with the same name is not reported.
			if (user != null && users.TryGetValue(user.Name, out var value) && user.GetUser() == value)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes one element per stored user, starting at arrayIndex, and converts each one the
		/// same way the indexer does.
		/// </summary>
		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			foreach (ServerUser value in users.Values)
			{
				array[arrayIndex++] = (value as T) ?? ConvertUser(value);
			}
		}

		public bool Remove(string userName)
		{
			// Unlike Contains(string), which returns false for null, a null name here throws.
			if (userName == null)
			{
				throw new ArgumentNullException("userName");
			}
			return users.Remove(userName);
		}

		/// <summary>
		/// Removes the entry only if user.GetUser() is the stored entry. Another object with the
		/// same name returns false and leaves the entry in place.
		/// </summary>
		public bool Remove(T user)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			if (!users.TryGetValue(user.Name, out var value))
			{
				return false;
			}
			if (user.GetUser() != value)
			{
				return false;
			}
			users.Remove(user.Name);
			return true;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
namespace Rebex
{
	/// <summary>
	/// Higher numbers are more severe. Off is int.MaxValue, so it ranks above every other level.
	/// </summary>
	public enum LogLevel
	{
		Verbose = 10,
		Debug = 20,
		Info = 30,
		Error = 40,
		Off = int.MaxValue
	}
	public interface ILogWriter
	{
		LogLevel Level { get; set; }

		void Write(LogLevel level, Type objectType, int objectId, string area, string message);

		void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
	}
	internal interface ILogWriterProvider
	{
		ILogWriter LogWriter { get; }
	}
	internal enum IntervalBoundMode
	{
		Include,
		Exclude
	}
	internal enum SortingOrder
	{
		Ascending,
		Descending
	}
	internal enum TimeComparisonGranularity
	{
		None = 0,
		Seconds = 1,
		TwoSeconds = 2,
		Days = 5
	}
}
namespace Rebex.IO
{
	internal enum ActionOnExistingFiles
	{
		ThrowException,
		SkipAll,
		OverwriteAll,
		OverwriteOlder,
		OverwriteDifferentSize,
		ResumeIfPossible,
		Rename,
		OverwriteDifferentChecksum
	}
	/// <summary>
	/// Values are set explicitly and do not follow declaration order; for example, SHA224 is 2 even
	/// though it is listed after MD5. Anything stored or compared should use the numbers.
	/// </summary>
	internal enum ChecksumAlgorithm
	{
		SHA1 = 1,
		SHA256 = 3,
		SHA384 = 4,
		SHA512 = 5,
		MD5 = 7,
		SHA224 = 2,
		CRC32 = 9
	}
	internal enum DeleteProgressState
	{
		FileDeleting = 1,
		FileDeleted = 2,
		DirectoryProcessing = 3,
		DirectoryDeleted = 4,
		DeleteCompleted = 5
	}
	internal enum FileSetMatchMode
	{
		MatchFile = 1,
		MatchDirectory = 2,
		TraverseDirectory = 3
	}
	internal enum FileSystemItemComparerType
	{
		Name,
		Length,
		CreationTime,
		LastWriteTime,
		LastAccessTime,
		FileType
	}
	/// <summary>
	/// All is 7, the union of the three single-bit values.
	/// </summary>
	[Flags]
	internal enum ItemDateTimes
	{
		None = 0,
		CreationTime = 1,
		LastWriteTime = 2,
		LastAccessTime = 4,
		All = 7
	}
	internal enum ItemType
	{
		File,
		Directory,
		Device,
		Offline
	}
	internal enum LinkProcessingMode
	{
		FollowLinks,
		SkipLinks,
		ThrowExceptionOnLinks
	}
	internal enum LinkType
	{
		Symbolic,
		Hard
	}
	internal enum MoveMode
	{
		All,
		FilesOnly
	}
	internal enum OverwriteCondition
	{
		None = 0,
		SizeDiffers = 1,
		Older = 2,
		ChecksumDiffers = 4
	}
	internal enum TransferAction
	{
		Uploading = 1,
		Downloading = 2,
		Deleting = 3,
		Listing = 4
	}
	internal enum TransferMethod
	{
		Copy,
		Move
	}
	/// <summary>
	/// Each reaction is a distinct bit, from 1 up to 0x80.
	/// </summary>
	internal enum TransferProblemReaction
	{
		Cancel = 1,
		Fail = 2,
		Skip = 4,
		Retry = 8,
		Overwrite = 0x10,
		Rename = 0x20,
		Resume = 0x40,
		FollowLink = 0x80
	}
	internal enum TransferProgressState
	{
		DirectoryProcessing = 1,
		FileTransferring,
		FileTransferred,
		DataBlockProcessed,
		TransferCompleted
	}
	internal enum TraversalMode
	{
		Recursive,
		NonRecursive,
		MatchFilesShallow,
		MatchFilesDeep
	}
	internal enum TraversingState
	{
		HierarchyRetrieving = 1,
		HierarchyRetrieved,
		DirectoryRetrieving,
		DirectoryRetrieved
	}
}
namespace Rebex.IO.FileSystem
{
	internal enum FileSystemType
	{
		ReadOnly = 1,
		ReadWrite = 2
	}
	/// <summary>
	/// ReadWrite is 3, which equals Read | Write.
	/// </summary>
	[Flags]
	internal enum NodeContentAccess
	{
		Read = 1,
		Write = 2,
		ReadWrite = 3
	}
	/// <summary>
	/// All is -1, which sets every bit, so it includes File, Directory, Link and any other flag.
	/// </summary>
	[Flags]
	internal enum NodeType
	{
		None = 0,
		File = 2,
		Directory = 4,
		Link = 8,
		All = -1
	}
}
namespace Rebex.Net
{
	/// <summary>
	/// Description gives the display text. FtpSslImplicit and FtpSslExplicit take the implicit
	/// values 2 and 3.
	/// </summary>
	internal enum FileTransferMode
	{
		[Description("FTP")]
		Ftp = 1,
		[Description("FTP/SSL implicit")]
		FtpSslImplicit,
		[Description("FTP/SSL explicit")]
		FtpSslExplicit,
		[Description("SFTP")]
		Sftp = 4
	}
	internal enum NetworkSessionExceptionStatus
	{
		UnclassifiableError,
		OperationFailure,
		ConnectFailure,
		ConnectionClosed,
		SocketError,
		NameResolutionFailure,
		ProtocolError,
		OperationAborted,
		ServerProtocolViolation,
		Timeout,
		AsyncError
	}
	internal enum ProxyAuthentication
	{
		Basic,
		Ntlm,
		Digest
	}
	internal enum ProxySocketExceptionStatus
	{
		ConnectFailure,
		ConnectionClosed,
		SocketError,
		NameResolutionFailure,
		ProtocolError,
		ProxyNameResolutionFailure,
		ReceiveFailure,
		UnclassifiableError,
		ServerProtocolViolation,
		AsyncError,
		NotConnected,
		SendRetryTimeout,
		Timeout
	}
	internal enum ProxyType
	{
		None,
		Socks4,
		Socks4a,
		Socks5,
		HttpConnect
	}
	internal enum SocketSelectMode
	{
		SelectRead
	}
	internal enum SocketState
	{
		NotConnected,
		Connected
	}
	internal enum SshAuthenticationAgentType
	{
		Unknown,
		OpenSsh,
		Pageant,
		LegacyPageant
	}
	internal enum SshChannelExtendedDataMode
	{
		Discard,
		TreatAsNormalData = 1
	}
	internal enum SshChannelState
	{
		None,
		Connected,
		Closed
	}
	internal enum SshChannelType
	{
		Session,
		DirectTcpIp,
		ForwardedTcpIp
	}
	internal enum SshExceptionStatus
	{
		UnclassifiableError,
		ConnectFailure,
		ConnectionClosed,
		ProtocolError,
		UnexpectedMessage,
		Timeout,
		OperationFailure,
		PasswordChangeRequired,
		SocketError
	}
	internal enum SshGssApiMechanisms
	{
		Ntlm = 1,
		KerberosV5
	}
	/// <summary>
	/// Send and Receive return the number of bytes actually transferred, which can be fewer than
	/// count.
	/// </summary>
	internal interface ISocket
	{
		int Timeout { get; set; }

		bool Connected { get; }

		EndPoint LocalEndPoint { get; }

		EndPoint RemoteEndPoint { get; }

		bool Poll(int microSeconds, SocketSelectMode mode);

		void Connect(EndPoint remoteEP);

		void Connect(string serverName, int serverPort);

		int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags);

		int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags);

		void Shutdown(SocketShutdown how);

		void Close();
	}
	internal interface ISocketFactory
	{
		ISocket CreateSocket();
	}
}
