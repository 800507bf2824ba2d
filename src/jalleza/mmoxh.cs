/*
 * Six members numbered 0 to 5; IConnection.dsuvo returns this type.
 */
namespace jalleza
{
	internal enum mmoxh
	{
		dxlkv = 0,
		zeawf,
		evqmp,
		hmfwq,
		flzhh,
		kwauj
	}
}
