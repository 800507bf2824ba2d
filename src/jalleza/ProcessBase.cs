using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Rebex;
using Rebex.IO;


namespace jalleza
{
	/// <summary>
	/// Core class for all processes.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A process is a small virtualized environment running on own thread
	/// and using its own streams to isolate the process from other processes.
	/// </para>
	/// <para>
	/// The classes derived from this class override the Run method
	/// which is then executed on the own thread and which is responsible for
	/// the process logic.
	/// </para>
	/// </remarks>
	internal abstract class ProcessBase : mguqm, IShellProgramConsole
	{
		#region Fields

		private readonly System.Text.Encoding _encoding;
		private readonly System.Text.Decoder _decoder;
		private System.Nullable<char> _pendingChar;
		private readonly ShellContext _shell;
		private readonly dhctl _server;
		private readonly mcoqb _session;
		private TinySftpServer.TerminalEmulator _terminal;
		private System.Threading.Thread _thread;
		/// <summary>
		/// Flags are volatile because they are set on the caller's thread and read on the process
		/// thread.
		/// </summary>
		private volatile bool _isRunning;
		private volatile bool _isAborted;
		private volatile bool _isShutDown;
		private int _exitCode;

		private System.IO.Stream _input;
		private System.IO.Stream _output;
		private System.IO.Stream _error;

		private readonly System.Threading.ManualResetEvent _finished;

		private System.Collections.Generic.List<string> _history = new System.Collections.Generic.List<string>();
		private int _historyIndex = -1; // index to history
		private bool _escapeReceived;
		private bool _inEscapeSequence;
		private System.Text.StringBuilder _escapeSequence = new System.Text.StringBuilder();

		private System.Text.StringBuilder _line = new System.Text.StringBuilder();
		private int _cursor;
		private bool _overwriteMode;
		private bool _lastWasCarriageReturn;

		#endregion


		#region Nested types

		/// <summary>
		/// Exception thrown when closed process is being used.
		/// </summary>
		private class ProcessClosedException : System.ObjectDisposedException
		{
			/// <summary>
			/// Initializes a new instance of <see cref="ProcessClosedException"/>.
			/// </summary>
			/// <param name="objectName">The name of the process object.</param>
			/// <param name="message">The string that describes the error.</param> 
			public ProcessClosedException(string objectName, string message)
				: base(objectName, message)
			{
			}
		}
		#endregion

		#region Interface implementations

		int mguqm.cycju
		{
			// Meaningful only once _finished is set; before that it holds 0 or a value set by
			// vowlf.
			get { return _exitCode; } // Exit code data is available when process is no longer alive
		}

		protected void vowlf(int exitCode)
		{
			_exitCode = exitCode;
		}


		#endregion

		#region Properties

		/// <summary>
		/// Gets the terminal of the process.
		/// </summary>
		protected TinySftpServer.TerminalEmulator Terminal
		{
			get { return _terminal; }
		}

		/// <summary>
		/// Gets the process' standard input stream.
		/// </summary>
		protected System.IO.Stream iyhxl
		{
			get
			{
				// Streams are created on first use, not in the constructor; _terminal is assigned
				// only on start, so the output choice depends on it being set.
				if (_input == null)
				{
					// not yet intialized
					_input = _shell.byogg();
				}

				return _input;
			}
		}

		/// <summary>
		/// Gets the process' standard output stream.
		/// </summary>
		protected System.IO.Stream ttpni
		{
			get
			{
				if (_output == null)
				{
					// not yet intialized

					if (_terminal == null)
						_output = _shell.hzfod();
					else
						_output = _terminal.xeqrv;
				}


				return _output;
			}
		}

		/// <summary>
		/// Gets the process' standard error output stream.
		/// </summary>
		protected System.IO.Stream xsxrl
		{
			get
			{
				if (_error == null)
				{
					// not yet intialized
					if (_terminal == null)
						_error = _shell.xmiap();
					else
						_error = _terminal.xeqrv;
				}

				return _error;
			}
		}

		/// <summary>
		/// Gets the <see cref="jalleza.ShellContext"/> context.
		/// </summary>
		protected ShellContext Shell
		{
			get { return _shell; }
		}


		#endregion

		#region Process implementation

		protected ProcessBase(ShellContext shell)
		{
			_shell = shell;
			_session = shell.uiqqs;
			_server = shell.tzzya;
			_encoding = shell.tzzya.nhdrp();
			_decoder = _encoding.GetDecoder();
			_finished = new System.Threading.ManualResetEvent(false);
		}

