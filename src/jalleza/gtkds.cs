/*
 * Joins kgxhi and fnegc, adding a ConcurrentDictionary of rhysd values keyed by Guid.
 */
using System;
using System.Collections.Concurrent;

namespace jalleza
{
	internal interface gtkds : kgxhi, fnegc, IDisposable
	{
		ConcurrentDictionary<Guid, rhysd> nvrvs
		{
			 
			get;
			 
		}
	}
}
