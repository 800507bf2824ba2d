/*
 * Wraps a single SSPI authentication context, created for inbound credentials in native data
 * representation with mutual authentication required, and returns that same context from
 * GetEngine.
 */
namespace jalleza {
	internal class KerberosAuthenticator {
		private Rebex.Security.Authentication.SspiAuthentication gssCtxt;
		
		public Rebex.Security.Authentication.SspiAuthentication GetEngine() {
			return gssCtxt;
		}
		
		public KerberosAuthenticator(string package, string targetName) {
			this.gssCtxt = new Rebex.Security.Authentication.SspiAuthentication(package, Rebex.Security.Authentication.SspiCredentialUsage.Inbound, Rebex.Security.Authentication.SspiDataRepresentation.Native, targetName, (Rebex.Security.Authentication.SspiRequirements.MutualAuthentication), null, null, null);
		}
	}

}
