/*
 * Delegate returning bool for an ntgic log, a session object id and an Exception.
 */
using System;

namespace jalleza
{
	internal delegate bool lukyw(ntgic log, int sessionObjectId, Exception error);
}
