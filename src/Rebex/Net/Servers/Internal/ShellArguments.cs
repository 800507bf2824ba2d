namespace Rebex.Net.Servers.Internal
{
    using Rebex;
    using Rebex.Net;
    using Rebex.Net.Servers;
    using Rebex.Net.Servers.Core;

    using System;
    using System.Text;
    using System.Threading;

    internal class ShellArguments : IShellArguments
    {
        private readonly string userName;
        private readonly FileServer server;
        private readonly ServerModule module;
        private readonly ServerModuleHost host;
        private readonly ServerSession session;
        private readonly FileServerUser user;

        private readonly Encoding encoding;
        private readonly int id;
        private readonly ILogWriter logWriter;
        /// <summary>
        /// Shared across all instances; Interlocked keeps the ids unique under concurrent
        /// construction.
        /// </summary>
        private static int lastId;

        /// <exclude/>
        public int Id { get { return id; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellArguments"/> class.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="module">The module.</param>
        /// <param name="host">The host.</param>
        /// <param name="session">The session.</param>
        /// <param name="user">The user.</param>
        public ShellArguments(Server server, ServerModule module, ServerModuleHost host, ServerSession session, ServerUser user)
        {
            this.id = NextId();
            // A non-FileServer server becomes null here, and the server-dependent members then
            // fall back or return early.
            this.server = server as FileServer;
            this.module = module;
            this.host = host;
            this.session = session;
            this.user = FileServerUser.FromServerUser(user);

            // This reads the name from the passed user, so a null user throws here.
            this.userName = user.Name;

            if (this.server != null)
            {
                this.encoding = this.server.GetEncoding(module);
                this.logWriter = this.server.LogWriter;
            }
            else
            {
                // UTF-8 is used when there is no FileServer to supply a per-module encoding, and
                // no log writer is set.
                this.encoding = Encoding.UTF8;
            }
        }

        /// <exclude/>
        public static int NextId()
        {
            return Interlocked.Increment(ref lastId);
        }

        T IShellArguments.GetSetting<T>(ShellOption option, T v)
        {
            // Server overrides apply only to string settings; any other type always gets the
            // caller's default.
            if (this.server != null && typeof(T) == typeof(string))
            {
                string x = this.server.GetOptionValue(option);
                if (x != null)
                    return (T)(object)x;
            }

            return v;
        }

        VirtualFileSystem IShellArguments.GetFileSystem()
        {
            if (this.server == null)
                return null;

            return this.user.GetFileSystem(this.server, this.session, this);
        }

        string IShellArguments.GetHomeDirectory()
        {
            return this.user.GetHomeDirectory();
        }

        /// <summary>
        /// Gets the server user name.
        /// </summary>
        string IShellArguments.UserName
        {
            get { return userName; }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        object IShellArguments.User
        {
            get { return this.user.GetUser(); }
        }

        int IShellArguments.SftpMaxVersion
        {
            // These settings members dereference server without a null check, so they require a
            // FileServer.
            get { return this.server.Settings.SftpMaxVersion; }
        }

        int IShellArguments.SftpMinVersion
        {
            get { return this.server.Settings.SftpMinVersion; }
        }

        bool IShellArguments.AcceptWindowsPaths
        {
            get { return this.server.Settings.AcceptWindowsPaths; }
        }

        int IShellArguments.ReadBufferSize
        {
            get { return this.server.Settings.ReadBufferSize; }
        }

        int IShellArguments.WriteBufferSize
        {
            get { return this.server.Settings.WriteBufferSize; }
        }

        int IShellArguments.MaxOpenHandles
        {
            get { return this.server.Settings.MaxOpenHandles; }
        }

        bool IShellArguments.RaiseShellCommand(IShellCommandSource source, DisplayMode display, string command, ShellMode shellMode, out int exitCode, out CommandShell overriddenShell)
        {
            exitCode = 0;
            overriddenShell = null;
            
            if (this.server == null)
                return false;

            var args = new ShellCommandEventArgs(this.user.GetUser(), command, shellMode, this.session, display, source.Kind);
            // If the server does not raise or handle the event, false is returned and exitCode
            // stays 0.
            if (!this.server.RaiseShellCommand(this.session, args))
                return false;

            exitCode = args.ExitCode;
            // An Action supplied by the handler takes precedence: it wraps the command in an
            // OverriddenShell, whatever IsHandled says.
            if (args.Action != null)
            {
                overriddenShell = new OverriddenShell(source, command, args.Arguments, args.Action);
                return true;
            }

            return args.IsHandled;
        }

        Encoding IShellArguments.GetEncoding()
        {
            return encoding;
        }

        void IShellArguments.LogError(IShellChannel channel, Exception ex)
        {
            this.server.LogException(this.session, module.GetType(), ex);
        }

        void IShellArguments.Log(LogLevel level, string format, params object[] args)
        {
            ILogWriter logWriter = this.logWriter;
            // Logs only when the writer's level is at or below the entry's level; session must be
            // non-null here.
            if (logWriter != null && this.logWriter.Level <= level)
            {
                this.logWriter.Write(level, this.module.GetType(), this.session.Id, this.module.Name, StringUtil.Format(format, args));
            }
        }
    }
}
