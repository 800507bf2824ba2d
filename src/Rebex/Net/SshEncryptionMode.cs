using System;
using System.ComponentModel;

namespace Rebex.Net
{
	[Flags]
	public enum SshEncryptionMode
	{
		None = 0,
		CBC = 1,
		CTR = 2,
		[Obsolete("SshEncryptionMode.GCM has been superseded by SshEncryptionMode.AEAD.", false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		GCM = 4,
		/// <summary>
		/// GCM and AEAD share value 4, so either name selects the same bit. Any is 7, which is CBC
		/// | CTR | AEAD.
		/// </summary>
		AEAD = 4,
		Any = 7
	}
}