		internal void LogError(System.Exception error)
		{
			_server.paeeq(_session, error);
		}

		bool mguqm.elktu
		{
			get { return _isRunning; }
		}


		void mguqm.ofnfu()
		{
			// The terminal must be assigned before the thread starts, because ReadLine and the
			// stream getters read it on that thread.
			_terminal = _shell.atasq;
			_isRunning = true;
			OnStarting();
			_thread = new System.Threading.Thread(RunThread);
			_thread.IsBackground = true; // do not block application shutdown
			_thread.Name = System.Threading.Thread.CurrentThread.Name + ".Process";
			_thread.Start();
		}

		void mguqm.itnan()
		{
			// This only sets a flag; it makes a later ObjectDisposedException be logged at debug
			// level, not as an error.
			_isAborted = true;
		}

		void mguqm.lmxsf()
		{
			// The flag comes before OnShutDown so that any further read or write through
			// EnsureNotShutDown throws ProcessClosedException.
			_isShutDown = true;
			OnShutDown();
		}

		bool mguqm.ylceq(int timeout)
		{
			return _finished.WaitOne(timeout, false);
		}



		/// <summary>
		/// Occurs when the process terminates.
		/// </summary>
		/// <remarks>
		/// Handling Exited event is useful especially if running the process on the
		/// background.
		/// </remarks>
		public event System.EventHandler Exited;

		/// <summary>
		/// Runs the process on own thread.
		/// </summary>
		private void RunThread()
		{
			try
			{
				kecpr();
			}
			catch (System.ObjectDisposedException ex)
			{
				// A closed channel after abort or shutdown is the expected way out, so it is
				// logged at debug level only.
				if (_isAborted || ex is ProcessClosedException)
				{
					_server.edlpt(Rebex.LogLevel.Debug, "Command failed due to closed channel.");
				}
				else
				{
					LogError(ex);
				}
				// 127 replaces any exit code already set whenever Run ends with an exception.
				_exitCode = 127;
			}
			catch (System.Exception ex)
			{
				LogError(ex);
				_exitCode = 127;
			}

			// Exited is raised before _isRunning is cleared and _finished is set, so a waiter on
			// the event sees the handlers' effects.
			System.EventHandler eventHandler = Exited;
			if (eventHandler != null)
			{
				eventHandler(this, System.EventArgs.Empty);
			}

			_isRunning = false;
			_finished.Set();
		}

		/// <summary>
		/// Called when the process is run.
		/// </summary>
		protected virtual void kecpr()
		{
		}

		protected virtual void OnStarting()
		{
		}

		protected virtual void OnShutDown()
		{
		}



		#endregion


		#region Own implementation

		/// <summary>
		/// Throws exception that indicates that closed process is being used.
		/// </summary>
		protected void EnsureNotShutDown()
		{
			if (_isShutDown)
			{
				throw new ProcessBase.ProcessClosedException("ProcessBase", "Process was shut down.");
			}

		}





		#region Interpretation of the input

		public void Clear()
		{
			EnsureNotShutDown();
			_terminal.srqve();
			_cursor = 0;
		}

		private void WriteText(string text, bool newLine)
		{
			EnsureNotShutDown();
			if (newLine)
			{
				text += "\n";
			}
			var data = _encoding.GetBytes(text);
			ttpni.Write(data, 0, data.Length);
		}

		public void Write(string format, params object[] args)
		{
			if ((args == null) || (args.Length == 0))
			{
				WriteText(format, false);
			}
			else
			{
				WriteText(apdrl.xrqkm(format, args), false);
			}
		}

		public void WriteLine(string format, params object[] args)
		{
			if ((args == null) || (args.Length == 0))
			{
				WriteText(format, true);
			}
			else
			{
				WriteText(apdrl.xrqkm(format, args), true);
			}
		}

		public void WriteValue(object value)
		{
			WriteText(value.ToString(), false);
		}

		public void WriteLine(object value)
		{
			WriteText(value.ToString(), true);
		}

		public void WriteLine()
		{
			WriteText("", true);
		}

		private void MoveCursorHome()
		{
			if (_cursor != 0)
			{
				_terminal.dvjhr(_cursor);
				_cursor = 0;
			}
		}

		private void MoveCursorEnd()
		{
			if (_cursor != _line.Length)
			{
				_terminal.tceat(_line.Length - _cursor);
				_cursor = _line.Length;
			}
		}

