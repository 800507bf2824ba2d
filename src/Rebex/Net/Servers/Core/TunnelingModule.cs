#pragma warning disable 1591, 1570
#pragma warning disable 6586 
#pragma warning disable 6596

namespace Rebex.Net.Servers.Core
{
	using Rebex.Net.Servers.Internal;
	using jalleza;

	/// <summary>
	/// Implements the SSH port forwarding service.
	/// </summary>
	internal class TunnelingModule : SshSubsystemModule
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TunnelingModule"/> class.
		/// </summary>
		public TunnelingModule() : base("Tunneling", "tunneling", FileServerProtocol.Tunneling) { }

		internal override ISubsystem CreateShell(dhctl args, out string errorText)
        {
            // This module never creates a shell: it always returns null with no error text.
            errorText = null;
			return null;
		}
	}
}
