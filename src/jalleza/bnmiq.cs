using System.Runtime.InteropServices;

namespace jalleza
{
	/// <summary>
	/// Field order and LPWStr marshalling form the native layout, so do not reorder the fields.
	/// Lengths are character counts, and a null string gives 0.
	/// </summary>
	internal struct bnmiq
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string vnper;

		internal int lddbg;

		[MarshalAs(UnmanagedType.LPWStr)]
		internal string dauob;

		internal int ugdoi;

		[MarshalAs(UnmanagedType.LPWStr)]
		internal string brynh;

		internal int irkqs;

		internal int kabyz;

		internal bnmiq(string userName, string password, string domain)
		{
			vnper = userName;
			lddbg = userName?.Length ?? 0;
			brynh = password;
			irkqs = password?.Length ?? 0;
			dauob = domain;
			ugdoi = domain?.Length ?? 0;
			kabyz = 2;
		}
	}
}
