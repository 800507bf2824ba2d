namespace jalleza
{
	/// <summary>
	/// Source of the GSSAPI (SSPI) security context for the gssapi key exchange. The session
	/// passes none (SshServerSession.sfwck), and its one member, the context itself, is used only by the GSS
	/// key exchange lueyc, which no key-exchange name selects and which stays out of the build.
	/// </summary>
	internal interface bjsmv
	{
	}
}
