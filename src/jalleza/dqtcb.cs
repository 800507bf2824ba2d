/*
 * Accepts an Action through its single method aovce; ivigm extends it.
 */
using System;

namespace jalleza
{
	internal interface dqtcb
	{
		void aovce(Action p0);
	}
}
