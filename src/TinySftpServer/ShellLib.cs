/*
 * Runs a small command shell for one session. VirtualShell either runs a single command line given
 * to it or, given none, shows an optional welcome text and loops reading lines. Each
 * semicolon-separated command goes to a session hook first and to built-in handlers only when that
 * hook returns false. Commands needing their own program (scp, file commands) become objects run
 * through the shell context, and each exit code is stored in the '?' environment variable.
 * TerminalEmulator rewrites text written to its write-only stream for the terminal, tracking
 * cursor column and row to turn tabs, wrapping, backspace and delete into cursor moves.
 */
using Rebex;
using Rebex.IO;
using Rebex.Net.Servers;
using jalleza;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace TinySftpServer {
	class VirtualShell : ProcessBase {
		readonly ShellContext shellContext;
		/// <summary>
		/// When non-null, the shell runs only this line and ends instead of prompting.
		/// </summary>
		readonly string commandLine;
		readonly dhctl session;
		readonly IPathFileSystem fileSystem;
		readonly PathHelper paths;

		readonly string hostName;
		readonly string shellName;
		readonly string promptFormat;
		readonly string welcomeMessage;
		/// <summary>
		/// Set only in the constructor, from the SSH_CLIENT variable, and read only by
		/// ExecuteCommandLine to strip the begin/end echo wrappers before logging.
		/// </summary>
		bool isWinScp;

		public VirtualShell(ShellContext shell, string argument)
			: base(shell) {
			shellContext = shell;
			commandLine = argument;
			session = shell.tzzya;
			fileSystem = shell.jfesr;
			paths = fileSystem.gmlde();

			// settings
			hostName = session.vpzif<string>(ShellParameter.AppHostName, "localhost");
			shellName = session.vpzif<string>(ShellParameter.AppName, "Rebex Virtual Shell");
			// Named placeholders become composite-format slots {0} to {2}, which WritePrompt fills
			// with the user name, hostName and the shortened current path.
			promptFormat = session
				.vpzif<string>(ShellParameter.AppPrompt, "{USERNAME}@{HOSTNAME}:{CURRENTPATH}$ ")
				.Replace("{USERNAME}", "{0}").Replace("{HOSTNAME}", "{1}").Replace("{CURRENTPATH}", "{2}");
			string hints = shell.IsCommandEnabled("help") ? "\nFor a list of supported commands, type 'help'." : "";
			ShellParameter msgs = shell.dvled ? ShellParameter.AppWelcomeMessage : ShellParameter.ForceWelcomeMessage;
			welcomeMessage = session.vpzif<string>(msgs, apdrl.xrqkm("Welcome to {0}!{1}", shellName, hints));
			// A configured empty message becomes null, so the welcome line is skipped entirely
			// rather than printing a blank line.
			if ((welcomeMessage == string.Empty)) {
				welcomeMessage = null;
			}
			string ssh_client;
			shell.yjwfr.TryGetValue("SSH_CLIENT", out ssh_client);
			if ((ssh_client != null)
				&& ssh_client.StartsWith("WinSCP")) {
				isWinScp = true;
			}
		}

		protected override void kecpr() {
			try {
				Dictionary<string, string> env = shellContext.yjwfr;
				// The status variable starts at "0" so "$?"-style lookups have a value before any
				// command runs.
				const string STATUS_NAME = "?", STATUS_VALUE = "0";
				env[STATUS_NAME] = STATUS_VALUE;
				env["0"] = "-sh";
				int ret;
				// One-shot mode: the exit code of the last command on the line becomes the result
				// passed to vowlf.
				if ((commandLine != null)) {
					ExecuteCommandLine(commandLine, out ret);
					vowlf(ret);
					return;
				}
				mguqm scope;
				// If the session hook handles "sh" itself, the interactive loop never starts; a
				// returned scope is run as a program and its code is used instead of ret.
				if ((session.nnqfc(shellContext, this, "sh", null, out ret, out scope) == true)) {
					if ((scope != null)) {
						vowlf(shellContext.RunProgram(scope));
					} else {
						vowlf(ret);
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
					// Collects one logical command: a trailing backslash is dropped and a "> "
					// continuation prompt shown, so "ls \" then "-l" runs "ls -l". A null read
					// means the input ended and the shell returns.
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
					// An empty first line just shows the prompt again without running anything.
					if ((sb.Length == 0)) {
						continue;
					}
					// Only "exit" makes ExecuteCommandLine return false, which prints the
					// disconnect text and ends the shell.
					if ((ExecuteCommandLine(sb.ToString(), out ret) == true)) {
						continue;
					}
					WriteLine("Disconnecting...");
					return;
				}
			} catch (FileSystemOperationException e) {
				session.edlpt(LogLevel.Debug, "Filesystem access error: {0}", e.Message);
			}
		}

		void WritePrompt() {
			if (Terminal == null) {
				return;
			}
			string path = shellContext.bkkra;
			// Long paths are cut to 14 leading chars, "..." and 15 trailing chars, giving exactly
			// 32; a 40-char path keeps chars 0-13 and 25-39.
			if (path.Length > 32) {
				path = path.Substring(0, 14) + "..." + path.Substring(path.Length - 15);
			}
			Write(promptFormat, session.vjdli, hostName, path);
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
					session.edlpt(LogLevel.Debug, "Executing command (WinSCP): {0}", expr);
				} else {
					session.edlpt(LogLevel.Debug, "Executing command: {0}", expr);
				}
			}
			StringBuilder sb = new StringBuilder();
			int i = 0;
			exitCode = 0;
			// Each pass parses and runs one command and leaves i just after its terminating ';' or
			// at the end of the line.
			while ((i < line.Length)) {
				// parse command line
				// trim spaces
				while ((i < line.Length && line[i] == ' ')) {
					i++;
				}
				// read cmd
				int si = line.IndexOf(' ', i);
				int semicolon = line.IndexOf(';', i);
				// The command name ends at the first space unless a ';' comes sooner. For "ls
				// -l;pwd": space at 2, ';' at 5, so cmd is "ls" and arguments follow; for
				// "pwd;ls", there is no space, so cmd is "pwd" ending at the ';' at index 3.
				if ((si < 0 || (semicolon >= 0 && semicolon < si))) {
					// doesn't seem to have any args: the command ends at ';' or at the end
					si = semicolon;
				}
				if ((si < 0)) {
					si = line.Length;
				}
				string cmd = line.Substring(i, si - i);

				// read arguments
				bool dblquote = false;
				sb.Length = 0;
				// Arguments are read only when the name ended at a space; an unquoted ';' stops
				// them and is consumed. Quote characters are kept in the text and only toggle
				// whether ';' splits.
				for (i = si + 1; i < line.Length && line[si] == ' '; ) {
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
				mguqm scope = null;
				CommandLine arguments = new CommandLine(sb, shellContext.yjwfr, true);
				CommandLine rawArguments = new CommandLine(sb, shellContext.yjwfr, false);
				// The session hook sees the raw arguments first; built-in handling runs only when
				// it returns false.
				if ((session.nnqfc(shellContext, this, cmd, rawArguments, out ret, out scope) == false)) {
					string originalCommand = cmd;
					// A disabled command is mapped to null so it falls into the unsupported case,
					// while the message still shows the name as typed.
					if ((shellContext.IsCommandEnabled(cmd) == false)) {
						cmd = null;
					}
					bool supported = true;
					switch (cmd) {
						case null:
							supported = false;
							break;
						// An empty name (from leading ";" or trailing spaces) does nothing and
						// leaves ret at 0.
						case "":
							break;
						case "rcp":
						case "scp":
							scope = new CommandHandler(shellContext, arguments);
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
							WriteLine(shellContext.bkkra);
							break;
						case "whoami":
							WriteLine(shellContext.tzzya.vjdli);
							break;
						case "groups":
							WriteLine("users");
							break;
						case "exit":
							// Returns at once, so commands after "exit" on the same line are not
							// run and '?' is not updated.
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
						// 127 is the conventional shell code for a command not found.
						ret = 127;
					}
				}
				// Program-like commands, whether built here or returned by the hook, run through
				// the shell context, and their result replaces ret.
				if ((scope != null)) {
					ret = shellContext.RunProgram(scope);
				}
				exitCode = ret;
				// Updated after every command, so the last command on a line decides the stored
				// status.
				shellContext.yjwfr["?"] = ret.ToString();
			}
			return true;
		}

		void PrintVariables(CommandLine arguments) {
			// Lists every variable only when called with no arguments; with arguments nothing is
			// printed.
			if ((arguments.jahtp.Count == 0)) {
				foreach (string key in shellContext.yjwfr.Keys) {
					WriteLine("{0}={1}", key, shellContext.yjwfr[key]);
				}
				return;
			}
		}

		void Echo(CommandLine arguments) {
			// Arguments are joined by single spaces and ended with one newline, so "echo" with no
			// arguments prints an empty line.
			for (int i = 0; i < arguments.jahtp.Count; i++) {
				string src = arguments.jahtp[i];
				if ((i > 0)) {
					Write(" ");
				}
				Write(src);
			}
			WriteLine(string.Empty);
		}

		int ChangeDirectory(CommandLine arguments) {
			try {
				// Without an argument the target comes from session.gmgms(); otherwise the
				// argument is resolved against the current path.
				string path = (arguments.jahtp.Count == 0) ? session.gmgms() : paths.lfxtf(shellContext.bkkra, arguments.jahtp[0]);

				FileSystemItemInfo info = fileSystem.ywyuo(path);

				if (info != null && info.mkfgb == ItemType.Directory) {
					// The stored path is rebuilt from the parent plus the item's own azxnf value
					// rather than taken from the typed text.
					shellContext.bkkra = paths.lfxtf(path, "../" + info.azxnf);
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
		/// <summary>
		/// Column is 1-based; row 0 turns off row clamping and row updates in Write and MoveCursor.
		/// </summary>
		int column = 1;
		int row = 0;
		int savedColumn;
		int savedRow;

		/// <summary>
		/// Writes to this stream pass through Write below before reaching the real output.
		/// </summary>
		public Stream xeqrv {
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
		/// <summary>
		/// The real output stream is fetched from the shell context on first write and reused
		/// afterwards.
		/// </summary>
		void WriteOutput(byte[] buffer, int offset, int count) {
			Stream s;
			if ((s = output) == null) {
				output = s = shellContext.hzfod();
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
		/// <summary>
		/// GetBuffer can be longer than the data, so only Length bytes are written.
		/// </summary>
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

			// With no terminal type set, bytes pass through untouched and no cursor tracking
			// happens.
			if ((terminalType == null)) {
				this.WriteOutput(buffer, offset, count);
				return;
			}
			MemoryStream ms = new MemoryStream();
			for (int i = 0; i < count; i++) {
				byte data = buffer[offset + i];
				switch (data) {
					// A tab becomes three spaces here plus one more via default, so four spaces
					// and four columns in all.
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
					// Line feed is sent as CR LF; vertical tab (11) sends LF alone. Both reset the
					// column to 1.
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
					// Incoming ESC bytes are shown as spaces, so only this class's own sequence
					// writers emit escape codes.
					case 27: // ESC
						data = 32;
						goto default;
					default: {
							ms.WriteByte(data);
							if ((data >= 32)) {
								// After printing at the last column the output wraps with CR LF;
								// with width 80, the character at column 80 is followed by a line
								// break.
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

		public void srqve() {
			// ANSI clear screen then cursor home.
			this.WriteSequence("\x001b[2J\x001b[H");
			column = 0;
			row = 0;
		}

		public void rvufk() {
			// ANSI save cursor; kratd restores it with the column and row saved here.
			this.WriteSequence("\x001b[s");
			savedColumn = column;
			savedRow = row;
		}

		public void kratd() {
			this.column = savedColumn;
			row = savedRow;
			this.WriteSequence("\x001b[u");
		}

		public void RequestCursorPosition() {
			// ANSI device status report; the terminal answers on the input side, which this class
			// does not read.
			this.WriteSequence("\x001b[6n");
		}

		public void fojdl() {
			MemoryStream ms = new MemoryStream();
			this.EraseBack(ms);
			this.WriteBuffer(ms);
		}

		/// <summary>
		/// Moves the cursor by a signed character offset; dvjhr moves the same distance the other
		/// way.
		/// </summary>
		public void tceat(int offset) {
			MemoryStream ms = new MemoryStream();
			this.MoveCursor(ms, offset);
			this.WriteBuffer(ms);
		}

		public void dvjhr(int offset) {
			tceat(-offset);
		}

		/// <summary>
		/// Each char is cast to one byte, so only ASCII text is sent correctly.
		/// </summary>
		void WriteAscii(MemoryStream ms, string text) {
			for (int i = 0; i < text.Length; i++) {
				ms.WriteByte((byte)text[i]);
			}
		}

		/// <summary>
		/// Inside a line, backspace-space-backspace blanks the previous cell. At column 1 it moves
		/// up a line, right by width-1 to the last column and blanks it there, unless already on
		/// row 1.
		/// </summary>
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
			// The common single step left inside a line is a plain backspace.
			if (((offset == -1) && (column > 1))) {
				ms.WriteByte(0x08); // BS
				column--;
				return;
			}

			// Turns the cursor into a 0-based linear position and back. With width 80, column 5,
			// row 2 and offset -10: pos = 4+80-10 = 74, so row 1, column 75, and the output is
			// ESC[A then ESC[70C.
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
				// With row 0 the position can go negative: column 3, offset -5, width 80 gives pos
				// -83, newRow -1, newColumn 80-(82%80) = 78.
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
						// Moving one line down onto column 1 is sent as CR LF, which also covers
						// the horizontal move.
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

		/// <summary>
		/// Write-only adapter; disposing it closes the emulator's output, and later writes throw
		/// ObjectDisposedException.
		/// </summary>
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
