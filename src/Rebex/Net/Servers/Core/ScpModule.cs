#pragma warning disable 1591, 1570
#pragma warning disable 6586 
#pragma warning disable 6596

namespace Rebex.Net.Servers.Core
{
    using System.ComponentModel;

    /// <exclude/>
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    internal class ScpModule : ShellModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScpModule"/> class.
        /// </summary>
        public ScpModule()
            : base("SCP", "shell", FileServerProtocol.Scp)
        {
        }
    }
}
