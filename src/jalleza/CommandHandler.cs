using System;
using System.IO;
using Rebex.IO;

namespace jalleza
{
	/// <summary>
	/// SCP command handler. Implements SSH <c>scp</c> subcommands <c>-f</c> (send) and <c>-t</c> (receive).
	/// </summary>
	internal class CommandHandler : ProcessBase
	{
		private readonly IPathFileSystem fileSystem;
		private readonly PathHelper scpPath;
		private readonly char[] invalidNameChars;
		private readonly char[] wildcardChars;
		private string originalTarget;
		private string currentDirectory;
		private string fileMask;
		private string targetItemName;
		private bool targetCreated;
		private readonly byte[] buffer;
		private int currentLevel;
		private readonly CommandLine options;
		private bool preserveTimes;
		private bool targetIsDirectory;
		private bool recursive;
		private bool timestampProvided;
		private DateTime lastModificationTime;
		private DateTime lastAccessTime;
		private bool isWinScpClient;

		/// <summary>
		/// Checks whether a file or directory name received from the client is acceptable.
		/// </summary>
		private bool ValidateName(string name, bool allowCurrentDirectory)
		{
			// Empty names, "..", names containing a path separator, and names that fail the path
			// check are rejected. "." is allowed only for directories.
			if (name == null || name.Length == 0)
				return false;

			if (name == ".")
				return allowCurrentDirectory;

			if (name == "..")
				return false;

			if (scpPath.hpejh(name))
				return false;

			if (name.IndexOfAny(invalidNameChars) >= 0)
				return false;

			return true;
		}

		public CommandHandler(ShellContext shell, CommandLine arguments)
			: base(shell)
		{
			fileSystem = shell.jfesr;
			scpPath = fileSystem.gmlde();
			currentDirectory = shell.bkkra;
			buffer = new byte[8192];
			options = arguments;

			string client;
			shell.yjwfr.TryGetValue("SSH_CLIENT", out client);
			if (client != null && client.StartsWith("WinSCP"))
				isWinScpClient = true;

			invalidNameChars = new char[] { scpPath.yxbdk, scpPath.zbsie };
			wildcardChars = new char[] { '?', '*' };
		}

