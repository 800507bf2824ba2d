/*
 * Exposes an int and a bool, four methods, one taking an int and returning bool, and an Exited
 * event.
 */
using System;

namespace jalleza
{
	internal interface mguqm
	{
		int cycju
		{
			 
			get;

		}

		bool elktu
		{
			 
			get;
		}

		void ofnfu();

		bool ylceq(int p0);

		void itnan();

		void lmxsf();

		event EventHandler Exited;
	}
}
