namespace jalleza
{
	/// <summary>
	/// Console of a running shell program, as ShellCommand handlers write to it.
	/// </summary>
	internal interface IShellProgramConsole
	{
		void Write(string format, params object[] args);

		void WriteLine(string format, params object[] args);

		void WriteValue(object value);

		void WriteLine(object value);

		void WriteLine();
	}
}
