/*
 * Runs one shell command as a process. It calls a delegate with the argument array and an
 * SshConsole built from the shell's terminal info and current path, then reports the delegate's
 * result, or a failure, as the exit code.
 */
using System;
using jalleza;
using Rebex.Net.Servers;

namespace jalleza {
	internal class wbour: ProcessBase {
		// externals

		private readonly ShellContext shell;

		// parameters

		private readonly string command;
		private readonly string[] arguments;
		private readonly dhctl terminalInfo;

		// private fields

		private readonly string currentPath;
		private readonly IPathFileSystem shellContext;
		private string errorMessage;
		private int exitCode;

		private SshConsole console;
		private Func<string[], SshConsole, int> action;

		// constructor

		public wbour (ShellContext shell, string command, string[] args, Func<string[], SshConsole, int> action) : base(shell) {
			this.shell = shell;

			this.command = command;
			arguments = args;
			terminalInfo = shell.tzzya;

			this.action = action;

			currentPath = shell.bkkra;
			shellContext = shell.jfesr;

			console = new SshConsole (this, terminalInfo, shell.dvled, currentPath);
		}

		protected override void kecpr () {
			try {
				exitCode = action (arguments, console);
			}
			catch (Exception ex) {
				// Example: command "ls" throwing "Not found.\n" yields "error in `ls': Not found",
				// because trailing spaces, newlines and dots are trimmed; 127 marks the failure.
				errorMessage = "error in " + '`' + command + '\'' + ": " + ex.Message.TrimEnd (' ', '\n', '.');
				exitCode = 127;
			}

			if (errorMessage != null) {
				WriteLine("{0}: {1}", command, errorMessage);
				// A reported error never ends with a zero exit code.
				if (exitCode == 0)
					exitCode = 127;
			}

			vowlf (exitCode);
		}

		public System.IO.Stream InputStream {
			get { return iyhxl; }
		}

		public System.IO.Stream OutputStream {
			get { return ttpni; }
		}

		public System.IO.Stream ErrorStream {
			get { return xsxrl; }
		}
	}
}
