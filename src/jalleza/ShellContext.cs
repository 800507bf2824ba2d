namespace jalleza
{
    /// <summary>
    /// Context of a shell session that its programs run in: the server context, the channel, the
    /// file system, the current path, the environment, the terminal and the standard streams.
    /// </summary>
    interface ShellContext
    {
        string TerminalType { get; }

        dhctl tzzya { get; }

        mcoqb uiqqs { get; }

        IPathFileSystem jfesr { get; }

        string bkkra { get; set; }

        global::System.Collections.Generic.Dictionary<string, string> yjwfr { get; }

        bool dvled { get; }

        global::TinySftpServer.TerminalEmulator atasq { get; }

        /// <summary>
        /// Runs the program to its end and returns its exit code.
        /// </summary>
        int RunProgram(mguqm request);

        bool IsCommandEnabled(string name);

        global::System.IO.Stream byogg();

        global::System.IO.Stream hzfod();

        global::System.IO.Stream xmiap();

        /// <summary>
        /// Name of the subsystem the session runs in, reported to ShellCommand handlers.
        /// </summary>
        string Kind { get; }
    }
}