		/// <summary>
		/// Run file transfer protocol. This method is called only if the client requested and user was authenticated
		/// to use protocol SCP.
		/// </summary>
		protected override void kecpr()
		{
			try
			{
				bool isSink = options.ofyan("t") != null;
				bool isSource = options.ofyan("f") != null;

				preserveTimes = options.ofyan("p") != null;
				targetIsDirectory = options.ofyan("d") != null;
				recursive = options.ofyan("r") != null;

				// Exactly one of -t and -f must be given. Status byte 1 is sent first, and then
				// the fatal error line.
				if (isSink == isSource)
				{
					vowlf(1);
					if (!isSink)
						SendErrorLine(2, null, "Client mode is not currently supported.");
					else
						SendErrorLine(2, null, "Cannot act both as the source and the sink.");
					return;
				}

				// Only a single path argument is accepted.
				if (options.jahtp.Count > 1)
				{
					// SCP command invoked with multiple targets or sources.
					vowlf(1);
					SendErrorLine(2, null, "More than one target or source specified.");
					return;
				}

				if (options.jahtp.Count == 0)
				{
					// SCP command invoked without source or target.
					vowlf(1);
					SendErrorLine(2, null, "No target or source specified.");
					return;
				}

				// Parse target.
				string argument = options.jahtp[0];
				// The raw argument is checked before it is combined with the current directory, so
				// invalid characters are rejected before any lookup is made.
				if (scpPath.hpejh(argument))
				{
					// Input contains invalid characters.
					vowlf(1);
					SendErrorLine(2, null, "Invalid path.");
					return;
				}
				originalTarget = argument;
				currentDirectory = scpPath.lfxtf(currentDirectory, argument);

				if (isSink)
				{
					FileSystemItemInfo target = fileSystem.ywyuo(currentDirectory);
					if (!recursive)
					{
						if (target == null)
						{
							if (originalTarget.EndsWith("/", StringComparison.Ordinal)
								|| originalTarget.EndsWith("/.", StringComparison.Ordinal)
								|| originalTarget.EndsWith("/..", StringComparison.Ordinal))
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, "Is a directory.");
								return;
							}

							// Target does not exist. Up one level and look at it.
							targetItemName = scpPath.nltae(currentDirectory);
							currentDirectory = scpPath.lfxtf(currentDirectory, "..");

							target = fileSystem.ywyuo(currentDirectory);
							if (target == null)
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, "No such file or directory.");
								return;
							}

							if (target.mkfgb != ItemType.Directory)
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, "Not a directory.");
								return;
							}
						}
						else if (target.mkfgb != ItemType.Directory)
						{
							if (targetIsDirectory)
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, "Not a directory.");
								return;
							}

							targetItemName = scpPath.nltae(currentDirectory);
							currentDirectory = scpPath.lfxtf(currentDirectory, "..");
						}
					}
					else
					{
						if (target == null)
						{
							if (targetIsDirectory)
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, "No such file or directory.");
								return;
							}

							try
							{
								fileSystem.qfjex(currentDirectory);
								targetCreated = true;
							}
							catch (FileSystemOperationException ex)
							{
								vowlf(1);
								SendErrorLine(2, originalTarget, ex.Message);
								return;
							}
						}
						else if (target.mkfgb != ItemType.Directory)
						{
							vowlf(1);
							SendErrorLine(2, originalTarget, "Target is a file.");
							return;
						}
					}

					// Process commands.
					ProcessingLoop();
				}
				else
				{
					// A source ending in "/." sends only the folder's contents. The marker is kept
					// in the path so SendSingleItem names the top folder "." instead of using its
					// real name.
					if (argument.EndsWith("/.") || argument.EndsWith("/./"))
						currentDirectory += "/.";

					// See if the source contains wildcards.
					int pos = currentDirectory.LastIndexOfAny(wildcardChars);
					// A wildcard splits the path at its last slash into a folder and a mask. The
					// source is then treated as a directory whose matching entries are sent
					// without a D/E wrapper. Wildcards are recognised only in the last path
					// segment.
					if (pos >= 0)
					{
						pos = currentDirectory.LastIndexOf('/');
						fileMask = currentDirectory.Substring(pos + 1);
						// A mask in the root keeps "/" as its folder.
						currentDirectory = currentDirectory.Substring(0, pos == 0 ? 1 : pos);
						targetIsDirectory = true;
					}
					else
					{
						fileMask = null;
					}

					SendData();
				}
			}
			catch (Exception ex)
			{
				LogError(ex);
				vowlf(1);
				SendErrorLine(2, null, "Internal server error.");
			}
		}

		/// <summary>
		/// Sink: Process commands.
		/// </summary>
		private void ProcessingLoop()
		{
			// Ready to receive.
			SendErrorLine(0, null, null);
			// The loop runs until the input ends or a command reports a fatal condition.
			while (true)
			{
				string line = ReadLine();
				if (line == null)
					break;

				if (!ProcessCommand(line))
					break;
			}
		}

		/// <summary>
		/// Parses command, which contains 3 arguments separated by spaces.
		/// </summary>
		private string[] ParseCommand(string command)
		{
			int len = command.Length;
			if (len < 6)
			{
				SendErrorLine(2, null, "Invalid command.");
				return null;
			}

			// Command line is in this format: "<code><mode> <length> <name>"
			if (command[5] != ' ')
			{
				SendErrorLine(2, null, "Invalid command.");
				return null;
			}

			int size = command.IndexOf(' ', 6);
			if (size <= 6)
			{
				SendErrorLine(2, null, "Invalid length.");
				return null;
			}

			// For "C0644 1234 name.txt" this yields {"0644", "1234", "name.txt"}. The name is
			// everything after the second space, so it may itself contain spaces. A length of zero
			// characters is rejected by the check above.
			return new[] { command.Substring(1, 4), command.Substring(6, size - 6), command.Substring(size + 1) };
		}

		/// <summary>
		/// Handles a line sent by the SCP client. Returns false on fatal error.
		/// </summary>
		private bool ProcessCommand(string command)
		{
			if (command.Length <= 0)
			{
				SendErrorLine(2, null, "Invalid line received.");
				return false;
			}

			char verb = command[0];
			string path = currentDirectory;
			try
			{
				string[] parts;
				switch (verb)
				{
					case 'T':	// timestamp
						// Timestamp is encoded into <mtime> <mtimemicroseconds> <atime> <atimemicroseconds>
						parts = command.Substring(1).Split(' ');
						if (parts.Length != 4)
						{
							SendErrorLine(2, null, "Invalid number of arguments.");
							return false;
						}

						// Parse fields.
						if (!UnixTimeUtil.TryParseUnixTimestamp(parts[0], out lastModificationTime)
								|| !UnixTimeUtil.TryParseUnixTimestamp(parts[2], out lastAccessTime))
						{
							SendErrorLine(2, null, "Invalid time.");
							return false;
						}

						// WinSCP clients need an adjustment for daylight saving time.
						if (isWinScpClient)
						{
							// WinSCP times are shifted by one hour when the local time falls in
							// daylight saving. Receiving adds the hour and sending subtracts it,
							// so the two directions mirror each other.
							DateTime dt = lastModificationTime.ToLocalTime();
							if (dt.IsDaylightSavingTime())
								lastModificationTime = lastModificationTime.AddHours(1);

							dt = lastAccessTime.ToLocalTime();
							if (dt.IsDaylightSavingTime())
								lastAccessTime = lastAccessTime.AddHours(1);
						}

						timestampProvided = true;

						// Confirm.
						SendErrorLine(0, null, null);
						return true;

					case 'D':	// directory
						parts = ParseCommand(command);
						if (parts == null)
							return false;

						string directoryName = parts[2];
						if (!ValidateName(directoryName, true))
						{
							// Directory name contains invalid characters.
							SendErrorLine(1, directoryName, "Invalid directory name.");
							return true;
						}

						if (directoryName == "..")
						{
							SendErrorLine(1, directoryName, "Unexpected directory name.");
							return true;
						}

						if (currentLevel == 0)
						{
							// When the recursive target folder was just created, the first D line
							// maps onto that folder itself rather than onto a subfolder. When a
							// non-existing target name was split off, the incoming folder is
							// placed under that name.
							if (recursive && targetCreated)
								directoryName = ".";
							else if (targetItemName != null)
								directoryName = targetItemName + "/" + directoryName;
						}

						path = scpPath.lfxtf(currentDirectory, directoryName);
						FileSystemItemInfo dir = fileSystem.ywyuo(path);
						if (dir == null)
							fileSystem.qfjex(path);
						else if (dir.mkfgb != ItemType.Directory)
						{
							SendErrorLine(1, path, "A file with an identical name already exists.");
							return true;
						}

						currentDirectory = path;
						currentLevel++;
						SendErrorLine(0, null, null);
						return true;

					case 'C':	// file
						parts = ParseCommand(command);
						if (parts == null)
							return false;

						long size;
						if (!long.TryParse(parts[1], out size) || size < 0)
						{
							SendErrorLine(2, null, "Invalid file length.");
							return false;
						}

						string fileName = parts[2];
						if (!ValidateName(fileName, false))
						{
							// File name contains invalid characters.
							SendErrorLine(1, fileName, "Invalid file name.");
							return true;
						}

						// A single file sent to a target path that names a file, or one that does
						// not exist yet, is stored under the target name instead of the name the
						// client sent.
						if (currentLevel == 0 && !recursive && targetItemName != null)
							fileName = targetItemName;

						path = scpPath.lfxtf(currentDirectory, fileName);
						FileSystemItemInfo existing = fileSystem.ywyuo(path);
						if (existing != null && existing.mkfgb != ItemType.File)
						{
							SendErrorLine(1, path, "Cannot create a file because a directory with an identical name already exists.");
							return true;
						}

						return ReceiveFile(path, size);

					case 'E':	// end of directory
						SendErrorLine(0, null, null);
						// An E line at level zero has no matching D line, so it ends the session
						// after the acknowledgement.
						if (currentLevel == 0)
							return false;

						if (currentLevel > 0)
						{
							// Go up.
							currentDirectory = scpPath.lfxtf(currentDirectory, "..");
						}

						currentLevel--;
						return true;
				}

				// Any unknown command.
				SendErrorLine(1, null, "Unsupported SCP command.");
				return true;
			}
			catch (FileSystemOperationException e)
			{
				// Local error (can continue to process stream)
				SendErrorLine(1, path, e.Message);
				return true;
			}
		}

		/// <summary>
		/// Receives file from client.
		/// </summary>
		private bool ReceiveFile(string path, long size)
		{
			// Open the file.
			IOpenFile file = fileSystem.mfyoo(path, FileOpenMode.swbqo, zeopv.xizvl);
			try
			{
				// Send a confirmation - we are ready to receive the file.
				SendErrorLine(0, null, null);

				// Copy file data from the client.
				while (size > 0)
				{
					int count = (int)Math.Min(size, buffer.Length);
					count = iyhxl.Read(buffer, 0, count);
					// The stream ended before the announced length arrived, so the session ends.
					if (count == 0)
						return false;

					file.lpqbd(buffer, 0, count);
					size -= count;
				}
				file.mubei(true);
				// The file is already closed with success, so clearing it keeps the finally block
				// from closing it again as a failure.
				file = null;

				if (timestampProvided)
				{
					// Only the two times are set; every other field is null so it is left
					// unchanged. The flag is cleared so the times apply only to the file that
					// follows the T line.
					fileSystem.krbyl(path, new FileSystemItemInfo((ItemType?)null, (FileItemAttributes?)null, null, (long?)null, (DateTime?)null, lastModificationTime, lastAccessTime));
					timestampProvided = false;
				}

				// Should be zero byte at end.
				if (iyhxl.ReadByte() != 0)
				{
					SendErrorLine(2, null, "Zero byte expected.");
					return false;
				}

				// Confirm.
				SendErrorLine(0, null, null);
				return true;
			}
			catch (FileSystemOperationException e)
			{
				SendErrorLine(2, path, e.Message);
				return false;
			}
			finally
			{
				if (file != null)
					file.mubei(false);
			}
		}

		/// <summary>
		/// Source: Sends data to client.
		/// </summary>
		private void SendData()
		{
			try
			{
				// Wait until the client is ready.
				WaitCommandStatus();

				FileSystemItemInfo item;
				try
				{
					item = fileSystem.ywyuo(currentDirectory);
				}
				catch (FileSystemOperationException e)
				{
					SendErrorLine(2, currentDirectory, e.Message);
					return;
				}

				if (item == null)
				{
					SendErrorLine(2, currentDirectory, "No such file or directory.");
					return;
				}

				if (targetIsDirectory)
				{
					if (item.mkfgb != ItemType.Directory)
					{
						// A non-directory that was expected to be a directory, for example a path
						// that matches the wildcard form, is sent as a plain file.
						targetIsDirectory = false;
						recursive = false;
					}
				}
				else if (item.mkfgb != ItemType.File && !recursive)
				{
					SendErrorLine(2, currentDirectory, "Not a regular file.");
					return;
				}

				SendSingleItem(item, currentDirectory, fileMask, fileMask != null);
			}
			catch (CommandHandlerException e)
			{
				// Error reported by the client. No error should be reported in response to this error, because the client
				// is already waiting for a new command, so simply exit silently.
				LogError(e);
			}
		}

		/// <summary>
		/// Sends a file or a directory to the client.
		/// </summary>
		private bool SendSingleItem(FileSystemItemInfo item, string path, string mask, bool contentsOnly)
		{
			try
			{
				// Empty names and the "." and ".." entries are skipped, so a listing never sends
				// the folder itself or its parent; a folder whose contents alone are sent (such as
				// the root, named ".") is not skipped.
				if (item.azxnf.Length == 0)
					return true;

				if (item.azxnf[0] == '.' && !contentsOnly)
				{
					if (item.azxnf.Length == 1 || item.azxnf == "..")
						return true;
				}

				ItemType type = item.mkfgb;
				if (type == ItemType.File)
					return SendSingleFile(item, path);

				if (type != ItemType.Directory)
					return true;

				if (!contentsOnly)
				{
					string subname = path.EndsWith("/.") ? "." : item.azxnf;
					currentLevel++;
					WriteLine("D0700 0 {0}", new object[] { subname });
					WaitCommandStatus();
				}

				if (mask == null)
					mask = "*";

				if (recursive || contentsOnly)
				{
					wrrok subDir = fileSystem.fpkzo(path, mask);
					try
					{
						while (true)
						{
							item = subDir.zvteo();
							if (item == null)
								break;

							// Entries carrying either of these attribute flags are not sent.
							if ((item.pfbdi & (FileItemAttributes.yawwk | FileItemAttributes.vnkyh)) != 0)
								continue;

							// Without -r only the files that a wildcard matches are sent.
							if (!recursive && item.mkfgb != ItemType.File)
								continue;

							// A failure inside a subtree stops the whole transfer. The enumerator
							// is still closed by the finally block.
							if (!SendSingleItem(item, scpPath.lfxtf(path, item.azxnf), null, false))
								return false;
						}
					}
					finally
					{
						subDir.mubei(true);
					}
				}

				if (!contentsOnly)
				{
					WriteLine("E", new object[0]);
					WaitCommandStatus();
					currentLevel--;
				}

				return true;
			}
			catch (FileSystemOperationException ex)
			{
				// Local error (can continue to process stream)
				SendErrorLine(2, path, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Sends a single file to the client.
		/// </summary>
		private bool SendSingleFile(FileSystemItemInfo item, string path)
		{
			try
			{
				if (preserveTimes)
				{
					lastModificationTime = item.jbbsb;
					lastAccessTime = item.ksvnt;

					// WinSCP clients need an adjustment for daylight saving time.
					if (isWinScpClient)
					{
						DateTime dt = lastModificationTime.ToLocalTime();
						if (dt.IsDaylightSavingTime())
							lastModificationTime = lastModificationTime.AddHours(-1);

						dt = lastAccessTime.ToLocalTime();
						if (dt.IsDaylightSavingTime())
							lastAccessTime = lastAccessTime.AddHours(-1);
					}

					WriteLine("T{0} 0 {1} 0", new object[] { UnixTimeUtil.ToUnixTimestamp(lastModificationTime), UnixTimeUtil.ToUnixTimestamp(lastAccessTime) });
					WaitCommandStatus();
				}

				IOpenFile file = fileSystem.mfyoo(path, FileOpenMode.tuxzy, zeopv.xppiz);
				bool status = false;

				long size;
				try
				{
					// The length is taken from the listing before the file is read. If the file
					// shrinks, the loop below stops early and padding makes up the difference; if
					// it grows, only the announced bytes are sent.
					size = item.wklry;
					WriteLine("C0700 {0} {1}", new object[] { size, item.azxnf });
					WaitCommandStatus();

					while (size > 0)
					{
						EnsureNotShutDown();
						int count = (int)Math.Min(size, buffer.Length);
						count = file.klybx(buffer, 0, count);
						if (count == 0)
							break;

						ttpni.Write(buffer, 0, count);
						size -= count;
					}
					status = true;
				}
				finally
				{
					file.mubei(status);
				}

				// From here on the buffer is used only as zero padding. If the file yields fewer
				// bytes than the length announced in the C line, the rest is filled with zeros so
				// the client still receives exactly the promised count.
				Array.Clear(buffer, 0, buffer.Length);

				// Send missing bytes.
				while (size > 0)
				{
					EnsureNotShutDown();
					int count = (int)Math.Min(size, buffer.Length);
					ttpni.Write(buffer, 0, count);
					size -= count;
				}

				// File needs confirmation too.
				ttpni.WriteByte(0);

				// Wait confirmation.
				WaitCommandStatus();
				return true;
			}
			catch (FileSystemOperationException e)
			{
				// Local error (can continue to process stream)
				SendErrorLine(2, path, e.Message);
				return false;
			}
		}

		/// <summary>
		/// Waits for the client's status report.
		/// </summary>
		private void WaitCommandStatus()
		{
			// A non-zero byte from the client is followed by an error line. It is raised as an
			// exception, and SendData catches it without sending a reply.
			int mode = iyhxl.ReadByte();
			if (mode != 0)
			{
				// Error occurred on the client.
				string message = ReadLine();
				throw new CommandHandlerException(apdrl.esukn("Error {0} reported by the SCP sink ({1}).", mode, message));
			}
		}

		/// <summary>
		/// Sends status or error notification to the client.
		/// </summary>
		private void SendErrorLine(byte errorCode, string path, string message)
		{
			Stream stream = ttpni;
			// Status byte 0 means ready or OK, 1 is a warning the client may continue past, 2 is
			// fatal. Only non-zero codes are followed by a text line, and trailing periods are
			// trimmed so "Is a directory." is sent as "scp: path: Is a directory".
			stream.WriteByte(errorCode);
			if (errorCode == 0)
				return;

			if (message == null)
				message = "Internal error";
			else
				message = message.TrimEnd('.');

			if (path != null)
				WriteLine("scp: {0}: {1}", new object[] { path, message });
			else
				WriteLine("scp: {0}", new object[] { message });
		}

		private class CommandHandlerException : Exception
		{
			public CommandHandlerException(string message)
				: base(message)
			{ }
		}
	}
}