		private void ReplaceLine(string text)
		{
			this.MoveCursorHome();
			// Padding to the old length overwrites leftover characters when the new line is
			// shorter.
			string padded = text.PadRight(_line.Length);
			Write(padded, new object[0]);
			_line.Length = 0;
			_line.Append(text);
			// Writing the padded text left the terminal cursor at padded.Length, so _cursor is set
			// there before moving back to the end of the new text.
			_cursor = padded.Length;
			this.MoveCursorEnd();
		}

		private void AddToHistory(string text)
		{
			this._historyIndex = -1;
			// An empty entry at index 0 holds the line being edited while browsing. It is
			// replaced, or removed when it equals the newest real entry, so no duplicate is kept.
			if ((this._history.Count >= 2) && (this._history[0].Length == 0))
			{
				if (this._history[1] == text)
					this._history.RemoveAt(0);
				else
					this._history[0] = text;
				return;
			}
			if ((this._history.Count != 0) && (this._history[0] == text))
			{
				return;
			}
			this._history.Insert(0, text);
			// History is capped at 64 entries; the oldest is dropped.
			if (this._history.Count > 0x40)
			{
				this._history.RemoveAt((this._history.Count - 1));
			}
		}

		public System.Nullable<char> ReadChar()
		{
			EnsureNotShutDown();
			// The second half of a surrogate pair decoded by the previous call.
			if (_pendingChar.HasValue)
			{
				char low = _pendingChar.Value;
				_pendingChar = null;
				return low;
			}
			var buffer = new byte[1];
			var chars = new char[2];
			System.IO.Stream stream = this.iyhxl;
			while (true)
			{
				int value = stream.ReadByte();
				if (value < 0)
				{
					return null;
				}
				buffer[0] = ((byte)value);
				// Bytes are fed one at a time; with a multi-byte encoding GetChars returns 0 until
				// a character is complete, so the loop keeps reading. A character outside the
				// basic plane gives a surrogate pair, whose second half the next call returns.
				int count = _decoder.GetChars(buffer, 0, 1, chars, 0);
				if (count != 0)
				{
					if (count == 2)
					{
						_pendingChar = chars[1];
					}
					return new System.Nullable<char>(chars[0]);
				}
			}
		}

		public string ReadLine()
		{
			return this.ReadLine(false);
		}

