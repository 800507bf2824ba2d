/*
 * Builds an async handler that inspects a channel result. For certain errors it logs them, sends
 * an alert record on the main channel, and calls an error callback. Every path returns
 * `vzkem.aaxnw` with the input result unchanged, so the handler only adds side effects. Exceptions
 * thrown while handling are caught and passed to the same callback instead of being propagated.
 */
using System;
using System.Threading.Tasks;
using Rebex;

namespace jalleza
{
    internal static class TlsRecordIOExceptionHandler
    {
        private const hdzqm AlertContentType = (hdzqm)21;

        public static Func<skwur<TRight>, vzkem, oexfb, Task<eejhj<vzkem, skwur<TRight>>>> CreateHandler<TRight>(wlqon mainChannel, Func<zmviz, oexfb, Task> errorHandler, dwirw alertSerializer, ntgic log)
        {
            if ((mainChannel == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("mainChannel");
            }

            if ((alertSerializer == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("alertSerializer");
            }

            if ((log == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("log");
            }

            Func<zmviz, oexfb, Task> handler = errorHandler;
            // A missing errorHandler becomes a no-op returning `azepi.gmauq`, so later code does
            // not need to check for null.
            if ((errorHandler == null ? 0 : 1) == 0)
            {
                handler = (error, errorContext) => azepi.gmauq;
            }

            // The callback is wrapped once by `gydql.kvprz`, and that wrapper is used for every
            // error, including failed alert sends.
            Func<zmviz, oexfb, Task> handleError = gydql.kvprz<zmviz, oexfb>(handler);
            return async (result, channelData, context) =>
            {
                Exception exception = null;
                try
                {
                    if (result.vyrhx)
                    {
                        return czczk.nddlz<skwur<TRight>, vzkem>(vzkem.aaxnw, result);
                    }

                    zmviz error = result.hplii;
                    // Only errors that pass both `qcpkw.anhil` and `ljniz()` are handled; all
                    // others pass through untouched.
                    if (!qcpkw.anhil(error) || !error.ljniz())
                    {
                        return czczk.nddlz<skwur<TRight>, vzkem>(vzkem.aaxnw, result);
                    }

                    LogError(log, error);
                    // Errors matching `qcpkw.dgygj` are logged, but no alert is sent and the
                    // callback is not called.
                    if (qcpkw.dgygj(error))
                    {
                        return czczk.nddlz<skwur<TRight>, vzkem>(vzkem.aaxnw, result);
                    }

                    vrbsy alert = qcpkw.ettvt(error);
                    bool closing = qcpkw.mszkj(error);
                    // The alert send is started without waiting for it, and a failure is reported
                    // later through the continuation in SendAlert.
                    SendAlert(SerializeAlert(alert, alertSerializer), alert, mainChannel, closing, handleError);
                    await handleError(error, context).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A caught exception is passed to the callback after the try block, and the
                    // result is still returned unchanged.
                    yvseu.ydzvc(ex);
                    exception = ex;
                }

                if (exception != null)
                {
                    await handleError(exception, context).ConfigureAwait(false);
                }

                return czczk.nddlz<skwur<TRight>, vzkem>(vzkem.aaxnw, result);
            };
        }

        private static void LogError(ntgic log, zmviz error)
        {
            // Nothing is logged when the Error level is off or when `qcpkw.mszkj` holds, which is
            // the same test that sets closing for the alert.
            if (!zjooi.ivprj(log, LogLevel.Error) || qcpkw.mszkj(error))
            {
                return;
            }

            if (!string.IsNullOrEmpty(error.rsuyq))
            {
                zjooi.fpoxs(log, LogLevel.Error, "TLS", "An error occurred: {0}", error.rsuyq);
            }

            // When `xbnnj` has a value, `pnxth` is not logged.
            if (error.xbnnj.hzeyb)
            {
                zjooi.fpoxs(log, LogLevel.Error, "TLS", "An error occurred: {0}", error.xbnnj.iwipu());
                return;
            }

            if (error.pnxth.hzeyb)
            {
                zjooi.fpoxs(log, LogLevel.Error, "TLS", "An error occurred: {0}.", error.pnxth.iwipu());
            }
        }

        private static void SendAlert(holxl<byte> alertData, vrbsy alert, wlqon channel, bool closing, Func<zmviz, oexfb, Task> errorHandler)
        {
            // The continuation runs after the send completes; a faulted send passes its exception
            // to the callback with `xpesz.mjopz` as the context.
            xawvf.ibeoq<int, Task>(channel.cldsc(new wehkf(alertData, AlertContentType, alert), fgfsd<jzczg>.qpudl, fgfsd<jzczg>.qpudl, closing), async sendTask =>
            {
                if (sendTask.IsFaulted)
                {
                    yvseu.ydzvc(sendTask.Exception);
                    await errorHandler(sendTask.Exception, xpesz.mjopz).ConfigureAwait(false);
                }
            });
        }

        private static holxl<byte> SerializeAlert(vrbsy alert, dwirw alertSerializer)
        {
            // The alert is written into a buffer from `iakhx.fyfhv.kdzgu()`, and its bytes are
            // taken by `agdby()` before the buffer is disposed.
            using (SshBuffer stream = iakhx.fyfhv.kdzgu())
            {
                alertSerializer.pdhvc(alert, stream);
                return stream.agdby();
            }
        }
    }
}
