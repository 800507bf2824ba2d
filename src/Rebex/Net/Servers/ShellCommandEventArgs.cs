using System;
using System.Linq;
using Rebex.Internal;
using jalleza;

namespace Rebex.Net.Servers
{
    /// <summary>
    /// Contains event information for the <see cref="FileServer.ShellCommand"/> event.
    /// The event is raised when a command is executed in a shell session.
    /// </summary>
    public class ShellCommandEventArgs : EventArgs
    {
        private ServerUser user;
        private string command;
        private string[] parsed_args;
        private CommandLine arguments;
        /// <summary>
        /// Null unless a handler assigns a callback.
        /// </summary>
        private Func<string[], SshConsole, int> action;
        private ServerSession session;
        private IShellProgramConsole console;
        private string subsystem_name;
        private int exit_code;
        private bool data_written;

        /// <summary>
        /// Gets the subsystem name.
        /// </summary>
        public string SubsystemName
        {
            get { return subsystem_name; }
            private set { subsystem_name = value; }
        }

        /// <summary>
        /// Gets the <see cref="ServerSession"/> associated with this event.
        /// </summary>
        public ServerSession Session
        {
            get { return session; }
        }

        /// <summary>
        /// Gets the <see cref="ServerUser"/> related to the client.
        /// </summary>
        public ServerUser User
        {
            get { return user; }
        }

        /// <summary>
        /// Gets the command provided by the user.
        /// </summary>
        public string Command
        {
            get { return command; }
        }

        /// <summary>
        /// Gets parsed command arguments - an array of command parameters provided by the user.
        /// </summary>
        public string[] Arguments
        {
            get { return parsed_args; }
        }

        /// <summary>
        /// Gets the unparsed string of arguments supplied with the command.
        /// </summary>
        public string RawArguments
        {
            // With no argument collection this returns an empty string instead of null, matching
            // Arguments, which returns an empty array.
            get { return arguments == null ? string.Empty : arguments.RawString; }
        }

        /// <summary>
        /// Gets or sets an action to execute - a callback of the form <c>int Function(string[] args, SshConsole)</c>.
        /// </summary>
        public Func<string[], SshConsole, int> Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Gets the exit code from command execution.
        /// </summary>
        public int ExitCode
        {
            get { return exit_code; }
            set { exit_code = value; }
        }

        internal bool IsHandled
        {
            get { return data_written; }
            private set { data_written = value; }
        }

        /// <summary>
        /// Writes data to the session output.
        /// </summary>
        /// <param name="value">Data to write.</param>
        public void Write(object value)
        {
            // The flag is set before writing, so an attempt that fails still counts as written
            // data.
            IsHandled = true;
            try
            {
                // The console comes from the constructor and is not checked for null here.
                console.WriteValue(value);
            }
            catch (ObjectDisposedException)
            {
                // A disposed console is reported through the SshConsole exception, so callers see
                // one exception type for a closed session.
                throw SshConsole.CreateIOException();
            }
        }

        /// <summary>
        /// Writes data and a newline to the session output.
        /// </summary>
        /// <param name="value">Data to write.</param>
        public void WriteLine(object value)
        {
            IsHandled = true;
            try
            {
                console.WriteLine(value);
            }
            catch (ObjectDisposedException)
            {
                throw SshConsole.CreateIOException();
            }
        }

        /// <summary>
        /// Writes formatted data to the session output, as <c>String::Format()</c> does.
        /// </summary>
        /// <param name="format">Format of the output.</param>
        /// <param name="args">Arguments to <c>String::Format()</c>.</param>
        public void Write(string format, params object[] args)
        {
            IsHandled = true;
            try
            {
                console.Write(format, args);
            }
            catch (ObjectDisposedException)
            {
                throw SshConsole.CreateIOException();
            }
        }

        /// <summary>
        /// Writes data followed by a newline to the session output, as <c>String::Format()</c> does.
        /// </summary>
        /// <param name="format">Format of the output.</param>
        /// <param name="args">Arguments to <c>String::Format()</c>.</param>
        public void WriteLine(string format, params object[] args)
        {
            IsHandled = true;
            try
            {
                console.WriteLine(format, args);
            }
            catch (ObjectDisposedException)
            {
                throw SshConsole.CreateIOException();
            }
        }

        /// <summary>
        /// Writes an empty line.
        /// </summary>
        public void WriteLine()
        {
            IsHandled = true;
            try
            {
                console.WriteLine();
            }
            catch (ObjectDisposedException)
            {
                throw SshConsole.CreateIOException();
            }
        }

        internal ShellCommandEventArgs(ServerUser user, string command, CommandLine arguments,
                                       ServerSession session, IShellProgramConsole console, string subsystemName)
        {
            this.user = user;
            this.command = command;
            this.arguments = arguments;
            // A null collection becomes an empty array so handlers can enumerate Arguments without
            // checking for null.
            parsed_args = arguments == null ? new string[0] : arguments.jahtp.ToArray();
            this.session = session;
            this.console = console;
            // This can be null; the constructor does not check it.
            SubsystemName = subsystemName;
        }
    }
}
