namespace Rebex.Net.Servers
{
	/// <summary>
	/// Texts of the virtual shell that come from the server settings (read by FileServer.GetOptionValue).
	/// </summary>
	internal enum ShellParameter
	{
		AppName,
		AppHostName,
		AppSystemType,
		AppSystemVersion,
		AppWelcomeMessage,
		ForceWelcomeMessage,
		AppPrompt,
		/// <summary>
		/// Path of the shell reported in the SHELL variable; no setting supplies it.
		/// </summary>
		ShellLaunchPath
	}
}
