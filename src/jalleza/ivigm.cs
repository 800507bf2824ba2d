/*
 * Extends dqtcb with lczbh, an Action-taking method marked SecurityCritical.
 */
using System;
using System.Security;

namespace jalleza
{
	internal interface ivigm : dqtcb
	{
		[SecurityCritical]
		void lczbh(Action p0);
	}
}
