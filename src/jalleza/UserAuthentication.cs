namespace jalleza
{
	/// <summary>
	/// Base for the user-authentication protocol of one session (RFC 4252); the constants are the
	/// method names used on the wire. jalleza.SftpAuthenticator is the same base in another
	/// version of the code.
	/// </summary>
	internal abstract class UserAuthentication
	{
		/// <summary>Unauthenticated user.</summary>
		public const string ugrcx = "none";

		/// <summary>Password authentication.</summary>
		public const string fkhxp = "password";

		/// <summary>Keyboard-interactive authentication.</summary>
		public const string rqjzj = "keyboard-interactive";

		/// <summary>Public key authentication.</summary>
		public const string urasm = "publickey";

		/// <summary>
		/// Handles one authentication packet. Returns true while authentication goes on, false
		/// once the user is authenticated and the service can start.
		/// </summary>
		public abstract bool mxnls(fpsfw packetType, SshBuffer packet);

		/// <summary>
		/// Creates the service requested by the authenticated user.
		/// </summary>
		public abstract SshSessionService ilsdn();

		/// <summary>
		/// Does nothing by default; subclasses override it to start their part of the exchange.
		/// </summary>
		public virtual void spytm()
		{
		}

		/// <summary>
		/// The name of the user being authenticated; null before the first request.
		/// </summary>
		public virtual string dwgun
		{
			get { return null; }
		}

		protected UserAuthentication()
		{
		}
	}
}
