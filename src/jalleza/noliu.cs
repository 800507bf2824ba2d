/*
 * Runs a TLS 1.3 data-flow channel whose sending, receiving and handshake processing are done by
 * delegates and a controller installed through wfwoz, which must run before those paths are used.
 * Three async locks order the work: receiveLock and sendLock each serialize one direction, while
 * actorLock is held only around short steps such as reading or updating the schedule twbdl and
 * applying results with aedrb. Received frames loop through qteri and mvjue until a result other
 * than -2 appears. Sends prepare a message, run sendFunc through lsjkd, then advance the schedule.
 * pgvoj tears everything down in a fixed order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rebex.Net.Tls13;

namespace jalleza
{
    internal class noliu : qdxuw
    {
        /// <summary>
        /// Also serves as the channel name: wwiwm returns it and ToString prints it.
        /// </summary>
        public const string bbppt = "TlsSimpleDataFlowChannel 1.3";
        /// <summary>
        /// Held only around individual steps, never across a sendFunc or receiveFunc await, so the
        /// two directions do not block each other while waiting on I/O.
        /// </summary>
        private readonly xokgb actorLock;
        private readonly xokgb receiveLock;
        private readonly xokgb sendLock;
        private votne handshakeController;
        /// <summary>
        /// Single instances reused by hddwx and lqrlz, which reinitialize and return them on every
        /// call, so an earlier returned reference then holds the newer request.
        /// </summary>
        private readonly ibywh receiveMessage;
        private readonly tktzh sendMessage;

        /// <summary>
        /// Stay null until wfwoz copies them from a gcqgc.
        /// </summary>
        private Func<skwur<tktzh>, oexfb, Task<skwur<stkty>>> sendFunc;
        private Func<skwur<ibywh>, oexfb, Task<skwur<stkty>>> receiveFunc;
        private Func<skwur<scqns>, oexfb, Task<skwur<ggfha>>> processHandshakeMessageFunc;

        /// <summary>
        /// Reduces a handshake result to its huvcu part so vtwfi can pass it to aedrb just like a
        /// send or receive response.
        /// </summary>
        private static readonly nuenz<ggfha, stkty> handshakeResultSelector = result => result.huvcu;

        public noliu(mdmea tlsDataFlowChannelData) : base(tlsDataFlowChannelData)
        {
            actorLock = new xokgb();
            receiveLock = new xokgb();
            sendLock = new xokgb();
            receiveMessage = ibywh.ixrne();
            sendMessage = tktzh.mmbbs();
        }

        public override string wwiwm => bbppt;

        protected override bool dfjum => false;

        public override Task<int> jewwm()
        {
            return RunAsync();

            async Task<int> RunAsync()
            {
                using (await actorLock.dsvws().ConfigureAwait(false))
                    return oaipx();
            }
        }

        /// <summary>
        /// Installs the controller and delegates before calling the two yslex steps.
        /// </summary>
        public void wfwoz(gcqgc p0)
        {
            handshakeController = p0.tncrs;
            receiveFunc = p0.zninb;
            sendFunc = p0.wpcuk;
            processHandshakeMessageFunc = p0.nqarv;
            yslex.itkss();
            yslex.epfeo();
        }

        /// <summary>
        /// Processes one handshake message under receiveLock, applies the mapped result under
        /// actorLock, then reports the context's luilq value.
        /// </summary>
        public Task<int> vtwfi(skwur<scqns> p0, oexfb p1)
        {
            return RunAsync();

            async Task<int> RunAsync()
            {
                mhmqw context = p1.sqwaf as mhmqw;
                using (await receiveLock.dsvws().ConfigureAwait(false))
                {
                    var handshakeResult = await processHandshakeMessageFunc(p0, p1).ConfigureAwait(false);
                    var response = rgntq.tvmil<ggfha, stkty>(handshakeResult, handshakeResultSelector);
                    using (await actorLock.dsvws().ConfigureAwait(false))
                        await aedrb(response, p1).ConfigureAwait(false);
                    // A failed response returns -1 while still inside receiveLock and skips the -2
                    // check below.
                    if (!response.vyrhx)
                        return -1;
                }
                // -2 is the value fdgog treats as read-again; here it instead triggers ftrfj with
                // irtsz after receiveLock is released, and luilq is read again afterwards.
                if (context.luilq == -2)
                {
                    await ftrfj(hhsir.irtsz).ConfigureAwait(false);
                }
                return context.luilq.Value;
            }
        }

        public override string ToString() => apdrl.vhwvm("Name: {0} - ConnectionId: {1} - RequestId {2}", bbppt, tslpm, cvptc);

        /// <summary>
        /// Lets p0 act on this channel under actorLock, then awaits p1's result outside the lock so
        /// other work can take actorLock and complete it.
        /// </summary>
        protected override async Task<int> knbvz(stkty p0, ecutt<int> p1, hhsir p2)
        {
            using (await actorLock.dsvws().ConfigureAwait(false))
            {
                await p0.rfcuf(this).ConfigureAwait(false);
            }
            return await p1.woggu.ConfigureAwait(false);
        }

        protected override async Task<int> fdgog(holxl<byte> p0, hhsir p1, System.Threading.CancellationToken p2, TimeSpan p3)
        {
            // receiveLock stays held across every pass of the loop, and both lock waits honour the
            // cancellation token p2.
            using (await receiveLock.pwnik(p2).ConfigureAwait(false))
            {
                while (true)
                {
                    qdxuw.wynde received;
                    using (await actorLock.pwnik(p2).ConfigureAwait(false))
                        received = qteri(p0, twbdl, null, p2, p3);
                    // No message means qteri ended with a status in hsozp, which is returned
                    // unchanged.
                    if (received.ipbvl == null)
                        return received.hsozp;

                    int result = await mvjue(rgntq.ezabi<ibywh>(received.ipbvl), received.lhcwb).ConfigureAwait(false);
                    // A result of -2 reads another frame; any other value, such as 0 or -1, ends
                    // the loop and is returned.
                    if (result != -2)
                        return result;
                }
            }
        }

        protected override Task thdwh(stkty p0, oexfb p1)
        {
            try
            {
                // In state 1 or amfgc, a message with at least one qpjvo entry goes to the
                // handshake controller; other states, or an empty qpjvo, use the base handling.
                if (p1.sqwaf.hrjeg == (upuqb)1 || p1.sqwaf.hrjeg == upuqb.amfgc)
                {
                    qqyed message = (qqyed)p0;
                    if (message.qpjvo.Count > 0)
                        return ProcessAfterHandshakeAsync(message, p1);
                }
                return base.thdwh(p0, p1);
            }
            catch (Exception exception)
            {
                // Only exceptions thrown while choosing a path are wrapped; a failure inside the
                // returned task surfaces when that task is awaited.
                throw Tls13Exception.CreateGeneralTls13Exception(exception);
            }
        }

        protected override tktzh lqrlz(wehkf p0, fgfsd<jzczg> p1, ecutt<int> p2, System.Threading.CancellationToken p3)
        {
            // Each call takes a fresh request id even though the message object is reused.
            long requestId = oyjab();
            // Combines the caller's token p3 with vxues, giving the token and ptwgx passed into
            // the message.
            qdxuw.wogdh cancellation = qdxuw.xzfvp(p3, vxues);
            sendMessage.bpyiz(p0, tslpm, requestId, p1, p2, cancellation.aogcw.Token, cancellation.ptwgx, vhxqu.exwvb, null);
            return sendMessage;
        }

        /// <summary>
        /// Hands the message to the controller first; pgwqv runs afterwards only when byhop.mlmgh
        /// is false.
        /// </summary>
        private Task ProcessAfterHandshakeAsync(qqyed p0, oexfb p1)
        {
            return RunAsync();

            async Task RunAsync()
            {
                await handshakeController.aivwt(rgntq.ezabi<qqyed>(p0), p1).ConfigureAwait(false);
                if (!p0.byhop.mlmgh)
                    await pgwqv(p0).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Same routing as thdwh without the state test: an empty qpjvo goes straight to pgwqv.
        /// </summary>
        protected Task iulzp(qqyed p0, oexfb p1)
        {
            if (p0.qpjvo.Count <= 0)
                return pgwqv(p0);
            else
                return ProcessAfterHandshakeAsync(p0, p1);
        }

        protected override async Task iurse(zmviz p0, mhmqw p1, oexfb p2)
        {
            // Base processing finishes before the controller sees the message.
            await base.iurse(p0, p1, p2).ConfigureAwait(false);
            await handshakeController.aivwt(rgntq.pbzrg<qqyed>(p0), p2).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends one message under sendLock; p1 shapes the schedule used for this send and p2
        /// advances the stored schedule afterwards.
        /// </summary>
        protected override async Task<int> zdiqh(wehkf p0, fgfsd<jzczg> p1, fgfsd<jzczg> p2, bool p3)
        {
            using (await sendLock.dsvws().ConfigureAwait(false))
            {
                try
                {
                    qdxuw.aimpl prepared;
                    using (await actorLock.dsvws().ConfigureAwait(false))
                    {
                        // The schedule built from p1 is used only to prepare this send and is not
                        // stored.
                        fgfsd<jzczg> schedule = p1.kmvug(twbdl);
                        prepared = hykla(p0, schedule, null, System.Threading.CancellationToken.None);
                    }
                    Task<int> sendTask = lsjkd((skwur<tktzh>)prepared.skyvp, prepared.rbtrw);
                    // The send task is registered with cumwf before it is awaited.
                    cumwf.dikfj(sendTask);
                    int result = await sendTask.ConfigureAwait(false);
                    using (await actorLock.dsvws().ConfigureAwait(false))
                        twbdl = p2.kmvug(twbdl);
                    return result;
                }
                finally
                {
                    // With p3 set, yslex.nfhdl runs whether preparation or sending succeeded or
                    // threw.
                    if (p3)
                        yslex.nfhdl();
                }
            }
        }

        protected override async Task<int> mvjue(skwur<ibywh> p0, oexfb p1)
        {
            // Read before receiveFunc runs so the returned luilq comes from the message passed in.
            ibywh message = p0.sxdnw;
            var response = await receiveFunc(p0, p1).ConfigureAwait(false);
            using (await actorLock.dsvws().ConfigureAwait(false))
                await aedrb(response, p1).ConfigureAwait(false);
            return message.luilq.Value;
        }

        protected override async Task<int> lsjkd(skwur<tktzh> p0, oexfb p1)
        {
            var response = await sendFunc(p0, p1).ConfigureAwait(false);
            using (await actorLock.dsvws().ConfigureAwait(false))
                await aedrb(response, p1).ConfigureAwait(false);
            // A successful response returns the sent message's luilq; a failed one returns -1.
            if (response.vyrhx)
                return p0.sxdnw.luilq.Value;
            return -1;
        }

        protected override ibywh hddwx(holxl<byte> p0, fgfsd<jzczg> p1, ecutt<int> p2, System.Threading.CancellationToken p3, TimeSpan p4, bool p5)
        {
            long requestId = oyjab();
            qdxuw.wogdh cancellation = qdxuw.xzfvp(p3, rgdri);
            // The timeout is passed in whole milliseconds; 1.5 seconds becomes 1500 and any
            // fraction of a millisecond is dropped by the int cast.
            receiveMessage.aozxy(p0 , tslpm, requestId, p1, p2, cancellation.aogcw.Token, cancellation.ptwgx, (int)p4.TotalMilliseconds, p5, null);
            return receiveMessage;
        }

        protected override async Task<System.Threading.Tasks.Task> pgvoj()
        {
            // When amgsf reports false the teardown is skipped and the existing completion task
            // omviy is returned.
            if (!yslex.amgsf())
                return yslex.omviy;

            try
            {
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Shutting down.");
                try
                {
                    // Failures here and in mzmak are logged and teardown continues, so later steps
                    // still run.
                    await ShutdownAsync().ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", exception.ToString());
                }

                // Stop all communication loops.
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Stopping communication.");
                yslex.uvvaq();

                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Scheduling cancel.");
                try
                {
                    await mzmak().ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", exception.ToString());
                }

                // discard all buffers
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Releasing buffers.");
                ibldc();

                // discard schedule
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Destroying schedule.");
                // Only a schedule reporting hzeyb has its iwipu result released through kxncr and
                // disposed.
                if (twbdl.hzeyb)
                {
                    var lockName = twbdl.iwipu();
                    lockName.kxncr();
                    lockName.Dispose();
                }

                // cancel all remaining requests
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - Canceling remaining requests.");
                // Each request is cancelled separately, so one failing kgzel does not stop the
                // rest.
                foreach (nlsol item in aubay)
                {
                    try
                    {
                        item.kgzel();
                    }
                    catch (Exception exception)
                    {
                        dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", exception.ToString());
                    }
                }

                // dispose synchronization locks
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - disposing Receive async lock.");
                // Locks are disposed last, after every step above that could await them.
                receiveLock.Dispose();
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - disposing Send async lock.");
                sendLock.Dispose();
                dfiwl.olwlg(Rebex.LogLevel.Verbose, "TLS", "TlsSimpleDataFlowChannel - disposing Actor async lock.");
                actorLock.Dispose();
            }
            finally
            {
                // Completes omviy through sworb even when a teardown step throws, unless it has
                // already completed.
                if (!(yslex.omviy.IsCompleted))
                {
                    yslex.sworb();
                }
            }
            return yslex.omviy;
        }

        /// <summary>
        /// Bundles the controller and the three delegates wfwoz installs; the constructor rejects a
        /// null argument, checking sendFunc, receiveFunc, processHandshakeMessageFunc and
        /// handshakeController in that order.
        /// </summary>
        public struct gcqgc
        {
            public gcqgc(votne handshakeController, Func<skwur<ibywh>, oexfb, Task<skwur<stkty>>> receiveFunc, Func<skwur<tktzh>, oexfb, Task<skwur<stkty>>> sendFunc, Func<skwur<scqns>, oexfb, Task<skwur<ggfha>>> processHandshakeMessageFunc) : this()
            {
                if (sendFunc == null)
                {
                    throw new ArgumentNullException(nameof(sendFunc));
                }

                if (receiveFunc == null)
                {
                    throw new ArgumentNullException(nameof(receiveFunc));
                }

                if (processHandshakeMessageFunc == null)
                {
                    throw new ArgumentNullException(nameof(processHandshakeMessageFunc));
                }

                if ((handshakeController == null))
                {
                    throw new ArgumentNullException(nameof(handshakeController));
                }

                this.wpcuk = sendFunc;
                this.zninb = receiveFunc;
                this.nqarv = processHandshakeMessageFunc;
                this.tncrs = handshakeController;
            }

            public Func<skwur<tktzh>, oexfb, Task<skwur<stkty>>> wpcuk { get; private set; }

            public Func<skwur<ibywh>, oexfb, Task<skwur<stkty>>> zninb { get; private set; }

            public Func<skwur<scqns>, oexfb, Task<skwur<ggfha>>> nqarv { get; private set; }

            public votne tncrs { get; private set; }
        }
    }
}
