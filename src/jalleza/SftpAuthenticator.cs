namespace jalleza {
	/// <summary>
	/// Base for one SSH user authentication method; the constants are the method names used on the
	/// wire.
	/// </summary>
	internal abstract class SftpAuthenticator {
		/// <summary>Unauthenticated user.</summary>
		public const string None = "none";
	
		/// <summary>Keyboard-interactive authentication.</summary>
		public const string InteractiveSupported = "keyboard-interactive";
	
		/// <summary>Password authentication.</summary>
		public const string PasswordSupported = "password";
	
		/// <summary>Public key authentication.</summary>
		public const string PublicKeySupported = "publickey";
		
		/// <summary>
		/// Authenticate user.
		/// </summary>
		/// <param name="session">Current session.</param>
		/// <param name="reader">Packet data.</param>
		/// <returns>True to continue, false to disconnect.</returns>
		public abstract bool Authenticate(Authentication session, PacketBuffer reader);
		
		/// <summary>
		/// Reports how far the authentication has progressed after the most recent Authenticate
		/// call.
		/// </summary>
		public abstract AuthenticationState GetState();
		
		/// <summary>
		/// Does nothing by default; subclasses override it to reset their state before use.
		/// </summary>
		public virtual void Initialize() {
		}
		
		public virtual string LastAuthenticatedUsername {
			// Null means no user has been authenticated by this method.
			get { return null; }
		}
		
		protected SftpAuthenticator() {
		}
	}

}
