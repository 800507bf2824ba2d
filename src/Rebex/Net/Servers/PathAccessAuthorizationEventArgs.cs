using System;
using System.Security;
using Rebex.Net.Servers;

namespace Rebex.Net.Servers
{
	/// <summary>
	/// Provides data for the <see cref="FileServer.PathAccessAuthorization"/> event.
	/// </summary>
	public class PathAccessAuthorizationEventArgs : EventArgs
	{
		private readonly ServerSession m_session;
		private readonly FileServerUser m_user;
		private readonly jalleza.hvtlm m_path;

		private bool m_allow;

		private readonly FileSystemOperation m_fileSystemOperation;
		private readonly FileServerAction m_action;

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
			// May be null when the native path has no virtual form, so handlers must check it
			// before use.
			get { return this.m_path.vjsxh; }
		}

		/// <summary>
		/// Gets the <c>native</c> path.
		/// </summary>
		/// <value>
		/// Native path.
		/// </value>
		public string FullPath
		{
			get { return this.m_path.bnhlk; }
		}

		/// <summary>
		/// Gets information about the user accessing the filesystem.
		/// </summary>
		/// <value>
		/// An object that contains properties like: user name, home path, permitted operations.
		/// </value>
		public FileServerUser User
		{
			get { return this.m_user; }
		}

		/// <summary>
		/// Read by the server after the event handlers return to decide whether the operation
		/// proceeds.
		/// </summary>
		internal bool IsAllowed
		{
			get { return this.m_allow; }
		}

		/// <summary>
		/// Gets type of the file server action being processed.
		/// </summary>
		/// <value>
		/// The <see cref="FileServerAction">type of action</see>.
		/// </value>
		/// <remarks>The value is <see cref="FileServerAction.Stat">FileServerCommand.Stat</see>
		/// for the <see cref="FileServer.PathAccess"/> event. For other operations, the value reflects
		/// the action being performed (e.g <see cref="System.IO.File.Delete">File.Delete</see> leads to o <see cref="FileServerAction.Delete">FileServerCommand.Delete</see> action).</remarks>
		public FileServerAction Action
		{
			get { return this.m_action; }
		}

		/// <summary>
		/// Gets the value that specifies operations permissions required for the path where the operation is performed (more that one operation may be required).
		/// </summary>
		/// <value>The required operations. This is a mask of several values, e.g. a combination <c>FileSystemOperation.Create | FileServerPermissions.WriteData</c>
		/// means that both create and write data operations will be performed (e.g. the result of <see cref="File.Create">File.Create</see>). If you set a flag Allow (to <c>true</c>),
		/// which is not specified in this mask, it will be ignored.</value>
		/// <remarks>The value is <see cref="FileSystemOperation.List"/>
		/// for the <see cref="FileServer.PathAccess"/> event. For other operations, the value reflects
		/// the permissions required for the particular operation (e.g <see cref="System.IO.File.Delete">File.Delete</see> requires <see cref="FileSystemOperation.Delete"/>,
		/// <see cref="System.IO.File.OpenRead">File.OpenRead</see> requires <see cref="FileSystemOperation.Read"/> permissions.</remarks>
		public FileSystemOperation RequestedOperations
		{
			get { return this.m_fileSystemOperation; }
		}

		/// <exclude/>
		internal PathAccessAuthorizationEventArgs(ServerSession session, FileServerUser user, jalleza.hvtlm path, FileSystemOperation operations, FileServerAction action)
		{
			this.m_session = session;
			this.m_user = user;
			this.m_path = path;
			// Access is granted unless a handler calls Deny or a narrowing Allow.
			this.m_allow = true; // Let's be polite. "No" is a hard word to say.
			// The mask of operations this single request needs; the Allow and Deny overloads test
			// against it.
			this.m_fileSystemOperation = operations;
			this.m_action = action;
		}

		/// <summary>
		/// Authorizes all requested operations for the requested path.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Sets the <see cref="IsAllowed"/> property value to <c>true</c>. If <see cref="Deny()"/> is called after
		/// a call to <see cref="Allow()"/>, the reject takes precedence and the specific server operation will be
		/// forbidden.
		/// </para>
		/// <para>
		/// Use this method if you want to allow access to all requested file system operations for the specified
		/// path and user. You can use other method overloads, if you want to audit some specific operations
		/// regardless of the authorization.
		/// </para>
		/// </remarks>
		/// <seealso cref="Deny()"/>
		public void Allow() { this.m_allow = true; }

