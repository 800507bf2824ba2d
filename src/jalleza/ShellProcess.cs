/*
 * Connects an SSH channel to a virtual shell process. Client bytes go into an input pipe that the
 * shell reads, while the shell's output and error pipes are each drained by a background thread
 * that forwards the data to the client. pyugy must run first, because it creates the input pipe
 * and the shell process; igfio then hooks the exit event and starts the process. The output and
 * error pipes are created on first request, and receiverCount tracks their sender threads, so that
 * end of output and the exit status are sent by whichever finishes last: the senders or the
 * process. pnoij closes every pipe, waits for the process and, if that wait fails, calls itnan on
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace jalleza {
	internal class ShellProcess : ISubsystem, ShellContext {
		/// <summary>
		/// Milliseconds passed to procmgr.ylceq in pnoij; if that wait returns false, itnan is
		/// called on the shell and on any running program.
		/// </summary>
		private const int exitTimeout = 1000;

		private readonly object syncRoot = new object();
		private readonly string subsystemName;
		private readonly dhctl server;
		private readonly Rebex.Net.Servers.ShellType shellType;
		private Pipe inputStream;
		private Stream inputStreamNet;
		private Stream inputStreamApp;
		private Pipe outputStream;
		private Pipe errorStream;
		/// <summary>
		/// Counts sender threads that have started and not yet finished; it is changed only under
		/// syncRoot.
		/// </summary>
		private int receiverCount;
		/// <summary>
		/// Set by procmgr_Exited so that the last sender thread can still send the status if the
		/// process exits before output has drained.
		/// </summary>
		private int? exitStatus;
		private mcoqb client;
		private TinySftpServer.TerminalEmulator terminalVM;
		private mguqm procmgr;
		private mguqm execThread;
		private Thread sender2;
		private Thread sender;
		/// <summary>
		/// Tells the sender loops to drop unsent data; set in pnoij under the inputStreamNet lock,
		/// together with inputClosed.
		/// </summary>
		private bool closed;
		private bool inputClosed;
		private string terminalType;
		private int terminalColumns;
		private int terminalRows;
		private readonly IPathFileSystem fileSystem;
		private string workingFolder;
		private readonly Dictionary<string, string> environment = new Dictionary<string, string>();

		public ShellProcess(dhctl context, Rebex.Net.Servers.ShellType type, string subsystemName) {
			this.server = context;
			this.subsystemName = subsystemName;
			this.shellType = type;

			this.fileSystem = context.qwsrf();
			// Falls back to uemfx when the context supplies no file system.
			if (this.fileSystem == null) {
				this.fileSystem = new uemfx();
			}

			this.workingFolder = context.gmgms();

			this.environment["HOME"] = this.workingFolder;
			// HOME keeps the configured folder even when it is not an existing directory, while
			// the working folder and PWD fall back to "/".
			FileSystemItemInfo ef = this.fileSystem.ywyuo(workingFolder);
			if (ef == null || ef.mkfgb != Rebex.IO.ItemType.Directory) {
				this.workingFolder = "/";
			}

			this.environment["USER"] = this.server.vjdli;

			this.environment["SHELL"] = server.vpzif<string>(Rebex.Net.Servers.ShellParameter.ShellLaunchPath, "bash");
			this.environment["HOSTNAME"] = server.vpzif<string>(Rebex.Net.Servers.ShellParameter.AppHostName, "localhost");
			this.environment["PWD"] = this.workingFolder;
			this.environment["OSTYPE"] = server.vpzif<string>(Rebex.Net.Servers.ShellParameter.AppSystemType, "Rebex Virtual Shell");
			this.environment["OSVERSION"] = server.vpzif<string>(Rebex.Net.Servers.ShellParameter.AppSystemVersion, "1.0");
		}

		/// <summary>
		/// Gets the server context owning this subsystem.
		/// </summary>
		public dhctl tzzya {
			get { return this.server; }
		}

		#region ISubsystem Members

		string ShellContext.Kind {
			get { return this.subsystemName; }
		}

		string ISubsystem.ktuyf {
			get { return "shell"; }
		}

		int ISubsystem.kshvt {
			get { return inputStream.Id; }
		}

		mcoqb ShellContext.uiqqs {
			get { return client; }
		}

		void ISubsystem.qnjjn(string terminalType, int columns, int rows) {
			this.terminalType = terminalType;
			this.terminalColumns = columns;
			this.terminalRows = rows;

			// Manage TERM variable
			AdjustTerminal();
		}

		private void AdjustTerminal() {
			TinySftpServer.TerminalEmulator vm = this.terminalVM;
			// Before pyugy creates the emulator, the values are only stored; pyugy calls this
			// again once the emulator exists.
			if (vm != null) {
				this.terminalVM.SetTerminal(this.terminalType, this.terminalColumns, this.terminalRows);
				environment["TERM"] = this.terminalType;
				environment["COLUMNS"] = this.terminalColumns.ToString();
				environment["ROWS"] = terminalRows.ToString();
			}
		}

		void ISubsystem.pyugy(mcoqb client, string params1) {
			this.client = client;

			this.environment["SSH_CLIENT"] = this.client.ywyqo;

			// The 128 KiB input pipe calls client.avlou through DataRead each time the shell reads
			// from it.
			this.inputStream = new Pipe(1024 * 128);
			this.inputStream.DataRead += new EventHandler(inputStream_DataRead);
			this.inputStreamNet = this.inputStream.Writer;
			this.inputStreamApp = this.inputStream.Reader;

			// Creates the process only on the first call; a null params1 starts an interactive
			// shell, otherwise it runs that command.
			if (this.procmgr == null) {
				if (params1 == null) {
					this.server.edlpt(Rebex.LogLevel.Debug, "Starting 'shell' subsystem.");
				}
				else {
					this.server.edlpt(Rebex.LogLevel.Debug, "Starting 'exec' subsystem for: {0}.", params1);
				}

				// create server process
				this.procmgr = new TinySftpServer.VirtualShell(this, params1);
			}

			// The emulator exists only if qnjjn set a terminal type before this call.
			if (this.terminalType != null) {
				this.terminalVM = new TinySftpServer.TerminalEmulator(this);
				AdjustTerminal();
			}
		}

		void ISubsystem.igfio() {
			this.procmgr.Exited += new EventHandler(procmgr_Exited);
			this.procmgr.ofnfu();
		}

		Stream ShellContext.byogg() {
			return inputStreamApp;
		}

		Stream ShellContext.hzfod() {
			lock (this.syncRoot) {
				// Later calls return the same writer, so each pipe adds one to receiverCount and
				// starts one sender thread.
				if (this.outputStream == null) {
					receiverCount++;
					this.outputStream = new Pipe(16 * 1024);
					this.sender = new Thread(new ThreadStart(ThreadSender));
					this.sender.IsBackground = true;
					this.sender.Name = Thread.CurrentThread.Name + ".OutputSender";
					this.sender.Start();
				}

				return this.outputStream.Writer;
			}
		}

		Stream ShellContext.xmiap() {
			lock (this.syncRoot) {
				if (this.errorStream == null) {
					receiverCount++;
					this.errorStream = new Pipe(16 * 1024);
					this.sender2 = new Thread(new ThreadStart(ThreadSender2));
					this.sender2.IsBackground = true;
					this.sender2.Name = Thread.CurrentThread.Name + ".ErrorSender";
					this.sender2.Start();
				}

				return this.errorStream.Writer;
			}
		}

		bool ShellContext.IsCommandEnabled(string msg) {
			if (this.shellType == Rebex.Net.Servers.ShellType.Scp)
				return true;

			// Besides "exit", only Scp shells (the default) offer commands.
			if (msg == "exit")
				return true;

			return false;
		}
		#endregion

		private void inputStream_DataRead(object sender, EventArgs e) {
			this.client.avlou();
		}

		// Thread pushing data from an application stream to SSH.
		private void ThreadSender(int? dataType, Stream source) {
			// Matches the 16 KiB size of the output and error pipes.
			byte[] buffer = new byte[16384];

			try {
				while (true) {
					int count;
					try {
						count = source.Read(buffer, 0, buffer.Length);
					}
					catch (ObjectDisposedException) {
						break;
					}

					if (count == 0) {
						break;
					}

					// TickCount is in milliseconds; the int subtraction below still gives the
					// right elapsed time across a wrap.
					int start = System.Environment.TickCount;
					int offset = 0;
					while (true) {
						int written;
						if (dataType.HasValue) {
							written = this.client.pwatz(dataType.Value, buffer, offset, count);
						}
						else {
							written = this.client.nzwxs(buffer, offset, count);
						}

						if (written == count) {
							break;
						}

						// Partial sends are retried for the rest: for example, count 16384 with
						// 10000 written leaves offset 10000 and count 6384.
						offset += written;
						count -= written;

						if (this.closed) {
							// the subsystem is closing, drop the rest of the data
							break;
						}

						int elapsed = System.Environment.TickCount - start;
						// The three minutes count from the first send attempt for this chunk, not
						// from the last progress.
						if (elapsed > 180000) {
							// failed for 3 minutes
							this.server.edlpt(Rebex.LogLevel.Info, "Timed out while sending data, closing channel.");
							break;
						}

						// Sleeps 1 ms between empty attempts so the loop does not spin, and stops
						// after 5 seconds only when client.qyxzm is true.
						if (written == 0) {
							// nothing sent; give up after 5 seconds if the client will not write any more
							if (elapsed > 5000 && this.client.qyxzm) {
								this.server.edlpt(Rebex.LogLevel.Info, "Timed out while sending data through half-closed channel.");
								break;
							}
							Thread.Sleep(1);
						}
					}
				}

				bool noMoreOutput;
				int? storedCode;
				// This uses the same lock as procmgr_Exited, so only one side sends the status:
				// the last sender if the process exited first, otherwise procmgr_Exited.
				lock (this.syncRoot) {
					receiverCount--;
					noMoreOutput = receiverCount == 0;
					storedCode = this.exitStatus;
				}

				if (noMoreOutput) {
					this.client.rzalc();
					if (storedCode.HasValue) {
						this.client.kskwo(storedCode);
					}
				}
			}
			catch (Exception ex) {
				// Errors go to the server's paeeq handler instead of ending the thread silently.
				this.server.paeeq(this.client, ex);
			}
		}

		void ISubsystem.bnkoo(byte[] buffer, int offset, int count) {
			dzwip.yqzwb(buffer, offset, count);

			// The lock and flag keep client data from being written after zcwta or pnoij has
			// closed the input.
			lock (this.inputStreamNet) {
				if (!this.inputClosed) {
					this.inputStreamNet.Write(buffer, offset, count);
				}
			}
		}

		/// <summary>
		/// Ends only the shell's input; the output and error senders keep running.
		/// </summary>
		void ISubsystem.zcwta() {
			lock (this.inputStreamNet) {
				this.inputClosed = true;
			}
			this.inputStreamNet.Close();
		}

		void ISubsystem.pnoij() {
			lock (this.inputStreamNet) {
				this.inputClosed = true;
				this.closed = true;
			}
			this.inputStreamNet.Close();

			// Copied to a local because RunProgram resets execThread to null on another thread.
			mguqm exec = this.execThread;
			if (exec != null) {
				exec.lmxsf();
			}

			this.procmgr.lmxsf();
			bool exited = this.procmgr.ylceq(exitTimeout);

			// Closing the pipes makes the senders' reads return 0 or throw
			// ObjectDisposedException, which ends their loops.
			this.inputStream.Close();
			lock (this.syncRoot) {
				if (this.outputStream != null) {
					this.outputStream.Close();
				}

				if (this.errorStream != null) {
					this.errorStream.Close();
				}
			}

			if (!exited) {
				if (exec != null) {
					exec.itnan();
				}
				this.procmgr.itnan();
			}
		}

		private void procmgr_Exited(object sender, EventArgs e) {
			bool noMoreOutput;
			lock (this.syncRoot) {
				// Closing only the writers lets the senders drain the remaining data before their
				// reads return 0.
				if (this.outputStream != null) {
					this.outputStream.Writer.Close();
				}

				if (this.errorStream != null) {
					this.errorStream.Writer.Close();
				}

				this.exitStatus = this.procmgr.cycju;
				noMoreOutput = receiverCount == 0;
			}

			// Every sender has already finished, so no sender will send the status.
			if (noMoreOutput) {
				this.client.kskwo(this.procmgr.cycju);
			}
		}

		string ShellContext.bkkra {
			get {
				return workingFolder;
			}
			set {
				workingFolder = value;
				environment["PWD"] = value;
			}
		}

		IPathFileSystem ShellContext.jfesr {
			get {
				return fileSystem;
			}
		}

		Dictionary<string, string> ShellContext.yjwfr {
			get {
				return environment;
			}
		}

		TinySftpServer.TerminalEmulator ShellContext.atasq {
			get {
				return terminalVM;
			}
		}

		bool ShellContext.dvled {
			get {
				return terminalType != null;
			}
		}

		string ShellContext.TerminalType {
			get {
				return terminalType;
			}
		}

		/// <summary>
		/// Blocks with no time limit (ylceq(-1)); execThread is set meanwhile so that pnoij can
		/// stop the program.
		/// </summary>
		int ShellContext.RunProgram(mguqm process) {
			try {
				this.execThread = process;
				process.ofnfu();
				process.ylceq(-1);

				return process.cycju;
			}
			finally {
				this.execThread = null;
			}
		}

		private void ThreadSender2() {
			// Passes 2 as dataType, so error data goes out through pwatz and not nzwxs.
			this.ThreadSender(2, errorStream.Reader);
		}

		private void ThreadSender() {
			this.ThreadSender(null, outputStream.Reader);
		}
	}
}
