/*
 * Session store that creates sessions from parameters and a certificate, with or without options,
 * and looks them up by id or ticket bytes.
 */
using System;

namespace scuxq
{
    internal interface ISessionStore : jurau, System.IDisposable
    {
        qlhqx Create(bjwft parameters, ajftm certificate);

        qlhqx Create(bjwft parameters, ajftm certificate, paoth options);

        mzahw<qlhqx> FindById(xxntc<byte> id);

        mzahw<qlhqx> FindByTicket(xxntc<byte> ticket);
    }
}