		/// <summary>
		/// Authorizes all requested operations for the requested path that are also in the set of allowed operations
		/// provided in the <c>operation</c> parameter.
		/// </summary>
		/// <param name="operation">
		/// <para>The mask of operations that are authorized - all other operations in the
		/// <see cref="RequestedOperations"/> mask will be rejected.</para>
		/// <para>Typical values are <see cref="FileSystemOperation.List">
		/// FileSystemOperation.List</see>, <see cref="FileSystemOperation.CreateDirectory">
		/// FileSystemOperation.CreateDirectory</see>,
		/// <see cref="FileSystemOperation.OpenRead">FileSystemOperation.OpenRead</see>,
		/// <see cref="FileSystemOperation.OpenWrite">FileSystemOperation.OpenWrite</see>,
		/// <see cref="FileSystemOperation.Create">FileSystemOperation.Create</see>,
		/// <see cref="FileSystemOperation.Delete">FileSystemOperation.Delete</see>,
		/// <see cref="FileSystemOperation.Stat">FileSystemOperation.Stat</see>,
		/// <see cref="FileSystemOperation.Rename">FileSystemOperation.Rename</see>,
		/// <see cref="FileSystemOperation.ReadAttributes">FileSystemOperation.ReadAttributes</see>,
		/// <see cref="FileSystemOperation.WriteAttributes">FileSystemOperation.WriteAttributes</see>.</para>
		/// </param>
		/// <remarks>
		/// <para>
		/// Sets the <see cref="IsAllowed"/> property value to <c>true</c> if the <see cref="RequestedOperations"/>
		/// is a subset of operations provided in the <c>operation</c> parameter.
		/// In other cases (the <see cref="RequestedOperations"/> contain operations that are not in the
		/// <c>operation</c> subset), the <see cref="IsAllowed"/> value is set to <c>false</c>.
		/// </para>
		/// <para>
		/// Example: 
		/// </para>
		/// <code>
		/// e.RequestedOperations = FileSystemOperation.CreateDirectory | FileSystemOperation.OpenWrite
		/// // set the value of e.Allow to true
		/// e.Allow(FileSystemOperation.CreateDirectory | FileSystemOperation.OpenWrite)
		/// 
		/// // set the value of e.Allow to true
		/// e.Allow(FileSystemOperation.OpenRead | FileSystemOperation.CreateDirectory | FileSystemOperation.OpenWrite)
		/// 
		/// // set the value of e.Allow to false - the requested operations contain OpenWrite operation that is not in the subset.
		/// e.Allow(FileSystemOperation.OpenRead | FileSystemOperation.CreateDirectory)
		/// </code>
		/// </remarks>
		/// <seealso cref="Deny(FileSystemOperation)"/>
		public void Allow(FileSystemOperation operation)
		{
			// we may be called in parallel, so we need to set it in a single instruction
			this.m_allow = (~operation & this.m_fileSystemOperation) == 0;
		}

		/// <summary>
		/// Denies all requested operations for the requested path.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Sets the <see cref="IsAllowed"/> property value to <c>false</c>.
		/// </para>
		/// <para>
		/// Use this method if you want to deny access to all requested file system operations for the specified
		/// path and user. You can use other method overloads, if you want to audit some specific operations
		/// regardless of the authorization.
		/// </para>
		/// </remarks>
		/// <seealso cref="Allow()"/>
		public void Deny() { this.m_allow = false; }

		/// <summary>
		/// Denies all requested operations for the requested path that are also in the set of denied operations
		/// provided in the <c>operation</c> parameter.
		/// </summary>
		/// <param name="operation">
		/// <para>The mask of operations or operation combinations that are forbidden.</para>
		/// <para>Possible values are <see cref="FileSystemOperation.List">
		/// FileSystemOperation.List</see>, <see cref="FileSystemOperation.CreateDirectory">
		/// FileSystemOperation.CreateDirectory</see>,
		/// <see cref="FileSystemOperation.OpenRead">FileSystemOperation.OpenRead</see>,
		/// <see cref="FileSystemOperation.OpenWrite">FileSystemOperation.OpenWrite</see>,
		/// <see cref="FileSystemOperation.Create">FileSystemOperation.Create</see>,
		/// <see cref="FileSystemOperation.Delete">FileSystemOperation.Delete</see>,
		/// <see cref="FileSystemOperation.Stat">FileSystemOperation.Stat</see>,
		/// <see cref="FileSystemOperation.Rename">FileSystemOperation.Rename</see>,
		/// <see cref="FileSystemOperation.ReadAttributes">FileSystemOperation.ReadAttributes</see>,
		/// <see cref="FileSystemOperation.WriteAttributes">FileSystemOperation.WriteAttributes</see>.</para>
		/// </param>
		/// <remarks>
		/// <para>
		/// Sets the <see cref="IsAllowed"/> property value to <c>false</c> if there is a common element
		/// in the values provided in the <c>operation</c> parameter and the <see cref="RequestedOperations"/>.
		/// In other cases (the <c>operation</c> parameter lists only operations that are not present in the
		/// <see cref="RequestedOperations"/> set), the <see cref="IsAllowed"/> value is set to <c>true</c>.
		/// </para>
		/// <para>
		/// Example: 
		/// </para>
		/// <code>
		/// e.RequestedOperations = FileSystemOperation.CreateDirectory | FileSystemOperation.OpenWrite
		/// // set the value of e.Allow to false
		/// e.Deny(FileSystemOperation.CreateDirectory)
		/// 
		/// // set the value of e.Allow to false
		/// e.Deny(FileSystemOperation.OpenWrite | FileSystemOperation.CreateDirectory)
		/// 
		/// // set the value of e.Allow to true - the mask contains none of the requested operations
		/// e.Deny(FileSystemOperation.OpenRead)
		/// </code>
		/// </remarks>
		/// <seealso cref="Allow(FileSystemOperation)"/>
		public void Deny(FileSystemOperation operation)
		{
			// we may be called in parallel, so we need to set it in a single instruction
            this.m_allow = (operation & this.m_fileSystemOperation) == 0;
		}
	}
}
