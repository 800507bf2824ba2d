/*
 * A shntl that also enumerates shntl items, lists nested eeohq and hjdlt items, returns a shntl
 * for a given one, and yields an sjvez.
 */
using System.Collections.Generic;

namespace jalleza
{
	internal interface eeohq : shntl, System.Collections.Generic.IEnumerable<shntl>, System.Collections.IEnumerable
	{
		System.Collections.Generic.IEnumerable<jalleza.eeohq> qecpm();

		System.Collections.Generic.IEnumerable<jalleza.hjdlt> tupbb();

		shntl yrylm(shntl p0);

		jalleza.sjvez niuqy();
	}
}
