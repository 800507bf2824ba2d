/*
 * A shntl that enumerates shntl items, exposes one as mjnle, and returns mtotp from two methods.
 */
using System.Collections.Generic;

namespace jalleza
{
	internal interface fcflx : shntl, System.Collections.Generic.IEnumerable<shntl>, System.Collections.IEnumerable
	{
		shntl mjnle { get; }

		shntl jrztw();

		mtotp iiyem();

		mtotp czpby();
	}
}
