/*
 * Key storage options, each a separate bit, so any set combines with OR, AlwaysCng and PreferCng
 * included.
 */
using System;

namespace Rebex.Security.Certificates
{
	[Flags]
	public enum KeySetOptions
	{
		Exportable = 0x1,
		UserProtected = 0x2,
		MachineKeySet = 0x20,
		UserKeySet = 0x1000,
		PersistKeySet = 0x8000,
		AlwaysCng = 0x200,
		PreferCng = 0x100
	}
}
