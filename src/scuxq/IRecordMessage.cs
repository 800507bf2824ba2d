/*
 * TLS record view: header, content type, version, encryption flag, payload bytes, and a mutable
 * list of extensions.
 */
using System.Collections.Generic;

namespace scuxq
{
    internal interface IRecordMessage : mcbkw
    {
        ahigi Header { get; }

        TlsContentType ContentType { get; }

        tysux Version { get; }

        bool IsEncrypted { get; }

        xxntc<byte> Payload { get; }

        List<gsyik> Extensions { get; }
    }
}
