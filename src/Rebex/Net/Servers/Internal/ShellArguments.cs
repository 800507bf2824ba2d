/*
 * Gathers what a subsystem or shell needs from the server, module, host, session and user into one
 * object behind the dhctl interface. The constructor fixes an instance id, the encoding and the
 * log writer. The interface members then read server settings, resolve the user's file system and
 * home directory, pass shell commands to the server, and forward log entries and unhandled
 * exceptions. When the server is not a FileServer (or is null, as in GetSubsystem), option lookups
 * return the caller's defaults, the encoding is UTF-8, no file system is returned, commands are
 * not handled and nothing is logged.
 */
namespace Rebex.Net.Servers.Internal
{
    using Rebex;
    using Rebex.Net;
    using Rebex.Net.Servers;
    using Rebex.Net.Servers.Core;

    using System;
    using System.Text;
    using System.Threading;
    using jalleza;

    internal class ShellArguments : dhctl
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
            // Ids come from a static counter shared by all instances, so each instance gets a
            // distinct value; the first one is 1.
            this.id = NextId();
            // A server that is not a FileServer leaves this field null, and the members below
            // treat that as having no server.
            this.server = server as FileServer;
            this.module = module;
            this.host = host;
            this.session = session;
            this.user = FileServerUser.FromServerUser(user);

            this.userName = user.Name;

            if (this.server != null)
            {
                // The encoding is chosen per module by the server. Without a server the encoding
                // is UTF-8 and no log writer is set.
                this.encoding = this.server.GetEncoding(module);
                this.logWriter = this.server.LogWriter;
            }
            else
            {
                this.encoding = Encoding.UTF8;
            }
        }

        /// <exclude/>
        public static int NextId()
        {
            return Interlocked.Increment(ref lastId);
        }

        T dhctl.vpzif<T>(ShellParameter option, T v)
        {
            // Only string options are looked up on the server. For any other T, or when the
            // server's value is null, the caller's default v is returned unchanged.
            if (this.server != null && typeof(T) == typeof(string))
            {
                string x = this.server.GetOptionValue(option);
                if (x != null)
                    return (T)(object)x;
            }

            return v;
        }

        IPathFileSystem dhctl.qwsrf()
        {
            // Without a FileServer no file system is returned, so SftpModule.CreateShell yields no
            // subsystem.
            if (this.server == null)
                return null;

            // The file system is resolved for this user and session, and this object is passed
            // along to the lookup.
            return this.user.GetFileSystem(this.server, this.session, this);
        }

        string dhctl.gmgms()
        {
            return this.user.GetHomeDirectory();
        }

        /// <summary>
        /// Gets the server user name.
        /// </summary>
        string dhctl.vjdli
        {
            get { return userName; }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        object dhctl.bzltb
        {
            // SshSubsystemModule.GetShellType casts this value to FileServerUser and uses
            // ShellType.Empty when the cast fails.
            get { return this.user.GetUser(); }
        }

        int dhctl.rjmfq
        {
            get { return this.server.Settings.SftpMaxVersion; }
        }

        internal int SftpMinVersion
        {
            get { return this.server.Settings.SftpMinVersion; }
        }

        bool dhctl.iyfww
        {
            get { return this.server.Settings.AcceptWindowsPaths; }
        }

        int dhctl.cmssj
        {
            get { return this.server.Settings.ReadBufferSize; }
        }

        internal int WriteBufferSize
        {
            get { return this.server.Settings.WriteBufferSize; }
        }

        internal int MaxOpenHandles
        {
            get { return this.server.Settings.MaxOpenHandles; }
        }

        /// <summary>
        /// Unix mode bits of files (r--r--r--); the write bits are added unless the item is
        /// read-only.
        /// </summary>
        int dhctl.wangf
        {
            // In octal, 0x124 is 0444; adding 0x80 (0200) gives 0x1A4, which is 0644.
            get { return 0x124; }
        }

        /// <summary>
        /// Unix mode bits added for writable items (-w-------).
        /// </summary>
        int dhctl.hqjpg
        {
            get { return 0x80; }
        }

        /// <summary>
        /// Unix mode bits of directories (r-xr-xr-x).
        /// </summary>
        int dhctl.vsywd
        {
            // In octal, 0x16D is 0555.
            get { return 0x16D; }
        }

        /// <summary>
        /// Passes the command to the server through RaiseShellCommand. Without a FileServer, or
        /// when that call returns false, it returns false and exitCode stays 0.
        /// </summary>
        bool dhctl.nnqfc(ShellContext source, IShellProgramConsole display, string command, CommandLine shellMode, out int exitCode, out mguqm overriddenShell)
        {
            exitCode = 0;
            overriddenShell = null;
            
            if (this.server == null)
                return false;

            var args = new ShellCommandEventArgs(this.user.GetUser(), command, shellMode, this.session, display, source.Kind);
            if (!this.server.RaiseShellCommand(this.session, args))
                return false;

            // The exit code is copied before the other checks, so it is reported even when the
            // command ends up not handled.
            exitCode = args.ExitCode;
            if (args.Action != null)
            {
                // A handler-supplied Action replaces the shell with a wbour that wraps it, and the
                // method returns true whatever IsHandled says.
                overriddenShell = new wbour(source, command, args.Arguments, args.Action);
                return true;
            }

            return args.IsHandled;
        }

        Encoding dhctl.nhdrp()
        {
            return encoding;
        }

        void dhctl.paeeq(mcoqb channel, Exception ex)
        {
            // The channel argument is not used. The exception is reported with this session and
            // the module's type.
            this.server.OnUnhandledException(this.session, module.GetType(), ex);
        }

        void dhctl.edlpt(LogLevel level, string format, params object[] args)
        {
            ILogWriter logWriter = this.logWriter;
            // Logs only when the writer's level is at or below the entry's level; a subsystem run
            // without a session (GetSubsystem) logs under id 0.
            if (logWriter != null && this.logWriter.Level <= level)
            {
                this.logWriter.Write(level, this.module.GetType(), this.session == null ? 0 : this.session.Id, this.module.Name, StringUtil.Format(format, args));
            }
        }
    }
}
