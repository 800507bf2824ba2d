/*
 * Implements the common core of a TLS 1.3 channel. Reads, writes, shutdown and handshake changes
 * become message objects, and each is handed to a send callback supplied at construction. Each
 * message stays in a pending list until a handler such as pgwqv, hkvve or aedrb finishes it.
 * Received application data that cannot go straight into a caller's buffer is kept as a current
 * chunk plus a queue of chunks, and later reads drain that store before a new receive message is
 * issued. Failures pass through zjgzy and igevv, which invalidate the channel state, cancel the
 * data-flow token, move pending messages to the abandoned list and report to the control callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rebex;
using Rebex.Net.Tls13;

namespace jalleza
{
#nullable disable
    /// <summary>
    /// Abstract base: subclasses decide how operations are queued (knbvz) and how receive and send
    /// messages are built (hddwx, lqrlz). Through dfjum they also decide whether follow-up work in
    /// pgwqv and orrsj is awaited inline.
    /// </summary>
    internal abstract class qdxuw : wlqon,
        wajqj, jghxm,
        wyrbw, IDisposable,
        jkwqb,
        sawxa,
        khlbj,
        wxpms
    {
        /// <summary>
        /// Thrown by hykla when a send of type afctr or qesab carries no bytes.
        /// </summary>
        public const string rqlrv = "Send operation failed. Data for handshake message/alert should not be empty.";

        // EOF indicator.
        public const int xyafd = 3;

        private static readonly string disposedMessage = apdrl.kmceu("TLS 1.3: Cannot access a disposed instance ({0}).", "TlsDataFlowChannelBase");
        /// <summary>
        /// Built once by CreateCloseNotifyData and reused by every orrsj call, so the close_notify
        /// record is serialized only once.
        /// </summary>
        protected static readonly wehkf tykdn = CreateCloseNotifyData();
        /// <summary>
        /// Factory passed to the channel-state checks in kmmcg and bdoed, so a failing check raises
        /// a general Tls13Exception.
        /// </summary>
        protected static readonly Func<Exception, Exception> ebswx = Tls13Exception.CreateGeneralTls13Exception;

        /// <summary>
        /// Unread remainder of the chunk that ddfce is draining; empty when no chunk is in
        /// progress.
        /// </summary>
        private holxl<byte> currentSendData;
        /// <summary>
        /// The whole chunk that currentSendData is taken from, kept so its storage can be released
        /// through tyybr.fznsq once it is fully drained.
        /// </summary>
        private holxl<byte> currentSendBuffer;
        private long messageSequence;
        /// <summary>
        /// The amamm value of the last received message, passed by qteri to hddwx as its flag.
        /// </summary>
        private bool lastReceiveFlag;
        private tktzh activeSendMessage;
        /// <summary>
        /// Messages moved out of pendingMessages by htebb when the channel is invalidated.
        /// </summary>
        private IEnumerable<nlsol> abandonedMessages;
        private readonly ebaru channelState;
        private readonly Func<nlsol, oexfb> sendMessageCallback;
        /// <summary>
        /// Received chunks waiting behind currentSendData, drained in first-in first-out order.
        /// </summary>
        private readonly Queue<holxl<byte>> toSendQueue;
        /// <summary>
        /// Messages handed to sendMessageCallback and not yet finished; ntvda adds them, cixby
        /// removes them and htebb empties the list.
        /// </summary>
        private readonly List<mhmqw> pendingMessages;
        private readonly vkagv options;
        private readonly int channelId;
        private CancellationTokenSource dataFlowCts;
        private CancellationTokenSource combinedCts;
        private Func<zmviz, oexfb, Task> controlMessageReceived;
        private fgfsd<jzczg> handshake;
        private ntgic logger;
        private mvova<Task> lastSendTask;
        /// <summary>
        /// Set by qteri when it issues a receive message, cleared by qndlm.
        /// </summary>
        private bool receivePending;

        public abstract string wwiwm { get; }

        protected abstract bool dfjum { get; }

        public abstract Task<int> jewwm();

        protected abstract Task<int> knbvz(stkty operation, ecutt<int> completion, hhsir option);

        protected abstract Task<int> fdgog(holxl<byte> data, hhsir option, CancellationToken cancellationToken, TimeSpan timeout);

        protected abstract Task<int> zdiqh(wehkf sendDataInfo, fgfsd<jzczg> handshakeBefore, fgfsd<jzczg> handshakeAfter, bool flag);

        protected abstract Task<int> lsjkd(skwur<tktzh> message, oexfb result);

        protected abstract Task<Task> pgvoj();

        protected abstract ibywh hddwx(holxl<byte> data, fgfsd<jzczg> handshake, ecutt<int> completion, CancellationToken cancellationToken, TimeSpan timeout, bool flag);

        protected abstract tktzh lqrlz(wehkf sendDataInfo, fgfsd<jzczg> handshake, ecutt<int> completion, CancellationToken cancellationToken);

        protected abstract Task<int> mvjue(skwur<ibywh> message, oexfb result);

        protected qdxuw(mdmea tlsDataFlowChannelData)
        {
            if (tlsDataFlowChannelData == null)
                throw new ArgumentNullException(nameof(tlsDataFlowChannelData));

            // Assignments.
            channelId = tlsDataFlowChannelData.ykecs;
            channelState = new ebaru();
            twbdl = fgfsd<jzczg>.qpudl; // We always start with null Handshake.
            dfiwl = tlsDataFlowChannelData.gulnb;
            sendMessageCallback = tlsDataFlowChannelData.abqjv;
            wbthk = gydql.kvprz<zmviz, oexfb>(tlsDataFlowChannelData.frmbc);
            options = tlsDataFlowChannelData.ezxws.avqmu;

            // Initialization.
            toSendQueue = new Queue<holxl<byte>>();
            // Seeded with azepi.gmauq so ShutdownAsync has a task to await even if nothing was
            // ever sent.
            cumwf = new mvova<Task>(azepi.gmauq);
            // Starts at -1 so the first oyjab call returns 0.
            messageSequence = -1;
            pendingMessages = new List<mhmqw>();
            ekjiu = false;
            // Two separate sources: rgdri is cancelled when the channel is invalidated (htebb),
            // vxues when ShutdownAsync finishes, and aedrb never disposes either of them.
            vxues = new CancellationTokenSource();
            rgdri = new CancellationTokenSource();
            abandonedMessages = Enumerable.Empty<nlsol>();
            // Both start empty, so irpcj reports no buffered data until ddfce or uqfck stores
            // some.
            currentSendData = currentSendBuffer = holxl<byte>.oyfgx;
        }

        public int tslpm => channelId;

        protected ebaru yslex => channelState;

        protected CancellationTokenSource rgdri
        {
            get => dataFlowCts;
            private set => dataFlowCts = value;
        }

        public CancellationTokenSource vxues
        {
            get => combinedCts;
            private set => combinedCts = value;
        }

        protected Func<nlsol, oexfb> byniw => sendMessageCallback;

        protected Queue<holxl<byte>> jxolt => toSendQueue;

        protected Func<zmviz, oexfb, Task> wbthk
        {
            get => controlMessageReceived;
            private set => controlMessageReceived = value;
        }

        protected fgfsd<jzczg> twbdl
        {
            get => handshake;
            set => handshake = value;
        }

        protected ntgic dfiwl
        {
            get => logger;
            private set => logger = value;
        }

        /// <summary>
        /// An empty segment returns azepi.hxyuh at once without reaching fdgog; otherwise the
        /// receive uses the default option, no cancellation token and the options.chcyz timeout.
        /// </summary>
        public virtual Task<int> ReceiveAsync(ArraySegment<byte> data)
        {
            if (data.Count == 0)
                return azepi.hxyuh;
            return fdgog((holxl<byte>)data, hhsir.ugncg, CancellationToken.None, options.chcyz);
        }

        /// <summary>
        /// Sends the bytes as a wnhft record with no handshake change before or after, going
        /// through cldsc so the state check runs first.
        /// </summary>
        public virtual Task<int> SendAsync(ArraySegment<byte> data)
        {
            return cldsc(new wehkf(data, hdzqm.wnhft), fgfsd<jzczg>.qpudl, fgfsd<jzczg>.qpudl, false);
        }

        /// <summary>
        /// Only a caller for which channelState.tomlw() returns true runs the shutdown; any other
        /// caller just waits on channelState.zwazx. The running caller waits for the last send,
        /// sends close_notify through orrsj in the serialized queue, then waits on zwazx with the
        /// options.upnjs timeout. Errors are logged, and the finally block always calls nfhdl and
        /// cancels vxues.
        /// </summary>
        public virtual async Task ShutdownAsync()
        {
            if (!channelState.tomlw())
            {
                await channelState.zwazx.ConfigureAwait(false);
                return;
            }

            try
            {
                try
                {
                    dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - awaiting last send task.");
                    // A failed earlier send must not stop the close_notify, so its exception is
                    // only logged.
                    try
                    {
                        await cumwf.hzeer.ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", ex.ToString());
                    }

                    var completion = new ecutt<int>();
                    // xfprg is used here instead of tyjyl so the same completion object reaches
                    // orrsj and can be completed from inside it.
                    await xfprg(async () => await orrsj(completion).ConfigureAwait(false), completion, hhsir.ugncg).ConfigureAwait(false);
                    await jpyad.wparp(channelState.zwazx, options.upnjs).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    zjooi.fpoxs(dfiwl, Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while shutdown: {0}", ex);
                }
            }
            finally
            {
                channelState.nfhdl();
                vxues.Cancel();
            }
        }

        /// <summary>
        /// Receives with an empty target buffer and the default timeout. In qteri an empty target
        /// reports -255 when data is already buffered, and otherwise issues a new receive message.
        /// </summary>
        public virtual Task<int> ftrfj(hhsir option)
        {
            return osqzc(option, options.chcyz);
        }

        public Task<int> osqzc(hhsir option, TimeSpan timeout)
        {
            return fdgog(holxl<byte>.oyfgx, option, CancellationToken.None, timeout);
        }

        /// <summary>
        /// Finishes a receive message once its record arrives. Application data is either copied
        /// into the waiting caller's target through ddfce or queued with result -255. Empty
        /// application data, and alerts for which RequiresContinuation holds, instead issue a fresh
        /// receive (when dfjum is true) or end with -2. Any exception fails the message and
        /// invalidates the channel through zjgzy.
        /// </summary>
        public async Task pgwqv(qqyed receivedMessage)
        {
            djexn();
            if (receivedMessage == null)
                throw new ArgumentNullException(nameof(receivedMessage));

            // When the byhop message's hrjeg is amfgc, it is completed with -1 and the record is
            // not inspected.
            if (receivedMessage.byhop.hrjeg == upuqb.amfgc)
            {
                receivedMessage.byhop.jlxcb(-1);
                return;
            }

            ibywh message = receivedMessage.bbepb;
            lastReceiveFlag = message.amamm;
            Exception error = null;
            try
            {
                channelState.ylrdw = true;
                holxl<byte> payload = receivedMessage.alcna;
                int bytesReceived = 0;
                if (receivedMessage.tsaec == hdzqm.wnhft)
                {
                    if (payload.ljzfm)
                    {
                        dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Received empty application data.");
                        if (dfjum)
                        {
                            var receiveMessage = qteri(message.evhku, twbdl, message.uypou, message.amuwp, message.ribse);
                            await mvjue((skwur<ibywh>)receiveMessage.ipbvl, receiveMessage.lhcwb).ConfigureAwait(false);
                        }
                        else
                        {
                            message.jlxcb(-2);
                        }
                        return;
                    }

                    // bytesReceived is still 0 here and payload.ljzfm is false, so the check
                    // reduces to message.moain; when moain is true the bytes are queued rather
                    // than copied.
                    if (ShouldQueueReceivedData(message, bytesReceived, payload))
                    {
                        bytesReceived = -255;
                        uqfck(payload);
                    }
                    else
                    {
                        // Copies into the target held by byhop.evhku, serving earlier buffered
                        // bytes first, and returns the number of bytes copied.
                        bytesReceived = ddfce(receivedMessage.byhop.evhku, payload);
                    }
                    message.gvlub();
                }
                else
                {
                    // Alert record.
                    bytesReceived = message.razcl ? 1 : -1;
                    if (RequiresContinuation(message))
                    {
                        if (dfjum)
                        {
                            var receiveMessage = qteri(message.evhku, twbdl, message.uypou, message.amuwp, message.ribse);
                            await mvjue((skwur<ibywh>)receiveMessage.ipbvl, receiveMessage.lhcwb).ConfigureAwait(false);
                        }
                        else
                        {
                            message.jlxcb(-2);
                        }
                        return;
                    }
                }

                // Reached for data records and for alerts with moain set; qndlm then clears ekjiu
                // so a later receive can be tracked.
                message.jlxcb(bytesReceived);
                await qndlm().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            // The message fails with the original exception before zjgzy invalidates the channel
            // and fails uypou with the wrapped one.
            if (error != null)
            {
                message.mtnix(error);
                await zjgzy(error, message.uypou, null).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Completes the vfrek message with the rzypu value; if that throws, the channel is
        /// invalidated through zjgzy.
        /// </summary>
        public async Task hkvve(xaedt sendMessage)
        {
            djexn();
            if (sendMessage == null)
                throw new ArgumentNullException(nameof(sendMessage));

            tktzh notificationMessage = sendMessage.vfrek;
            Exception error = null;
            try
            {
                channelState.ylrdw = true;
                notificationMessage.jlxcb(sendMessage.rzypu);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error != null)
                await zjgzy(error, notificationMessage.uypou, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs the message's iayoq work; on failure the channel is invalidated and idvwd is failed
        /// with the error. qcahq runs in every case, and any exception it throws is discarded.
        /// </summary>
        public async Task uabta(gtgvf message)
        {
            djexn();
            Exception error = null;
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            try
            {
                await message.iayoq().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error != null)
            {
                await zjgzy(error, message.idvwd, message.tuhcj()).ConfigureAwait(false);
                message.idvwd.tcibw(error);
            }

            try
            {
                message.qcahq();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// kmmcg throws through ebswx when the channel state forbids sending, so zdiqh is never
        /// reached in that case.
        /// </summary>
        public virtual Task<int> cldsc(wehkf sendDataInfo, fgfsd<jzczg> handshakeBefore, fgfsd<jzczg> handshakeAfter, bool flag)
        {
            kmmcg();
            return zdiqh(sendDataInfo, handshakeBefore, handshakeAfter, flag);
        }

        public Task<int> cxbkf(wehkf sendDataInfo, fgfsd<jzczg> handshakeBefore, fgfsd<jzczg> handshakeAfter)
        {
            return cldsc(sendDataInfo, handshakeBefore, handshakeAfter, false);
        }

        /// <summary>
        /// Inside the serialized queue, builds an rxgae message with the next sequence number and
        /// the rgdri token source, hands it to sendMessageCallback and records it as pending. The
        /// callback's result is returned once the queued action has run.
        /// </summary>
        public virtual async Task<oexfb> oadfv()
        {
            djexn();
            oexfb result = null;
            await tyjyl(() =>
            {
                rxgae message = dggjm();
                result = sendMessageCallback(message);
                ntvda(message);
                return azepi.gmauq;
            }, hhsir.ugncg).ConfigureAwait(false);
            return result;
        }

        protected mvova<Task> cumwf
        {
            get => lastSendTask;
            private set => lastSendTask = value;
        }

        protected bool ekjiu
        {
            get => receivePending;
            set => receivePending = value;
        }

        protected long cvptc
        {
            get => messageSequence;
            set => messageSequence = value;
        }

        protected IEnumerable<nlsol> aubay
        {
            get => abandonedMessages;
            set => abandonedMessages = value;
        }

        protected vkagv vhxqu => options;

        /// <summary>
        /// Replaces the current handshake inside the queue with option irtsz. If the current
        /// handshake reports hzeyb, the active send message is told through kasmj when messages are
        /// pending and one is active; otherwise the old handshake's iwipu().kxncr() is disposed.
        /// </summary>
        public virtual Task sagdt(fgfsd<jzczg> newHandshake)
        {
            return tyjyl(() =>
            {
                if (twbdl.hzeyb)
                {
                    if (pendingMessages.Count != 0 && activeSendMessage != null)
                    {
                        activeSendMessage.kasmj();
                    }
                    else
                    {
                        twbdl.iwipu().kxncr().Dispose();
                    }
                }
                twbdl = newHandshake;
                return azepi.gmauq;
            }, hhsir.irtsz);
        }

        public virtual void pmojh()
        {
        }

        /// <summary>
        /// Blocks the calling thread until DisposeAsync finishes.
        /// </summary>
        public void Dispose()
        {
            xawvf.gbpdv(DisposeAsync()).Wait();
        }

        /// <summary>
        /// pgvoj returns an inner task: jpyad.ahbal waits for the outer task and jpyad.wparp for
        /// the inner one, each given options.upnjs.
        /// </summary>
        public async Task DisposeAsync()
        {
            Task disposeTask = await jpyad.ahbal(pgvoj(), options.upnjs).ConfigureAwait(false);
            await jpyad.wparp(disposeTask, options.upnjs).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends close_notify and reports through two completions, the caller's completion and
        /// channelState.wwykl. When spqzk or dmvcs.izeap is false, both finish with -1 and nothing
        /// is sent. Otherwise the prebuilt tykdn record is sent as a pending message and the
        /// matching alert from emkzn goes to lsjkd. lsjkd is awaited when dfjum is true; otherwise
        /// it is started without waiting and completion gets wyvte(-1).
        /// </summary>
        protected virtual async Task orrsj(ecutt<int> completion)
        {
            ecutt<int> shutdownCompletion = channelState.wwykl;
            try
            {
                if (!channelState.spqzk || !channelState.dmvcs.izeap)
                {
                    completion.stjdu(-1);
                    shutdownCompletion.stjdu(-1);
                    return;
                }

                skwur<tktzh> alert = emkzn();
                tktzh message = lqrlz(tykdn, fgfsd<jzczg>.qpudl, completion, CancellationToken.None);
                oexfb result = sendMessageCallback(message);
                ntvda(message);
                if (dfjum)
                {
                    await lsjkd(alert, result).ConfigureAwait(false);
                }
                else
                {
                    xawvf.njudt(lsjkd(alert, result));
                    completion.wyvte(-1);
                }
            }
            catch (Exception ex)
            {
                // Both completions fail, so neither is left unfinished when the send throws.
                completion.tcibw(ex);
                shutdownCompletion.tcibw(ex);
            }
        }

        /// <summary>
        /// Wraps a new close_notify alert in a zmviz so it can be passed to lsjkd.
        /// </summary>
        protected skwur<tktzh> emkzn()
        {
            return rgntq.pbzrg<tktzh>(new zmviz(CreateCloseNotifyAlert()));
        }

        protected virtual Task qndlm()
        {
            ekjiu = false;
            return azepi.gmauq;
        }

        /// <summary>
        /// Wraps the action in an ltnka and queues it through knbvz; the adapter's own idvwd serves
        /// as the completion.
        /// </summary>
        protected virtual Task<int> tyjyl(Func<Task> action, hhsir option)
        {
            var asyncAdapter = new ltnka(action);
            return knbvz(asyncAdapter, asyncAdapter.idvwd, option);
        }

        /// <summary>
        /// Like tyjyl, but the caller supplies the completion, so code inside the action can finish
        /// it.
        /// </summary>
        protected virtual Task<int> xfprg(Func<Task> action, ecutt<int> completion, hhsir option)
        {
            return knbvz(new ltnka(action), completion, option);
        }

        /// <summary>
        /// Logs the exception, wraps it as a Tls13Exception and runs igevv with the unwrapped
        /// exception. The finally block fails completion even if wrapping or igevv throws; because
        /// exToReport starts as the original, a failed wrap still reports the original. A null
        /// completion is allowed.
        /// </summary>
        protected Task zjgzy(Exception exception, ecutt<int> completion, oexfb result = null)
        {
            Exception exToReport = exception;
            try
            {
                zjooi.fpoxs(dfiwl, Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", exception);
                exToReport = Tls13Exception.WrapAsTls13Exception(exception);
                return igevv(exception, result);
            }
            finally
            {
                completion?.tcibw(exToReport);
            }
        }

        /// <summary>
        /// Releases the current chunk's storage and every queued chunk through tyybr.fznsq, leaving
        /// the queue empty.
        /// </summary>
        protected void ibldc()
        {
            tyybr.fznsq(currentSendBuffer);
            while (toSendQueue.Count > 0)
            {
                tyybr.fznsq(toSendQueue.Dequeue());
            }
        }

        /// <summary>
        /// Marks the state invalid through uvvaq and runs htebb; errors there are only logged. The
        /// finally block always stores the exception in yazjb and calls nfhdl. The control callback
        /// wbthk then receives the exception and the result, or xpesz.uyazh when result is null.
        /// </summary>
        protected Task igevv(Exception exception, oexfb result)
        {
            try
            {
                channelState.uvvaq();
                htebb();
            }
            catch (Exception ex)
            {
                zjooi.fpoxs(dfiwl, Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - Exception while invalidating channel: {0}", ex);
            }
            finally
            {
                channelState.yazjb = (fgfsd<Exception>)exception;
                channelState.nfhdl();
            }
            return wbthk((zmviz)exception, result ?? xpesz.uyazh);
        }

        /// <summary>
        /// Cancels rgdri, which every rxgae built by dggjm carries, then moves the pending messages
        /// to the abandoned list.
        /// </summary>
        protected virtual void htebb()
        {
            rgdri.Cancel();
            if (pendingMessages.Count > 0)
            {
                // ToArray copies the list before Clear runs, because Enumerable.Concat is lazy and
                // would otherwise read the list after it was emptied.
                abandonedMessages = Enumerable.Concat<nlsol>(abandonedMessages, pendingMessages.ToArray());
            }
            pendingMessages.Clear();
        }

        /// <summary>
        /// Total buffered bytes: every queued chunk plus the unread part of the current one. For
        /// example, queued chunks of 5 and 7 with 2 left in the current chunk give 14.
        /// </summary>
        protected int oaipx()
        {
            return toSendQueue.Sum(buffer => buffer.enwcm) + currentSendData.enwcm;
        }

        protected virtual void ntvda(mhmqw message)
        {
            pendingMessages.Add(message);
        }

        protected virtual void cixby(mhmqw message)
        {
            pendingMessages.Remove(message);
        }

        protected virtual rxgae dggjm()
        {
            return new rxgae(default(holxl<byte>), tslpm, oyjab(), rgdri);
        }

        /// <summary>
        /// Pre-increment: starting from -1, the first call yields 0, then 1, 2 and so on.
        /// </summary>
        protected virtual long oyjab() => ++messageSequence;

        protected virtual void uqfck(holxl<byte> data)
        {
            toSendQueue.Enqueue(data);
        }

        /// <summary>
        /// True while buffered received data remains, either in the current chunk or in the queue.
        /// </summary>
        protected bool irpcj()
        {
            return !currentSendData.ljzfm || toSendQueue.Count > 0;
        }

        /// <summary>
        /// Runs the operation against this channel; a synchronous throw from rfcuf is rethrown as a
        /// general Tls13Exception, while a returned task is passed back unchanged.
        /// </summary>
        protected virtual Task thdwh(stkty operation, oexfb result)
        {
            try
            {
                return operation.rfcuf(this);
            }
            catch (Exception ex)
            {
                throw Tls13Exception.CreateGeneralTls13Exception(ex);
            }
        }

        /// <summary>
        /// Copies buffered data, then newData, into target in arrival order. If nothing was
        /// buffered, newData becomes the current chunk directly; otherwise it goes to the end of
        /// the queue so older bytes are served first. Each pass takes the smaller of target.enwcm
        /// and the chunk's enwcm, advances both, and releases a chunk's storage once it is used up.
        /// The loop stops when bytesCopied reaches the target.kgqrq read at the start, or when no
        /// buffered data remains.
        /// </summary>
        protected virtual int ddfce(holxl<byte> target, holxl<byte> newData)
        {
            int bytesCopied = 0;
            bool hasDataToSend = irpcj();
            if (!newData.ljzfm)
            {
                if (!hasDataToSend)
                {
                    currentSendData = currentSendBuffer = newData;
                    hasDataToSend = true;
                }
                else
                {
                    uqfck(newData);
                }
            }

            int targetCount = target.kgqrq;
            while (hasDataToSend)
            {
                if (currentSendData.ljzfm)
                {
                    currentSendData = currentSendBuffer = toSendQueue.Dequeue();
                }

                // For example, with target.enwcm 3 and an 8-byte current chunk, 3 bytes are copied
                // and the chunk keeps its last 5 for the next call.
                int count = Math.Min(target.enwcm, currentSendData.enwcm);
                holxl<byte> chunk = currentSendData.vodjp(0, count);
                chunk.mkxpz(target);
                bytesCopied += count;
                currentSendData = currentSendData.dftbs(count);
                if (currentSendData.ljzfm)
                {
                    // Release the current buffer area.
                    tyybr.fznsq(currentSendBuffer);
                    currentSendBuffer = holxl<byte>.oyfgx;
                }

                if (targetCount == bytesCopied)
                    return bytesCopied;

                target = target.dftbs(count);
                hasDataToSend = irpcj();
            }
            return bytesCopied;
        }

        /// <summary>
        /// When the caller's token can be cancelled, a new linked source covering both tokens is
        /// created; otherwise the shared dataFlowCts is used directly. aedrb disposes a message's
        /// pflxe only when it is neither rgdri nor vxues.
        /// </summary>
        protected static wogdh xzfvp(CancellationToken cancellationToken, CancellationTokenSource dataFlowCts)
        {
            CancellationTokenSource combined = dataFlowCts;
            if (cancellationToken.CanBeCanceled)
            {
                combined = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, dataFlowCts.Token);
            }
            return new wogdh(dataFlowCts, combined);
        }

        /// <summary>
        /// Conditional on DEBUG: calls to rmwbo, including evaluation of their arguments, are
        /// removed from builds without that symbol.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        protected void rmwbo() => channelState.xzfah<qdxuw>(disposedMessage);

        protected void kmmcg()
        {
            channelState.bfyfv(ebswx);
        }

        /// <summary>
        /// Skips the joudw state check while buffered data remains, so bytes already received can
        /// still be read.
        /// </summary>
        protected void bdoed()
        {
            if (irpcj())
                return;
            channelState.joudw(ebswx);
        }

        /// <summary>
        /// Empty hook called at the start of pgwqv, hkvve, uabta and oadfv; derived classes may
        /// override it.
        /// </summary>
        protected virtual void djexn()
        {
        }

        /// <summary>
        /// Finishes a sent operation: alerts (pjqil) go to iurse, and other operations run through
        /// thdwh and then pdzub. The message leaves the pending list only on success. The early
        /// return when nfrqz is false and mlmgh is true skips both the work and the removal, though
        /// both finally blocks still run.
        /// </summary>
        protected async Task aedrb(skwur<stkty> operation, oexfb result)
        {
            mhmqw message = result.sqwaf as mhmqw;
            Exception error = null;
            try
            {
                try
                {
                    if (!result.nfrqz && message.mlmgh)
                        return;

                    if (operation.pjqil)
                    {
                        await iurse(operation.hplii, message, result).ConfigureAwait(false);
                    }
                    else
                    {
                        await thdwh(operation.sxdnw, result).ConfigureAwait(false);
                        result.pdzub();
                    }
                    cixby(message);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }
            finally
            {
                // Clears activeSendMessage only if it is this message, compared by daate, so a
                // newer active send is kept.
                if (activeSendMessage != null && activeSendMessage.daate == message.daate)
                {
                    activeSendMessage = null;
                }
            }

            try
            {
                if (error != null)
                {
                    await zjgzy(error, message.uypou, null).ConfigureAwait(false);
                    message.mtnix(error);
                }
            }
            finally
            {
                // Shared token sources are left alone; any other source on the message is disposed
                // here.
                if (!ReferenceEquals(message.pflxe, rgdri) && !ReferenceEquals(message.pflxe, vxues))
                {
                    message.pflxe.Dispose();
                }
            }
        }

        /// <summary>
        /// Maps an incoming alert onto the message. A close_notify for a message whose hrjeg is
        /// ifdoz ends with -1. Alerts matching atquh record the error, call dmvcs.ybwzg, attach the
        /// last send task to the failure and end with -3. Alerts matching ksnqq end with 0.
        /// </summary>
        protected virtual async Task iurse(zmviz alert, mhmqw message, oexfb result)
        {
            Exception error = null;
            try
            {
                zjooi.fpoxs(dfiwl, Rebex.LogLevel.Verbose, "TLS", "TlsDataFlowChannel - An exception occurred: {0}", alert);
                Exception failure = qcpkw.qdqhi(alert, message);
                bool closeNotify = qcpkw.mszkj(alert);
                if (IsCloseNotify(message, closeNotify))
                {
                    channelState.vodzp(null);
                    message.jlxcb(-1);
                    return;
                }

                if (qcpkw.atquh(alert))
                {
                    channelState.yazjb = alert.xbnnj;
                    channelState.dmvcs.ybwzg();
                    ((jthjv)(object)failure).ihala = (Task)cumwf;
                    message.jlxcb(-3);
                    return;
                }

                if (qcpkw.ksnqq(alert))
                {
                    message.jlxcb(0);
                    return;
                }

                // The non-short-circuit | always evaluates qcpkw.vlvbl, even when closeNotify is
                // already true. For a ptjhu message, close_notify starts the local shutdown
                // through orrsj if tomlw allows it and ends with 0; any other matching alert only
                // calls qndlm. Alerts matching neither test invalidate the channel through zjgzy.
                if (qcpkw.vlvbl(alert, message) | closeNotify)
                {
                    if (message.hrjeg == upuqb.ptjhu)
                    {
                        if (closeNotify)
                        {
                            channelState.mmggw();
                            var completion = new ecutt<int>();
                            if (channelState.tomlw())
                            {
                                await orrsj(completion).ConfigureAwait(false);
                            }
                            message.jlxcb(0);
                        }
                        else
                        {
                            await qndlm().ConfigureAwait(false);
                        }
                    }
                }
                else
                {
                    await zjgzy(failure, message.uypou, result).ConfigureAwait(false);
                }

                // Reached after both of the last two branches, including after jlxcb(0) in the
                // close_notify case.
                message.mtnix(failure);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            if (error != null)
            {
                await zjgzy(error, message.uypou, null).ConfigureAwait(false);
                message.mtnix(error);
            }
        }

        /// <summary>
        /// Prepares a receive into data. If data is non-empty and bytes are buffered, they are
        /// copied at once and the result carries the count with no message. An empty target with
        /// buffered data ends with -255. Otherwise a new ibywh is built, sent through
        /// sendMessageCallback, made pending and ekjiu is set; hsozp is then -1, and ipbvl and
        /// lhcwb carry the message and the callback result.
        /// </summary>
        protected virtual wynde qteri(holxl<byte> data, fgfsd<jzczg> currentHandshake, ecutt<int> completion, CancellationToken cancellationToken, TimeSpan timeout)
        {
            bdoed();

            if (!data.ljzfm && irpcj())
            {
                int localBytesReceived = ddfce(data, holxl<byte>.oyfgx);
                completion?.stjdu(localBytesReceived);
                return new wynde { ipbvl = null, hsozp = localBytesReceived };
            }

            // An empty target also goes through the joudw state check unless yqklc is set.
            if (data.ljzfm)
            {
                if (!yslex.yqklc)
                    channelState.joudw(ebswx);
            }

            if (data.ljzfm && irpcj())
            {
                completion?.stjdu(-255);
                return new wynde { ipbvl = null, hsozp = -255 };
            }

            ibywh message = hddwx(data, currentHandshake, completion, cancellationToken, timeout, lastReceiveFlag);
            oexfb result = sendMessageCallback(message);
            ntvda(message);
            ekjiu = true;
            return new wynde { hsozp = -1, ipbvl = message, lhcwb = result };
        }

        /// <summary>
        /// Validates and issues a send: the state check runs first, and empty data is rejected for
        /// afctr and qesab types. The new message becomes activeSendMessage before it is handed to
        /// the callback and recorded as pending.
        /// </summary>
        protected virtual aimpl hykla(wehkf sendDataInfo, fgfsd<jzczg> currentHandshake, ecutt<int> completion, CancellationToken cancellationToken)
        {
            kmmcg();
            if (sendDataInfo == null)
                throw new ArgumentNullException(nameof(sendDataInfo));

            holxl<byte> data = sendDataInfo.wrmjc;
            if (data.ljzfm)
            {
                if (sendDataInfo.ukqll == hdzqm.afctr || sendDataInfo.ukqll == hdzqm.qesab)
                    throw new Tls13Exception(rqlrv);
            }

            tktzh message = lqrlz(sendDataInfo, currentHandshake, completion, cancellationToken);
            activeSendMessage = message;
            rgntq.ezabi(message);
            oexfb result = sendMessageCallback(message);
            ntvda(message);
            return new aimpl { skyvp = message, rbtrw = result };
        }

        /// <summary>
        /// Runs htebb through the serialized queue rather than directly.
        /// </summary>
        protected async Task mzmak()
        {
            await tyjyl(InvalidateAsync, hhsir.ugncg).ConfigureAwait(false);
        }

        private static bool IsCloseNotify(nlsol message, bool closeNotify)
            => closeNotify && message.hrjeg == upuqb.ifdoz;

        /// <summary>
        /// Queues only when moain is set and nothing has been copied yet; for empty data it also
        /// requires buffered data to exist.
        /// </summary>
        private bool ShouldQueueReceivedData(nlsol message, int bytesReceived, holxl<byte> data)
        {
            if (!message.moain || bytesReceived != 0)
                return false;
            return data.ljzfm ? irpcj() : true;
        }

        /// <summary>
        /// Serializes the close_notify alert with dwirw into an SshBuffer, then wraps the bytes
        /// from bzhuz as an afctr record with the alert attached; the buffer is disposed in every
        /// case.
        /// </summary>
        private static wehkf CreateCloseNotifyData()
        {
            var writer = new dwirw();
            SshBuffer stream = iakhx.fyfhv.kdzgu();
            try
            {
                vrbsy alert = CreateCloseNotifyAlert();
                writer.pdhvc(alert, stream);
                return new wehkf((holxl<byte>)stream.bzhuz(), hdzqm.afctr, alert);
            }
            finally
            {
                stream?.Dispose();
            }
        }

        private static bool RequiresContinuation(nlsol message) => !message.moain;

        private static vrbsy CreateCloseNotifyAlert()
            => new vrbsy(fpscm.rrbvl, Rebex.Net.Tls13.AlertProtocol.AlertDescription.CloseNotify);

        private Task InvalidateAsync()
        {
            htebb();
            return azepi.gmauq;
        }

        /// <summary>
        /// Pairs the shared data-flow source, which must not be null, with the source a caller
        /// should use; both may be the same object.
        /// </summary>
        protected struct wogdh
        {
            public CancellationTokenSource ptwgx { get; private set; }

            public CancellationTokenSource aogcw { get; private set; }

            public wogdh(CancellationTokenSource dataFlowCts, CancellationTokenSource combinedCts)
                : this()
            {
                if (dataFlowCts == null)
                    throw new ArgumentNullException(nameof(dataFlowCts));
                aogcw = combinedCts;
                ptwgx = dataFlowCts;
            }
        }

        /// <summary>
        /// Result of hykla: the message that was sent and the callback's result.
        /// </summary>
        protected struct aimpl
        {
            public tktzh skyvp;
            public oexfb rbtrw;
        }

        /// <summary>
        /// Result of qteri: hsozp is a byte count, or -255, or -1 when ipbvl holds a new message
        /// and lhcwb its callback result.
        /// </summary>
        protected struct wynde
        {
            public ibywh ipbvl;
            public int hsozp;
            public oexfb lhcwb;
        }
    }
}
