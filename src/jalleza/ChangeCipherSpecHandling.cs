/*
 * Detects a received ChangeCipherSpec message and builds the handler that reacts to it by logging
 * the event and returning state taken from the context.
 */
using jalleza;
using System;

namespace jalleza
{
    internal static class ChangeCipherSpecHandling
    {
        public static Func<mffrb, vzkem, oexfb, eejhj<vzkem, skwur<ibywh>>> CreateHandler(ntgic log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            // The closure keeps the logger; the `as` cast yields null when context.sqwaf is not an
            // ibywh.
            return (mffrb message, vzkem state, oexfb context) =>
                {
                    log.olwlg(Rebex.LogLevel.Debug, "TLS", "CipherSpec:ChangeCipherSpec was received.");
                    return czczk.nddlz<skwur<ibywh>, vzkem>(vzkem.aaxnw, rgntq.ezabi<ibywh>(context.sqwaf as ibywh));
                };
        }

        public static bool IsChangeCipherSpec(skwur<mffrb> message, oexfb context)
        {
            // Both the vyrhx flag and the fqxte.etinj kind must match before olktc is compared;
            // any other message yields false.
            if (message.vyrhx && message.sxdnw.oqult == fqxte.etinj)
            {
                return message.sxdnw.olktc == hdzqm.vmfpz;
            }

            return false;
        }
    }
}
