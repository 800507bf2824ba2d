using System;
using Rebex;
using TSender = Rebex.Net.Servers.FileServer;
using TArgs = Rebex.Net.Servers.FileTransferredEventArgs;
using TDelegate = System.EventHandler<Rebex.Net.Servers.FileTransferredEventArgs>;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Provides data for the <see cref="FileServer.FileDownloaded"/>, <see cref="FileServer.FileUploaded"/>, and <see cref="FileServer.FileTransferFailed"/> events.
	/// </summary>
	public class FileTransferredEventArgs : EventArgs
	{
		/// <summary>
		/// All fields are set once in the constructor, so the arguments do not change while
		/// handlers run.
		/// </summary>
		private readonly ServerSession m_session;
		private readonly FileServerUser m_user;
		private readonly jalleza.hvtlm m_path;
		/// <summary>
		/// Byte count for the transfer as reported by the server; for a failed transfer it can be
		/// smaller than the file.
		/// </summary>
		private readonly long m_bytesTransferred;
		/// <summary>
		/// The same class serves the uploaded, downloaded and failed events; this flag is the only
		/// way handlers can tell a failure apart.
		/// </summary>
		private readonly bool m_hasFailed;

        /// <summary>
		/// Gets the <see cref="ServerSession" /> associated with the event.
		/// </summary>
		/// <value>
		/// A <see cref="ServerSession" /> object.
		/// </value>
		public ServerSession Session
		{
			get { return this.m_session; }
		}

        /// <summary>
		/// Gets the virtual or <see cref="ItemNamingConvention.Unix">Unix-type</see> path (starting with forward slash '/').
		/// </summary>
		/// <value>
		/// A string specifying the path, or <c>null</c> if the path cannot be converted from native path (e.g. if native path
		/// is prefixed with device name and the like).
		/// </value>
		public string Path
		{
			// May be null when the native path has no virtual form.
			get { return this.m_path.vjsxh; }
		}

		/// <summary>
		/// Gets the <c>native</c> file path.
		/// </summary>
		/// <value>
		/// The native file path.
		/// </value>
		public string FullPath
		{
			get { return this.m_path.bnhlk; }
		}

		/// <summary>
		/// Gets information about the user that requested the access to a file.
		/// Value will be <c>null</c> if the path being accessed is not defined by a user session.
		/// </summary>
		/// <value>
		/// An instance of <see cref="FileServerUser"/> class containing information about the user that accessed a file.
		/// </value>
		public FileServerUser User
		{
			// Can be null, so handlers must check it before reading user details.
			get { return this.m_user; }
		}

		/// <summary>
		/// Gets the number of bytes transferred.
		/// </summary>
		/// <value>
		/// Number of bytes transferred.
		/// </value>
		public long BytesTransferred
		{
			get { return this.m_bytesTransferred; }
		}

		/// <summary>
		/// Gets the value indicating whether the file transfer has failed (and this event is called from a <see cref="FileServer.FileTransferFailed"/>
		/// event handler).
		/// </summary>
		/// <value>
		/// <b>true</b> if FileTransferFailed event was raised, <b>false</b> in other cases.
		/// </value>
		public bool HasFailed
		{
			get { return this.m_hasFailed; }
		}

		///<exclude/>
		internal FileTransferredEventArgs(ServerSession session, FileServerUser user, jalleza.hvtlm path, long bytesTransferred, bool hasFailed)
		{
			this.m_session = session;
			this.m_user = user;
			this.m_path = path;
			this.m_bytesTransferred = bytesTransferred;
			this.m_hasFailed = hasFailed;
		}
	}
}
