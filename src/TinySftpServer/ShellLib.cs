using Rebex;
using Rebex.IO;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace TinySftpServer {
	class VirtualShell : InteractiveProgram {
		readonly ShellContext shellContext;
		readonly string commandLine;
		readonly UserSession session;
		readonly VirtualFileSystem fileSystem;
		readonly PathResolver paths;

		readonly string hostName;
		readonly string shellName;
		readonly string promptFormat;
		readonly string welcomeMessage;
		bool isWinScp;

		public VirtualShell(ShellContext shell, string argument)
			: base(shell) {
			shellContext = shell;
			commandLine = argument;
			session = shell.Session;
			fileSystem = shell.FileSystem;
			paths = fileSystem.GetPathResolver();

			// settings
			hostName = session.GetSetting<string>(ShellSetting.HostName, "localhost");
			shellName = session.GetSetting<string>(ShellSetting.ShellName, "Rebex Virtual Shell");
			promptFormat = session
				.GetSetting<string>(ShellSetting.Prompt, "{USERNAME}@{HOSTNAME}:{CURRENTPATH}$ ")
				.Replace("{USERNAME}", "{0}").Replace("{HOSTNAME}", "{1}").Replace("{CURRENTPATH}", "{2}");
			string hints = shell.IsCommandEnabled("help") ? "\nFor a list of supported commands, type 'help'." : "";
			ShellSetting msgs = shell.IsInteractive ? ShellSetting.InteractiveWelcomeMessage : ShellSetting.WelcomeMessage;
			welcomeMessage = session.GetSetting<string>(msgs, TextUtil.Format("Welcome to {0}!{1}", shellName, hints));
			if ((welcomeMessage == string.Empty)) {
				welcomeMessage = null;
			}
			string ssh_client;
			shell.EnvironmentVariables.TryGetValue("SSH_CLIENT", out ssh_client);
			if ((ssh_client != null)
				&& ssh_client.StartsWith("WinSCP")) {
				isWinScp = true;
			}
		}

		protected override void RunCore() {
			try {
				Dictionary<string, string> env = shellContext.EnvironmentVariables;
				const string STATUS_NAME = "?", STATUS_VALUE = "0";
				env[STATUS_NAME] = STATUS_VALUE;
				env["0"] = "-sh";
				int ret;
				if ((commandLine != null)) {
					ExecuteCommandLine(commandLine, out ret);
					Exit(ret);
					return;
				}
				ShellProgram scope;
				if ((session.TryRunCustomCommand(shellContext, this, "sh", null, out ret, out scope) == true)) {
					if ((scope != null)) {
						shellContext.RunProgram(scope);
					} else {
						Exit(ret);
					}
					return;
				}
				if ((welcomeMessage != null)) {
					WriteLine(welcomeMessage);
				}
				StringBuilder sb = new StringBuilder();
				while (true) {
					WritePrompt();
					sb.Length = 0;
					while (true) {
						string line = ReadLine();
						if ((line == null)) {
							return;
						}
						if ((line.Length == 0)) {
							// new line - cancel command.
							break;
						}
						sb.Append(line);
						if ((sb[sb.Length - 1] == '\\')) {
							sb.Remove(sb.Length - 1, 1);
							Write("> ");
							continue;
						}
						break;
					}
					if ((sb.Length == 0)) {
						continue;
					}
					if ((ExecuteCommandLine(sb.ToString(), out ret) == true)) {
						continue;
					}
					WriteLine("Disconnecting...");
					return;
				}
			} catch (FileSystemAccessException e) {
				session.Log(LogLevel.Debug, "Filesystem access error: {0}", e.Message);
			}
		}

		void WritePrompt() {
			if (Terminal == null) {
				return;
			}
			string path = shellContext.CurrentPath;
			if (path.Length > 32) {
				path = path.Substring(0, 14) + "..." + path.Substring(path.Length - 15);
			}
			Write(promptFormat, session.UserName, hostName, path);
		}

		bool ExecuteCommandLine(string line, out int exitCode) {
			string expr = line;
			{
				const string WINSCP_BEGIN = "echo \"WinSCP: this is begin-of-file\" ;", WINSCP_END = " ; echo \"WinSCP: this is end-of-file:$?\"";
				if ((isWinScp == true)) {
					if ((expr.EndsWith(WINSCP_END) == true)) {
						expr = expr.Substring(0, expr.Length - WINSCP_END.Length);
					}
					if ((expr.StartsWith(WINSCP_BEGIN) == true)) {
						expr = expr.Substring(WINSCP_BEGIN.Length);
					}
					session.Log(LogLevel.Debug, "Executing command (WinSCP): {0}", expr);
				} else {
					session.Log(LogLevel.Debug, "Executing command: {0}", expr);
				}
			}
			StringBuilder sb = new StringBuilder();
			int i = 0;
			exitCode = 0;
			while ((i < line.Length)) {
				// parse command line
				// trim spaces
				while ((i < line.Length && line[i] == ' ')) {
					i++;
				}
				// read cmd
				int si = line.IndexOf(' ', i);
				if ((si < 0)) {
					// doesn't seem to have any args
					si = line.IndexOf(';', i);
				}
				if ((si < 0)) {
					si = line.Length;
				}
				string cmd = line.Substring(i, si - i);

				// read arguments
				bool dblquote = false;
				sb.Length = 0;
				for (i = si + 1; i < line.Length; ) {
					char c = line[i++];
					bool ende = false;
					switch (c) {
						case '"':
							dblquote = !dblquote;
							sb.Append(c);
							break;
						case ';':
							ende = !dblquote;
							break;
						default:
							sb.Append(c);
							break;
					}
					if ((ende == true)) {
						break;
					}
				}

				// execute command
				int ret = 0;
				ShellProgram scope = null;
				CommandArguments arguments = new CommandArguments(sb, shellContext.EnvironmentVariables, true);
				CommandArguments rawArguments = new CommandArguments(sb, shellContext.EnvironmentVariables, false);
				if ((session.TryRunCustomCommand(shellContext, this, cmd, rawArguments, out ret, out scope) == false)) {
					string originalCommand = cmd;
					if ((shellContext.IsCommandEnabled(cmd) == false)) {
						cmd = null;
					}
					bool supported = true;
					switch (cmd) {
						case null:
							supported = false;
							break;
						case "":
							break;
						case "rcp":
						case "scp":
							scope = new ScpProgram(shellContext, arguments);
							break;
						case "set":
							PrintVariables(arguments);
							break;
						case "echo":
							Echo(arguments);
							break;
						case "help":
							WriteLine("Supported commands:");
							WriteLine(" whoami  uname   hostname");
							WriteLine(" echo    mv      rm");
							WriteLine(" pwd     mkdir   rmdir");
							WriteLine(" dir     cp      ls");
							WriteLine(" groups  cd      set");
							WriteLine(" exit    help");
							break;
						case "pwd":
							WriteLine(shellContext.CurrentPath);
							break;
						case "whoami":
							WriteLine(shellContext.Session.UserName);
							break;
						case "groups":
							WriteLine("users");
							break;
						case "exit":
							return false;
						case "cd":
							ret = ChangeDirectory(arguments);
							break;
						case "dir":
						case "passwd":
						case "ls":
						case "rm":
						case "mv":
						case "cp":
						case "mkdir":
						case "rmdir":
							scope = new FileCommand(shellContext, cmd, arguments);
							break;
						case "uname":
							WriteLine(shellName);
							break;
						case "hostname":
							WriteLine(hostName);
							break;
						default:
							// command not found
							supported = false;
							break;
					}
					if ((supported == false)) {
						WriteLine("-sh: Command '{0}' not supported.", originalCommand);
						ret = 127;
					}
				}
				if ((scope != null)) {
					ret = shellContext.RunProgram(scope);
				}
				exitCode = ret;
				shellContext.EnvironmentVariables["?"] = ret.ToString();
			}
			return true;
		}

		void PrintVariables(CommandArguments arguments) {
			if ((arguments.Items.Count == 0)) {
				foreach (string key in shellContext.EnvironmentVariables.Keys) {
					WriteLine("{0}={1}", key, shellContext.EnvironmentVariables[key]);
				}
				return;
			}
		}

		void Echo(CommandArguments arguments) {
			for (int i = 0; i < arguments.Items.Count; i++) {
				string src = arguments.Items[i];
				if ((i > 0)) {
					Write(" ");
				}
				Write(src);
			}
			WriteLine(string.Empty);
		}

		int ChangeDirectory(CommandArguments arguments) {
			try {
				string path = (arguments.Items.Count == 0) ? session.GetHomePath() : paths.Combine(shellContext.CurrentPath, arguments.Items[0]);

				FileSystemItem info = fileSystem.GetItem(path);

				if (info != null && info.ItemType == ItemType.Directory) {
					shellContext.CurrentPath = paths.Combine(path, "../" + info.Name);
				} else {
					WriteLine("cd: No such directory.");
					return 1;
				}
			} catch (Exception ex) {
				WriteLine(ex.Message);
				return 127;
			}
			return 0;
		}
	}

	class TerminalEmulator {
		readonly ShellContext shellContext;
		Stream output;
		Stream dataStream; // emulator data stream
		string terminalType = null;
		int width; // terminal width
		int height; // terminal height
		int column = 1;
		int row = 0;
		int savedColumn;
		int savedRow;

		public Stream DataStream {
			get {
				return dataStream;
			}
		}

		public string TerminalType {
			get {
				return terminalType;
			}
		}

		public TerminalEmulator(ShellContext shell) {
			shellContext = shell;
			dataStream = new TerminalStream(this);
		}
		void WriteOutput(byte[] buffer, int offset, int count) {
			Stream s;
			if ((s = output) == null) {
				output = s = shellContext.OpenOutputStream();
			}
			s.Write(buffer, offset, count);
		}
		void CloseOutput() {
			{
				Stream r;
				if ((r = output) != null) {
					r.Close();
				}
			}
		}
		void WriteBuffer(MemoryStream ms) {
			if ((ms.Length == 0)) {
				return;
			}
			this.WriteOutput(ms.GetBuffer(), 0, (int)ms.Length);
		}
		void WriteSequence(string sequence) {
			if ((sequence.Length == 0)) {
				return;
			}
			byte[] seq = System.Text.Encoding.ASCII.GetBytes(sequence);
			this.WriteOutput(seq, 0, seq.Length);
		}

		public void SetTerminal(string type, int columns, int rows) {
			terminalType = type;
			width = columns;
			height = rows;
		}

		public void Write(byte[] buffer, int offset, int count) {
			if ((count == 0)) {
				return;
			}

			if ((terminalType == null)) {
				this.WriteOutput(buffer, offset, count);
				return;
			}
			MemoryStream ms = new MemoryStream();
			for (int i = 0; i < count; i++) {
				byte data = buffer[offset + i];
				switch (data) {
					case 9: // TAB
						ms.WriteByte(32); ms.WriteByte(32); ms.WriteByte(32);
						column += 3;
						data = 32; // space
						goto default;
					case 13:
						column = 1;
						ms.WriteByte(13); // CR
						break;
					case 11:
					case 10: // LF
						column = 1;
						if ((row > 0 && row < height)) {
							row++;
						}
						if ((data != 11)) {
							ms.WriteByte(13); // CR
						}
						ms.WriteByte(10); // LF
						break;
					case 12: // FF
						column = 1;
						row = 0;
						ms.WriteByte(12);
						break;
					case 8: // BS
						MoveCursor(ms, -1);
						break;
					case 127: // DEL
						EraseBack(ms);
						break;
					case 27: // ESC
						data = 32;
						goto default;
					default: {
							ms.WriteByte(data);
							if ((data >= 32)) {
								if ((column >= width)) {
									goto case 10;
								}
								column++;
							}
						} break;
				}
			}

			this.WriteOutput(ms.GetBuffer(), 0, (int)ms.Length);
		}

		public void Clear() {
			this.WriteSequence("\x001b[2J\x001b[H");
			column = 0;
			row = 0;
		}

		public void SaveCursor() {
			this.WriteSequence("\x001b[s");
			savedColumn = column;
			savedRow = row;
		}

		public void RestoreCursor() {
			this.column = savedColumn;
			row = savedRow;
			this.WriteSequence("\x001b[u");
		}

		public void RequestCursorPosition() {
			this.WriteSequence("\x001b[6n");
		}

		public void EraseBack() {
			MemoryStream ms = new MemoryStream();
			this.EraseBack(ms);
			this.WriteBuffer(ms);
		}

		public void MoveCursor(int offset) {
			MemoryStream ms = new MemoryStream();
			this.MoveCursor(ms, offset);
			this.WriteBuffer(ms);
		}

		public void MoveCursorBack(int offset) {
			MoveCursor(-offset);
		}

		void WriteAscii(MemoryStream ms, string text) {
			for (int i = 0; i < text.Length; i++) {
				ms.WriteByte((byte)text[i]);
			}
		}

		void EraseBack(MemoryStream ms) {
			if ((column > 1)) {
				this.WriteAscii(ms, "\x0008 \x0008");
				column--;
				return;
			}
			if ((row == 1)) {
				return;
			}
			this.WriteAscii(ms, "\x001b[A");
			this.WriteAscii(ms, "\x001b[" + (width - 1) + "C");
			this.WriteAscii(ms, " \x0008");
			column = width;
			if ((row > 1)) {
				row--;
			}
		}

		void MoveCursor(MemoryStream ms, int offset) {
			if ((offset == 0)) {
				return;
			}
			if (((offset == -1) && (column > 1))) {
				ms.WriteByte(0x08); // BS
				column--;
				return;
			}

			int pos = column - 1;
			pos += (row - 1) * width;
			pos += offset;

			int max;
			if ((row > 0)) {
				max = width * height;
				if ((pos < 0)) {
					pos = 0;
				}
				if ((pos >= max)) {
					pos = max - 1;
				}
			}

			int newRow, newColumn;
			if ((pos >= 0)) {
				newRow = (pos / width) + 1;
				newColumn = (pos % width) + 1;
			} else {
				newRow = pos / width;
				newColumn = width - (-(pos + 1) % width);
			}
			int dx = newColumn - column;
			int dy = newRow - row;

			column = newColumn;
			if ((row > 0)) {
				row = newRow;
			}

			if ((dy < -1)) {
				this.WriteAscii(ms, "\x001b[" + (-dy) + "A");
			} else {
				if ((dy == -1)) {
					this.WriteAscii(ms, "\x001b[A");
				} else {
					if ((dy == 1)) {
						if ((newColumn == 1)) {
							this.WriteAscii(ms, "\r\n");
							return;
						}
						this.WriteAscii(ms, "\x001b[B");
					} else {
						if ((dy > 1)) {
							this.WriteAscii(ms, "\x001b[" + dy + "B");
						}
					}
				}
			}

			if ((dx < -1)) {
				this.WriteAscii(ms, "\x001b[" + (-dx) + "D");
			} else {
				if ((dx == -1)) {
					ms.WriteByte(0x08); // BS
				} else {
					if ((dx == 1)) {
						this.WriteAscii(ms, "\x001b[C");
					} else {
						if ((dx > 1)) {
							this.WriteAscii(ms, "\x001b[" + dx + "C");
						}
					}
				}
			}
		}

		class TerminalStream : DisposableStream {
			bool disposed;
			readonly TerminalEmulator terminal;
			public TerminalStream(TerminalEmulator terminal) {
				this.terminal = terminal;
			}

			public override bool CanRead {
				get { return false; }
			}

			public override bool CanSeek {
				get { return false; }
			}

			public override bool CanWrite {
				get { return true; }
			}

			public override void Flush() {
				// NOP
			}

			public override long Length {
				get {
					throw new NotSupportedException();
				}
			}

			public override long Position {
				get {
					throw new NotSupportedException();
				}
				set {
					throw new NotSupportedException();
				}
			}

			public override int Read(byte[] buffer, int offset, int count) {
				throw new NotSupportedException();
			}

			public override long Seek(long offset, SeekOrigin origin) {
				throw new NotSupportedException();
			}

			public override void SetLength(long value) {
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count) {
				if ((disposed)) {
					throw new ObjectDisposedException("Stream");
				}
				terminal.Write(buffer, offset, count);
			}

			protected override void OnDisposing() {
				disposed = true;
				terminal.CloseOutput();
			}
		}
	}

	class ShellException : Exception {
		public ShellException(string message)
			: base(message) {
		}
	}
}
