/*
 * Builds a sender that writes each fragment of an outgoing handshake result to a channel. A
 * ChannelData object, passed from call to call, records whether any records or a
 * change-cipher-spec record have already been sent and which cipher spec was seen last. Each call
 * clears PendingTasks and refills it with the channel's send tasks without awaiting them. When
 * `kcwgo` differs from the previous call, the new spec is attached to the last fragment as its
 * next cipher spec, or sent on its own through `sagdt` if no fragment carried it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace jalleza
{
    internal static class TlsRecordDataFlowManager
    {
        private const hdzqm ChangeCipherSpecContentType = (hdzqm)20;

        private const hdzqm HandshakeContentType = (hdzqm)22;

        public static Func<vzbal, ChannelData, eejhj<ChannelData, skwur<vzbal>>> CreateSender(wlqon dataFlowChannel)
        {
            if ((dataFlowChannel == null ? 0 : 1) == 0)
            {
                throw new ArgumentNullException("dataFlowChannel");
            }

            return (message, channelData) =>
            {
                // A null channelData starts a fresh ChannelData, so the first call has no records
                // sent and no previous cipher spec.
                ChannelData context = channelData;
                if ((channelData == null ? 0 : 1) == 0)
                {
                    context = new ChannelData();
                }

                List<Task> pendingTasks = context.PendingTasks;
                // Tasks from the previous call are dropped here, so the caller must collect them
                // before calling again.
                pendingTasks.Clear();
                bool cipherSpecChanged = HasCipherSpecChanged(message.kcwgo, context.PreviousCipherSpec);
                int count = message.eseey.ktibz;
                for (int i = 0; i < count; i++)
                {
                    mqlce fragment = message.eseey[i];
                    // Fragments whose `scylc.clhaa` is set are skipped and send nothing.
                    if (!fragment.scylc.clhaa)
                    {
                        // The fragment's own cipher spec is read before `oopve()` is called on it.
                        fgfsd<jzczg> fragmentCipherSpec = fragment.rdgfw;
                        fragment.oopve();
                        scqns record = fragment.scylc;
                        bool lastFragment = IsLastFragment(count, i);
                        fgfsd<jzczg> nextCipherSpec;
                        // Only the last fragment carries a changed cipher spec. For example, with
                        // 3 fragments and a changed spec, index 2 gets `kcwgo`, while indexes 0
                        // and 1 get `qpudl`.
                        if (lastFragment & cipherSpecChanged)
                        {
                            nextCipherSpec = message.kcwgo;
                        }
                        else
                        {
                            nextCipherSpec = fgfsd<jzczg>.qpudl;
                        }

                        // This runs before each fragment but sends at most once: only after some
                        // record has gone out and before any change-cipher-spec was sent, so the
                        // very first fragment is never preceded by one.
                        SendChangeCipherSpecIfNeeded(dataFlowChannel, context);
                        // The last argument to wehkf is true only for the first record sent on
                        // this ChannelData.
                        Task<int> task = dataFlowChannel.cxbkf(new wehkf(record.zvbly, HandshakeContentType, fragment, !context.RecordsSent), fragmentCipherSpec, nextCipherSpec);
                        context.PendingTasks.Add(task);
                        context.RecordsSent = true;
                        if (lastFragment)
                        {
                            // Once the last fragment has carried the new spec, the separate spec
                            // send below is not needed.
                            cipherSpecChanged = false;
                        }
                    }
                }

                // The spec change is sent separately if the last fragment was skipped or there
                // were no fragments at all.
                if (cipherSpecChanged)
                {
                    Task task = dataFlowChannel.sagdt(message.kcwgo);
                    context.PendingTasks.Add(task);
                }

                // The spec is stored even when unchanged, so the next call compares against this
                // one.
                context.PreviousCipherSpec = message.kcwgo;
                return czczk.nddlz<skwur<vzbal>, ChannelData>(context, rgntq.ezabi<vzbal>(message));
            };
        }

        private static void SendChangeCipherSpecIfNeeded(wlqon dataFlowChannel, ChannelData context)
        {
            if (!context.NeedsChangeCipherSpec())
            {
                return;
            }

            // ChangeCipherSpecSent is set right after this send, so later calls on the same
            // ChannelData never send it again.
            Task<int> task = dataFlowChannel.cxbkf(new wehkf((ArraySegment<byte>)xqxix.dckku.zqxqe, ChangeCipherSpecContentType), fgfsd<jzczg>.qpudl, fgfsd<jzczg>.qpudl);
            context.PendingTasks.Add(task);
            context.ChangeCipherSpecSent = true;
        }

        private static bool HasCipherSpecChanged(fgfsd<jzczg> current, fgfsd<jzczg> previous)
        {
            return !current.suqbj(previous);
        }

        private static bool IsLastFragment(int count, int index)
        {
            return index == count - 1;
        }

        public class ChannelData
        {
            /// <summary>
            /// Starting capacity for PendingTasks; the list grows if a call queues more tasks.
            /// </summary>
            private const int InitialTaskCapacity = 8;

            public ChannelData()
            {
                RecordsSent = false;
                PreviousCipherSpec = fgfsd<jzczg>.qpudl;
                ChangeCipherSpecSent = false;
                PendingTasks = new List<Task>(InitialTaskCapacity);
            }

            public fgfsd<jzczg> PreviousCipherSpec
            {
                get
                {
                    return previousCipherSpec;
                }

                set
                {
                    previousCipherSpec = value;
                }
            }

            public bool RecordsSent
            {
                get
                {
                    return recordsSent;
                }

                set
                {
                    recordsSent = value;
                }
            }

            public bool ChangeCipherSpecSent
            {
                get
                {
                    return changeCipherSpecSent;
                }

                set
                {
                    changeCipherSpecSent = value;
                }
            }

            /// <summary>
            /// True only from the first record sent until the first change-cipher-spec is sent.
            /// </summary>
            public bool NeedsChangeCipherSpec()
            {
                return !ChangeCipherSpecSent && RecordsSent;
            }

            public List<Task> PendingTasks
            {
                get
                {
                    return pendingTasks;
                }

                set
                {
                    pendingTasks = value;
                }
            }

            private fgfsd<jzczg> previousCipherSpec;

            private bool recordsSent;

            private bool changeCipherSpecSent;

            private List<Task> pendingTasks;
        }
    }
}
