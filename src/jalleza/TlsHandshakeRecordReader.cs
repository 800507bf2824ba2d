/*
 * Builds a reader delegate that turns incoming record data into handshake messages. It carries
 * leftover bytes and any partial deserializer state from one call to the next in the
 * `lsome<scqns>` value it returns and later receives back. Each call first combines the earlier
 * leftover bytes with the new data in GetInput. ReadHandshakes then loops the deserializer until
 * the input runs out, a message cannot be completed, or a message's `qjflh()` has `hzeyb` set. The
 * returned pair holds the carry-over value and the messages read, and IsHandshakeRecord is a
 * separate predicate over records.
 */
using System;
using System.Collections.Generic;
using Rebex;

namespace jalleza
{
    internal static class TlsHandshakeRecordReader
    {
        public static Func<mffrb, lsome<scqns>, oexfb, eejhj<lsome<scqns>, skwur<scqns>>> CreateReader(mcssx deserializer, ntgic log)
        {
            if ((deserializer == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("deserializer");
            }
            if ((log == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("log");
            }
            return (data, lastResult, context) =>
            {
                // lastResult is the value this delegate returned on the previous call, and passing
                // it back in is what lets a message split across records resume.
                HandshakeReadResult handshakes = ReadHandshakes(deserializer, lastResult, data, context, log);
                lsome<scqns> result = handshakes.LastResult;
                // `data.qszhk()` is called only when no bytes are left unconsumed; with leftovers
                // it is skipped, and the leftovers travel on in result.
                if (result.nksrd.ljzfm)
                {
                    data.qszhk();
                }

                return czczk.lztar<skwur<scqns>, lsome<scqns>>(result, handshakes.Messages);
            };
        }

        public static bool IsHandshakeRecord(skwur<mffrb> record, oexfb context)
        {
            // Error results always return true, while values must match both `oqult` and `olktc`.
            return record.gfthy<bool>(error => true, data => data.oqult == fqxte.etinj && data.olktc == hdzqm.qesab);
        }

        private static HandshakeReadResult ReadHandshakes(mcssx deserializer, lsome<scqns> lastResult, mffrb data, oexfb context, ntgic log)
        {
            List<skwur<scqns>> messages = new List<skwur<scqns>>();
            lsome<scqns> result = lastResult;
            holxl<byte> input = GetInput(data, result);
            bool finished = false;
            do
            {
                // A pending state left by a partial message makes the deserializer resume that
                // message with `knqpt`; without one, `rdqpn` starts a new message.
                fgfsd<vtodc> pendingState = result.perzi;
                if (pendingState.hzeyb)
                {
                    result = deserializer.knqpt(input, pendingState.iwipu());
                }
                else
                {
                    result = deserializer.rdqpn(input);
                }

                bool deserialized = false;
                fgfsd<scqns> deserializedMessage = result.nvynx;
                if (deserializedMessage.hzeyb)
                {
                    scqns message = deserializedMessage.iwipu();
                    LogRecord(log, message);
                    messages.Add(message);
                    finished = message.qjflh().hzeyb;
                    // After a whole message, the pending state is cleared to `qpudl` and only the
                    // remaining bytes are kept, so the next pass starts a new message instead of
                    // resuming the old one.
                    result = new lsome<scqns>(fgfsd<vtodc>.qpudl, result.nksrd);
                    deserialized = true;
                }

                input = result.nksrd;
                // The loop stops if nothing was deserialized (the partial state stays in result
                // for the next call) or if the remaining bytes are used up.
                if (!deserialized || input.ljzfm)
                {
                    break;
                }
            }
            while (!finished);

            int count = messages.Count;
            // An empty batch gets `zjner.iuyol`, so the caller always receives at least one entry.
            if ((messages.Count == 0 ? 0 : 1) == 0)
            {
                messages.Add(zjner.iuyol);
            }
            else if (count > 1)
            {
                // With several messages, the index of the last one is passed to
                // `context.sqwaf.lnjlo`; for example, three messages give index 2.
                int index = messages.Count - 1;
                context.sqwaf.lnjlo(index);
            }

            return new HandshakeReadResult(messages, result);
        }

        private static void LogRecord(ntgic log, scqns record)
        {
            if (zjooi.ivprj(log, LogLevel.Debug))
            {
                zjooi.fpoxs(log, LogLevel.Debug, "TLS", "HandshakeMessage:{0} was received.", record.ydguk());
            }

            zjooi.fpoxs(log, LogLevel.Verbose, "TLS", "Received {0}.", record);
        }

        private static holxl<byte> GetInput(mffrb data, lsome<scqns> lastResult)
        {
            // Unconsumed bytes from the last call are combined with the new data by `byorp.vnmow`;
            // with none left, the new data is used alone.
            holxl<byte> remaining = lastResult.nksrd;
            if (!remaining.ljzfm)
            {
                return byorp.vnmow<byte>(lastResult.nksrd, data.dumsa);
            }

            return data.dumsa;
        }

        private struct HandshakeReadResult
        {
            /// <summary>
            /// Pairs the messages read in one call with the carry-over value that the caller must
            /// pass back on the next call.
            /// </summary>
            public HandshakeReadResult(IEnumerable<skwur<scqns>> messages, lsome<scqns> lastResult)
            {
                this = default(HandshakeReadResult);
                Messages = messages;
                LastResult = lastResult;
            }

            public IEnumerable<skwur<scqns>> Messages
            {
                get
                {
                    return messagesValue;
                }

                private set
                {
                    messagesValue = value;
                }
            }

            public lsome<scqns> LastResult
            {
                get
                {
                    return lastResultValue;
                }

                private set
                {
                    lastResultValue = value;
                }
            }

            private IEnumerable<skwur<scqns>> messagesValue;
            private lsome<scqns> lastResultValue;
        }
    }
}
