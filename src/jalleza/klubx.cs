/*
 * Both classes release a handle returned by kquca() when disposed: klubx deletes it as an SSPI
 * security context, and eipxs frees it as an SSPI credentials handle. Each does this only when the
 * handle is non-zero and tucnd is false, then calls wprkb() and the base disposal.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using Rebex.Security.Authentication;

namespace jalleza
{
	internal class klubx : ucbzq
	{
		[SecuritySafeCritical]
		protected override void atndc(bool disposing)
		{
			if (kquca() != IntPtr.Zero && !tucnd)
			{
				SspiAuthentication.DeleteSecurityContext(kquca());
				wprkb();
			}
			base.atndc(disposing);
		}
	}
	internal class eipxs : ucbzq
	{
		[SecuritySafeCritical]
		protected override void atndc(bool disposing)
		{
			if (kquca() != IntPtr.Zero && !tucnd)
			{
				SspiAuthentication.FreeCredentialsHandle(kquca());
				wprkb();
			}
			base.atndc(disposing);
		}
	}
}
