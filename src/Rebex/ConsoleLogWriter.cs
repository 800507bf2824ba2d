using System;

namespace Rebex
{
	/// <summary>
	/// Redirects log messages to the console.
	/// </summary>
	internal class ConsoleLogWriter : LogWriterBase
	{
		/// <summary>
		/// Shared by all instances because the console colour is process-wide. A per-instance lock
		/// could not stop two writers from swapping colours mid-line.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Guards currentLevel within this instance, so a message gets the level of the Write call
		/// in progress.
		/// </summary>
		private object writeLock;
		private LogLevel currentLevel;
		bool useColor;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConsoleLogWriter"/> class with the Info log level.
		/// </summary>
		public ConsoleLogWriter() : this(LogLevel.Info)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConsoleLogWriter"/> class.
		/// </summary>
		/// <param name="level">Log level this redirector is subscribed to.</param>
		public ConsoleLogWriter(LogLevel level)
		{
			this.Level = level;
			this.writeLock = new object();
			// Colours are off whenever NOCOLOR is defined, whatever its value.
			this.UseColors = Environment.GetEnvironmentVariable("NOCOLOR") == null;
		}

		public bool UseColors
		{
			get
			{
				return this.useColor;
			}
			set
			{
				this.useColor = value;
			}
		}

		public override void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			// Anything below the subscribed level is dropped, and Off is never written even if the
			// filter lets it through.
			if(level < this.Level)
				return;
			if(level == LogLevel.Off)
				return;

			lock(this.writeLock)
			{
				this.currentLevel = level;
				try
				{
					base.Write(level, objectType, objectId, area, message);
				}
				finally
				{
					// Reset so that messages written outside a Write call get the Info colour.
					this.currentLevel = LogLevel.Info;
				}
			}
		}

		public override void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if(level < this.Level)
				return;
			if(level == LogLevel.Off)
				return;

			lock(this.writeLock)
			{
				this.currentLevel = level;
				try
				{
					base.Write(level, objectType, objectId, area, message, buffer, offset, length);
				}
				finally
				{
					this.currentLevel = LogLevel.Info;
				}
			}
		}

		protected override void WriteMessage(string message)
		{
			lock (syncRoot)
			{
				// When dzwip.flxob is set, text goes out plain and the console colour is left
				// untouched.
				if (jalleza.dzwip.flxob)
				{
					Console.Write(message);
					return;
				}

				bool useColorsL = this.UseColors;
				ConsoleColor colorL = Console.ForegroundColor;
				try
				{
					if (useColorsL)
					{
						switch (this.currentLevel)
						{
							case LogLevel.Error:
								Console.ForegroundColor = ConsoleColor.Red;
								break;

							case LogLevel.Info:
								Console.ForegroundColor = ConsoleColor.White;
								break;

							case LogLevel.Debug:
								Console.ForegroundColor = ConsoleColor.Gray;
								break;

							case LogLevel.Verbose:
								Console.ForegroundColor = ConsoleColor.DarkGreen;
								break;

							default:
								Console.ForegroundColor = ConsoleColor.Gray;
								break;
						}
					}

					Console.Write(message);
				}
				finally
				{
					// Restore only if this call may have changed the colour.
					if (useColorsL)
					{
						Console.ForegroundColor = colorL;
					}
				}
			}
		}
	}
}
