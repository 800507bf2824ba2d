/*
 * Public enumerations for a file server. They name the file system action or protocol a request
 * concerns, the permission bits for file operations, the session states, and the shell and tunnel
 * request kinds. Only FileSystemOperation is a flags set that callers OR together; the other enums
 * each hold one value at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Rebex.Net.Servers
{
	public enum FileServerAction
	{
		OpenDirectory = 1,
		CreateDirectory,
		DeleteDirectory,
		OpenFile,
		DeleteFile,
		/// <summary>
		/// CopyFile and Rename keep their places (6 and 7). Removing them would shift GetItemInfo
		/// from 8 and SetItemInfo from 9.
		/// </summary>
		[Obsolete("CopyFile action is no longer used. It is now reported as two respective OpenFile actions.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		CopyFile,
		[Obsolete("Rename action is no longer used. File rename/move action is reported as OpenFile/DeleteFile actions, Directory rename/move is reported as CreateDirectory/DeleteDirectory actions.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		Rename,
		GetItemInfo,
		SetItemInfo
	}

	public enum FileServerProtocol
	{
		Sftp = 1,
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		Scp,
		Shell,
		Tunneling
	}

	[Flags]
	public enum FileSystemOperation : long
	{
		Read = 0x1L,
		Write = 0x2L,
		Create = 0x4L,
		Delete = 0x8L,
		List = 0x10L,
		/// <summary>
		/// No permission is needed: Allow and Deny of any operation leave access granted.
		/// </summary>
		Unrestricted = 0x0L,
		/// <summary>
		/// 0x7FF sets bits 0 to 10, while the five named operations together only use 0x1F.
		/// </summary>
		All = 0x7FFL
	}

	public enum SessionState
	{
		Closed,
		Initializing,
		KeyExchange,
		Authentication,
		Running,
		Closing
	}

	public enum ShellType
	{
		Default,
		Empty,
		Scp
	}

	public enum TunnelRequestType
	{
		OutgoingTunnel,
		IncomingTunnel,
		StartListening
	}
}
