/*
 * Passes two lambdas to mrduh: one describes an alert through tpunu, the other yields "None.";
 * null input throws.
 */
using System;

namespace jalleza
{
	internal static class AlertExtensions
	{
		public const string NoneText = "None.";

		
		public static string Describe(this fgfsd<vrbsy> optAlert)
		{
			if (optAlert == null)
			{
				throw new ArgumentNullException("optAlert");
			}
			return optAlert.mrduh((vrbsy alert) => alert.tpunu(), () => "None.");
		}
	}
}