		public string ReadLine(bool masked)
		{
			while (true)
			{
				System.Nullable<char> next = this.ReadChar();
				if (!next.HasValue)
				{
					// At end of input, a partial line is returned once; an empty line gives null.
					if (this._line.Length == 0)
					{
						return null;
					}
					string rest = this._line.ToString();
					this._line.Length = 0;
					this._cursor = 0;
					return rest;
				}
				char c = next.Value;
				// Without a terminal there is no echo or editing; either CR or LF ends a line, so
				// CRLF also yields an empty line next.
				if (this._terminal == null)
				{
					if ((c == '\n') || (c == '\r'))
					{
						string text = this._line.ToString();
						this._line.Length = 0;
						return text;
					}
					if (c >= ' ')
					{
						this._line.Append(c);
					}
					continue;
				}
				if (this._inEscapeSequence)
				{
					// Digits and other non-letters collect the parameter (for example "3" in
					// ESC[3~); a letter or '~' ends the sequence.
					if ((!char.IsLetter(c) && (c != '~')) || (c >= '\x0080'))
					{
						this._escapeSequence.Append(c);
						continue;
					}
					this._inEscapeSequence = false;
					switch (c)
					{
						case 'A':
						{
							if (masked || (this._history.Count <= 0))
							{
								continue;
							}
							// The first Up saves the current line as entry 0 so Down can return to
							// it; index 1 is the previous command.
							if (this._historyIndex == -1)
							{
								this.AddToHistory(this._line.ToString());
								if (this._history.Count < 2)
								{
									continue;
								}
								this._historyIndex = 1;
							}
							else
							{
								if (this._historyIndex == 0)
								{
									// At index 0 the entry being edited is saved again before
									// moving up.
									this._history[0] = this._line.ToString();
								}
								if (this._historyIndex >= (this._history.Count - 1))
								{
									continue;
								}
								this._historyIndex++;
							}
							string previous = this._history[this._historyIndex];
							this.ReplaceLine(previous);
							continue;
						}
						case 'B':
						{
							// Masked input never browses history, so passwords are not shown.
							if (masked || (this._historyIndex <= 0))
							{
								continue;
							}
							this._historyIndex--;
							string following = this._history[this._historyIndex];
							this.ReplaceLine(following);
							continue;
						}
						case 'C':
						{
							if (this._cursor >= this._line.Length)
							{
								continue;
							}
							this._cursor++;
							this._terminal.tceat(1);
							continue;
						}
						case 'D':
						{
							if (this._cursor <= 0)
							{
								continue;
							}
							this._cursor--;
							this._terminal.dvjhr(1);
							continue;
						}
						case 'H':
						{
							this.MoveCursorHome();
							continue;
						}
						case 'F':
						{
							this.MoveCursorEnd();
							continue;
						}
						case '~':
						{
							string sequence = this._escapeSequence.ToString();
							if ((sequence == "1"))
							{
								this.MoveCursorHome();
							}
							else if ((sequence == "2"))
							{
								this._overwriteMode = !this._overwriteMode;
							}
							else if ((sequence == "3"))
							{
								if (this._cursor >= this._line.Length)
								{
									continue;
								}
								this._line.Remove(this._cursor, 1);
								string rest = this._line.ToString();
								// Rewrites the tail plus one space to erase the last shown
								// character; rvufk/kratd bracket the write so the cursor returns
								// to its position.
								this._terminal.rvufk();
								this.Write(rest.Substring(this._cursor) + " ", new object[0]);
								this._terminal.kratd();
							}
							else if ((sequence == "4"))
							{
								this.MoveCursorEnd();
							}
							continue;
						}
						default:
						{
							continue;
						}
					}
				}

				// Swallows the LF of a CRLF pair so that one Enter does not return a second, empty
				// line.
				if (this._lastWasCarriageReturn)
				{
					this._lastWasCarriageReturn = false;
					if (c == '\n')
					{
						continue;
					}
				}
				switch (c)
				{
					case '\x001b':
					{
						this._escapeSequence.Length = 0;
						this._escapeReceived = true;
						continue;
					}
					case '[':
					{
						if (!this._escapeReceived)
						{
							// A '[' without a preceding ESC is ordinary text and falls through to
							// insertion.
							break;
						}
						this._escapeReceived = false;
						this._inEscapeSequence = true;
						continue;
					}
					case '\b':
					case '\x007f':
					{
						if (this._cursor <= 0)
						{
							continue;
						}
						// At the end of the line only the last character is erased; inside the
						// line the tail is redrawn one column left.
						if (this._cursor == this._line.Length)
						{
							this._cursor--;
							this._terminal.fojdl();
							this._line.Remove(this._cursor, 1);
						}
						else
						{
							this._cursor--;
							this._line.Remove(this._cursor, 1);
							string rest = this._line.ToString();
							this._terminal.dvjhr(1);
							this._terminal.rvufk();
							this.Write(rest.Substring(this._cursor) + " ", new object[0]);
							this._terminal.kratd();
						}
						continue;
					}
					case '\r':
					case '\n':
					{
						if (c == '\r')
						{
							this._lastWasCarriageReturn = true;
						}
						this.WriteLine();
						// TrimEnd with an empty array trims trailing whitespace. Only non-empty
						// results go to history, and masked input is kept out of it.
						string result = this._line.ToString().TrimEnd(new char[0]);
						this._line.Length = 0;
						this._cursor = 0;
						if (result.Length > 0 && !masked)
						{
							this.AddToHistory(result);
						}
						return result;
					}
				}

				// Other control characters are ignored.
				if (c < ' ')
				{
					continue;
				}
				if (this._cursor == this._line.Length)
				{
					this._line.Append(c);
					this._cursor++;
					if (masked)
					{
						this.WriteValue('*');
					}
					else
					{
						this.WriteValue(c);
					}
				}
				else if (this._overwriteMode)
				{
					this._line[this._cursor] = c;
					this._cursor++;
					if (masked)
					{
						this.WriteValue('*');
					}
					else
					{
						this.WriteValue(c);
					}
				}
				else
				{
					this._line.Insert(this._cursor, c);
					this._cursor++;
					string text = this._line.ToString();
					if (masked)
					{
						this.WriteValue('*');
					}
					else
					{
						this.WriteValue(c);
					}
					this._terminal.rvufk();
					if (masked)
					{
						// Masked input redraws the tail as asterisks of the same length, so the
						// typed characters are never echoed.
						this.Write("".PadLeft(text.Length - this._cursor, '*'), new object[0]);
					}
					else
					{
						this.Write(text.Substring(this._cursor), new object[0]);
					}
					this._terminal.kratd();
				}
			}
		}

		#endregion

		#endregion
	}


}
