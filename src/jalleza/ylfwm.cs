/*
 * Builds a per-connection channel over a lower-layer channel. votlv wires readers, parsers,
 * encoders, senders and alert handlers into one egvvd context, then installs a handshake reader,
 * an application-data writer and a handshake-message processor on the channel through wfwoz. The
 * record protocol, both buffer providers, the handshake mapper with its transcript, the alert
 * decoder state and the record writer state belong to the instance, so every channel it builds
 * shares them. DisposeAsync releases the owned objects and then sets the flag that nmbgo checks at
 * the start of votlv.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rebex.Net.Tls13;

#nullable enable
namespace jalleza {
    class ylfwm : eimhb, jkwqb {
        /// <summary>
        /// Capacity of the hxkrp pool that votlv creates for each call; every call gets its own
        /// pool of this size.
        /// </summary>
        const int ConnectionInfoPoolSize = 5;
        /// <summary>
        /// Passed to tygwr only for connection infos taken from the pool; the two dedicated
        /// ConnectionInfo objects never receive it.
        /// </summary>
        const int PooledConnectionInfoMode = 1;

        static readonly Func<ooahh> connectionInfoFactory = ooahh.ubfdp;
        /// <summary>
        /// Callback that ignores both arguments and returns azepi.gmauq; the channel and every
        /// sender built in votlv share this one instance.
        /// </summary>
        static readonly Func<zmviz, oexfb, Task> ignoreNetworkStream = (s, t) => azepi.gmauq;
        /// <summary>
        /// Created once during type initialization with a new tahzj and exposed through fwyqn.
        /// </summary>
        static readonly eimhb defaultInstance = new ylfwm(new tahzj());

        /// <summary>
        /// The readonly fields are built once in the constructor and passed into every context that
        /// votlv builds, so all connections from one instance use them together.
        /// </summary>
        readonly itmvg alertDecoderState;
        readonly dwirw recordWriterState;
        readonly hppih handshakeConnectionStateFactory;
        readonly mcssx handshakeMapper;
        readonly odydl recordBuffer;
        readonly ecomb recordProtocol;
        /// <summary>
        /// Set only after lcbzl returns; nmbgo reads it.
        /// </summary>
        bool disposed;
        readonly nocur handshakeSettings;
        /// <summary>
        /// The record side and the handshake side get separate providers, and lcbzl disposes each
        /// one.
        /// </summary>
        readonly zriid recordBufferProvider;
        readonly zriid handshakeBufferProvider;

        /// <summary>
        /// Dedicated, non-pooled connection info used for ptjhu and ifdoz requests; its hvtow
        /// override calls sqwaf.soqyq.
        /// </summary>
        class ConnectionInfo : ooahh {
            public ConnectionInfo(
                int connectionId,
                string networkProtocol,
                nlsol request,
                bool dataFlowHistoryEnabled,
                ntgic log)
                : base(connectionId, networkProtocol, request, dataFlowHistoryEnabled, log) {
            }

            protected override void hvtow() => sqwaf.soqyq();
        }

        public ylfwm(
            hppih handshakeConnectionStateFactory) {
            // The check runs before any field is built, so a null factory allocates nothing.
            if(handshakeConnectionStateFactory == null) {
                throw new ArgumentNullException(nameof(handshakeConnectionStateFactory));
            }

            recordProtocol = new ecomb(
                new rdwxv());

            recordBufferProvider = CreateBufferProvider();
            recordBuffer = new odydl(recordBufferProvider);
            this.handshakeConnectionStateFactory = handshakeConnectionStateFactory;
            handshakeBufferProvider = CreateBufferProvider();
            handshakeMapper = CreateHandshakeMapper(handshakeBufferProvider);
            alertDecoderState = new itmvg();
            recordWriterState = new dwirw();
            handshakeSettings = new ahjjp();
        }

        /// <summary>
        /// All ten handlers and the iarsz wrapper share one tfkoe transcript and one buffer
        /// provider. Because the constructor calls this once, every connection from the instance
        /// uses that same transcript.
        /// </summary>
        static mcssx CreateHandshakeMapper(zriid bufferProvider) {
            var transcript = new tfkoe();
            return new iarsz(new Dictionary<bqrsw, mcssx>() {
                { bqrsw.kvwkj, new hjwjn(transcript, bufferProvider) },
                { bqrsw.ceqpa, new qlpja(transcript, bufferProvider) },
                { bqrsw.seozb, new cdbxv(transcript, bufferProvider) },
                { bqrsw.tvyah, new glsua(transcript, bufferProvider) },
                { bqrsw.rbvtu, new stzcd(transcript, bufferProvider) },
                { bqrsw.rcaty, new zkali(transcript, bufferProvider) },
                { bqrsw.xfcvt, new xexqc(transcript, bufferProvider) },

                { bqrsw.eknkw, new xytdp(transcript, bufferProvider) },
                { bqrsw.bcfzt, new fbisg(transcript, bufferProvider) },
                { bqrsw.jqylr, new tdftm(transcript, bufferProvider) },
            }, transcript, bufferProvider);
        }

        /// <summary>
        /// Chooses the provider type from the static flag bcodt.szfyt: iakhx when it is true, jcntq
        /// when it is false.
        /// </summary>
        static zriid CreateBufferProvider() {
            if(bcodt.szfyt) {
                return new iakhx();
            } else {
                return new jcntq();
            }
        }

        public static eimhb fwyqn
            => defaultInstance;

        public xjbrk votlv(wajqj lowerLayerChannel, int connectionId, ntgic log, rkzcv channelSettings) {
            // The disposal guard runs before the argument checks, so after disposal nmbgo is
            // reached first even when an argument is null; connectionId is not validated.
            nmbgo();

            if(lowerLayerChannel == null) {
                throw new ArgumentNullException(nameof(lowerLayerChannel));
            }
            if(log == null) {
                throw new ArgumentNullException(nameof(log));
            }
            if(channelSettings == null) {
                throw new ArgumentNullException(nameof(channelSettings));
            }

            hxkrp<ooahh> connectionInfoPool = new hxkrp<ooahh>(ConnectionInfoPoolSize, connectionInfoFactory);
            ooahh? primaryConnectionInfo = null, secondaryConnectionInfo = null;

            // For ptjhu and ifdoz requests, one ConnectionInfo per kind is created on first use
            // and returned again afterwards. For example, two ptjhu requests get the same object.
            // Any other kind takes an ooahh from the pool and reinitializes it with tygwr, which
            // also receives the pool itself.
            Func<nlsol, oexfb> createConnectionInfo = request => {
                switch(request.hrjeg) {
                    case upuqb.ptjhu:
                        primaryConnectionInfo = primaryConnectionInfo ?? CreateConnectionInfo(connectionId, log, request);
                        return primaryConnectionInfo;
                    case upuqb.ifdoz:
                        secondaryConnectionInfo = secondaryConnectionInfo ?? CreateConnectionInfo(connectionId, log, request);
                        return secondaryConnectionInfo;
                    default:
                        var connectionInfo = connectionInfoPool.lyutz();
                        connectionInfo.tygwr(connectionId, "TLS 1.3", request, false, log, PooledConnectionInfoMode, connectionInfoPool);
                        return connectionInfo;
                }
            };

            // pxhob is used for every dworq value other than aktmr.nlzsv, and pvxsq for nlzsv
            // itself; both get the same id, ftoll and log.
            eikrv handshakeState = channelSettings.dworq != aktmr.nlzsv ?
                this.handshakeConnectionStateFactory.pxhob(connectionId, channelSettings.ftoll, log) :
                this.handshakeConnectionStateFactory.pvxsq(connectionId, channelSettings.ftoll, log);
            var readRecord = rdlnn.vigti(lowerLayerChannel);
            var writeApplicationData = rwbmh.nljve(lowerLayerChannel, log);
            nuenz<tktzh, skwur<tktzh>> protectApplicationData = pkmiv.rlzwe(recordProtocol, channelSettings, log);
            var parseRecord = qqlql.qdygr(recordBuffer, log);

            var channel = new noliu(new mdmea(
                connectionId,
                () => azepi.gmauq,
                createConnectionInfo,
                ignoreNetworkStream,
                channelSettings,
                log));
            var processClientHello = xjgda.qmwzf(
                handshakeState,
                this.handshakeConnectionStateFactory,
                this.handshakeSettings);
            // The side comes from dworq, and both encoders below are built for that one side.
            netbj side = netbj.jalcc(channelSettings.dworq);
            var encodeHandshakeMessage = szshr.cbplr(side);
            var encodeServerMessage = szshr.htiwz(side);

            // This writes into the caller's settings: when wvusl is set, ahjjj is replaced with a
            // new njrgd before iwipu is read for the handshake.
            if(channelSettings.ftoll.ahjjj.wvusl) {
                channelSettings.ftoll.ahjjj = new njrgd();
            }
            pqtiq handshake = new pqtiq(
                channel,
                channel.vtwfi,
                channelSettings.dworq,
                channelSettings.ftoll.ahjjj.iwipu(),
                true);

            var decodeAlert = mesfr.ndoqm(this.alertDecoderState, log);
            var sendAlert = uobiw.vhtjr<vrbsy>(channel, ignoreNetworkStream, this.recordWriterState, log);
            var handleUnexpectedRecord = itkyc.unbpn(false);
            var readHandshakeMessages = sjona.ondtn(this.handshakeMapper, log);
            var completeHandshake = fwyox.jlitb(channel);
            var handleAlert = itkyc.judzj(false);
            var handleServerResult = itkyc.pranj();
            // The lambda reads handshake.kddrj each time it runs, not once here, so it sees the
            // handshake's value at call time.
            var awaitHandshake = qhntx.reqil(() => handshake.kddrj);
            // sendApplicationRecord and sendHandshakeRecord are separate instances of the same
            // sender type, but both share recordWriterState.
            var sendApplicationRecord = uobiw.vhtjr<stkty>(channel, ignoreNetworkStream, this.recordWriterState, log);
            var sendHandshakeRecord = uobiw.vhtjr<stkty>(channel, ignoreNetworkStream, this.recordWriterState, log);

            // A single ggfha shared by the context, the handshake reader and the returned xjbrk,
            // so what the reader writes into it is visible through the returned object.
            var handshakeResult = new ggfha();

            var context = new egvvd(
                log,
                readRecord, parseRecord, awaitHandshake, readHandshakeMessages, processClientHello, completeHandshake,
                sendHandshakeRecord, decodeAlert, sendAlert, handleAlert, handleServerResult, handleUnexpectedRecord,
                encodeHandshakeMessage, encodeServerMessage,
                handshakeResult);

            var handshakeReader = CreateHandshakeReader(context);
            var applicationDataWriter = CreateApplicationDataWriter(log, protectApplicationData, writeApplicationData, sendApplicationRecord);
            var handshakeMessageProcessor = CreateHandshakeMessageProcessor(context);
            // This has to come after the context exists, because the reader and the processor
            // capture it.
            channel.wfwoz(new noliu.gcqgc(handshake, handshakeReader, applicationDataWriter, handshakeMessageProcessor));

            return new xjbrk(
                channel,
                channel,
                handshake, handshakeResult);
        }

        /// <summary>
        /// Dedicated infos use the label "TLS 1.3" and pass false as dataFlowHistoryEnabled.
        /// </summary>
        static ConnectionInfo CreateConnectionInfo(int connectionId,
            ntgic log, nlsol request) {
            return new ConnectionInfo(connectionId, "TLS 1.3", request, false, log);
        }

        /// <summary>
        /// readerState, parserState and pendingMessage live in the closure and carry over between
        /// calls of the returned delegate, so each delegate serves one channel's record stream.
        /// Each call first clears cfsuv and huvcu on the shared result.
        /// </summary>
        static Func<skwur<ibywh>, oexfb, Task<skwur<stkty>>> CreateHandshakeReader(egvvd context) {
            rdlnn.ccluq readerState = default(rdlnn.ccluq);
            qqlql.qebvr? parserState = null;
            mffrb? pendingMessage = null;
            ggfha handshakeResult = context.vbhhm;
            return async (input, token) => {
                handshakeResult.cfsuv = false;
                handshakeResult.huvcu = null!;

                Exception failure;
                try {
                    // The loop starts from the shared result and keeps reading while result has
                    // vyrhx set and its cfsuv is still false.
                    skwur<ggfha> result = handshakeResult;
                    do {
                        var received = await context.tlejs(input.sxdnw, readerState, token).ConfigureAwait(false);
                        // readerState and pendingMessage are stored before their pjqil checks, but
                        // parserState is stored only after a parse that does not take the pjqil
                        // branch.
                        readerState = received.cagsu;
                        if(received.vttra.pjqil) {
                            return received.vttra.hplii;
                        }

                        // parserState and pendingMessage are null on the first call and are passed
                        // through with the null-forgiving operator.
                        var parsed = context.wmdmg(received.vttra.sxdnw, parserState!, token);
                        if(parsed.vttra.pjqil) {
                            return parsed.vttra.hplii;
                        }
                        parserState = parsed.cagsu;

                        var assembled = context.zjsnd(parsed.vttra, pendingMessage!, token);
                        pendingMessage = assembled.cagsu;
                        if(assembled.vttra.pjqil) {
                            return assembled.vttra.hplii;
                        }

                        var message = assembled.vttra.sxdnw;
                        // wnhft sends the message through wkani and stores the sent value with
                        // cfsuv set, which ends the loop. vmfpz clears cfsuv so the next record is
                        // read. afctr and qesab go to the helpers. Any other kind throws, and the
                        // catch below turns that into an alert.
                        switch(message.olktc) {
                            case hdzqm.wnhft: {
                                    var sent = context.wkani(message, vzkem.aaxnw, token).vttra;
                                    if(sent.pjqil) {
                                        result = rgntq.pbzrg<ggfha>(sent.hplii);
                                    }
                                    else {
                                        handshakeResult.cfsuv = true;
                                        handshakeResult.huvcu = sent.sxdnw;
                                    }
                                    break;
                                }
                            case hdzqm.vmfpz: {
                                    handshakeResult.cfsuv = false;
                                    break;
                                }
                            case hdzqm.afctr: {
                                    result = await ProcessNonHandshakeRecordAsync(token, message, context).ConfigureAwait(false);
                                    break;
                                }
                            case hdzqm.qesab: {
                                    result = await ProcessHandshakeRecordAsync(token, message, context).ConfigureAwait(false);
                                    break;
                                }
                            default: {
                                    throw new ArgumentOutOfRangeException();
                                }
                        }
                    } while(result.vyrhx && !result.sxdnw.cfsuv);

                    // A pjqil result is rewrapped as skwur<stkty> and sent through kdafg before it
                    // is returned.
                    if(result.pjqil) {
                        var error = new skwur<stkty>(result.hplii);
                        await context.kdafg(error, vzkem.aaxnw, token).ConfigureAwait(false);
                        return error;
                    }

                    // On the other path the caller gets the huvcu value stored by whichever case
                    // ended the loop.
                    return rgntq.ezabi<stkty>(result.sxdnw.huvcu);
                } catch(Exception ex) {
                    failure = ex;
                }

                // Any exception from the loop, including the default case's throw and the helpers'
                // Tls13Exception, is converted by cndvb.blajm using input.sxdnw and context.xdkaj,
                // then sent and returned.
                var alert = cndvb.blajm<stkty>(failure, input.sxdnw, context.xdkaj);
                await context.kdafg(alert, vzkem.aaxnw, token).ConfigureAwait(false);
                return alert;
            };
        }

        /// <summary>
        /// cltmk is updated before the records are walked. A pjqil record returns its hplii. A
        /// record of type pngsu stops the walk with cfsuv false. Any other record is processed, and
        /// the first result that is pjqil or has cfsuv set is returned. An empty record list or a
        /// run with neither outcome reaches the throw.
        /// </summary>
        static async Task<skwur<ggfha>> ProcessHandshakeRecordAsync(oexfb token, mffrb message, egvvd context) {
            ggfha result = context.vbhhm;
            var messages = context.yggzb(message, result.cltmk, token);
            result.cltmk = messages.cagsu;
            foreach(var record in messages.qmsxi) {
                if(record.pjqil) {
                    return record.hplii;
                }
                if(record.vyrhx && record.sxdnw.qtcjs.ydeyk == bqrsw.pngsu) {
                    result.cfsuv = false;
                    return result;
                }

                var processed = await ProcessHandshakeMessageAsync(record, token, context).ConfigureAwait(false);
                if(processed.pjqil || processed.sxdnw.cfsuv) {
                    return processed;
                }
            }

            throw new Tls13Exception("TLS 1.3 - Unexpected error.");
        }

        static async Task<skwur<ggfha>> ProcessNonHandshakeRecordAsync(oexfb token, skwur<mffrb> record, egvvd context) {
            ggfha result = context.vbhhm;
            // cfsuv is set before decoding, so a successful pass ends the reader's loop with huvcu
            // taken from caioz.
            result.cfsuv = true;

            // The record passes through hazju, then augri, then caioz; a pjqil result at either
            // step is returned at once.
            var decoded = await context.augri(context.hazju(record), vzkem.aaxnw, token).ConfigureAwait(false);
            if(decoded.vttra.pjqil) {
                return decoded.vttra.hplii;
            }

            var handled = context.caioz(decoded.vttra.sxdnw, vzkem.aaxnw, token).vttra;
            if(handled.pjqil) {
                return handled.hplii;
            }

            result.huvcu = handled.sxdnw;
            return result;
        }

        static Func<skwur<scqns>, oexfb, Task<skwur<ggfha>>> CreateHandshakeMessageProcessor(egvvd context)
            => (message, token) => ProcessHandshakeMessageAsync(message, token, context);

        /// <summary>
        /// The steps are chained: epojb encodes, chvov applies kkasm with jfsme as state, soctv
        /// sends, chvov applies wfubi with uhzfz as state, pending qymgt tasks are awaited, and
        /// eaxbo applies mxupa. Each pjqil result returns early.
        /// </summary>
        static async Task<skwur<ggfha>> ProcessHandshakeMessageAsync(skwur<scqns> message, oexfb token, egvvd context) {
            ggfha result = context.vbhhm;

            var encoded = context.epojb(message, vzkem.aaxnw, token);
            var hello = rgntq.chvov<scqns, eikrv, eejhj<eikrv, skwur<vzbal>>>(encoded.vttra, context.kkasm, result.jfsme);
            if(hello.vyrhx) {
                // jfsme is advanced only when hello has vyrhx set; any other outcome returns its
                // hplii unchanged.
                result.jfsme = hello.sxdnw.cagsu;
            }
            else {
                return hello.hplii;
            }

            var reply = hello.sxdnw.vttra;
            if(reply.pjqil) {
                return reply.hplii;
            }

            var sent = context.soctv(reply, vzkem.aaxnw, token);
            var completed = rgntq.chvov<vzbal, fwyox.dntsz, eejhj<fwyox.dntsz, skwur<vzbal>>>(sent.vttra, context.wfubi, result.uhzfz);
            if(completed.pjqil) {
                return completed.hplii;
            }
            if(completed.sxdnw.vttra.pjqil) {
                return completed.sxdnw.vttra.hplii;
            }

            result.uhzfz = completed.sxdnw.cagsu;
            // The pending tasks are awaited only when there are any. An exception from them goes
            // to yvseu.ydzvc and is not rethrown, so processing continues to the mxupa step.
            if(result.uhzfz.qymgt.Count > 0) {
                try {
                    await azepi.pvlvb(result.uhzfz.qymgt).ConfigureAwait(false);
                } catch(Exception ex) {
                    yvseu.ydzvc(ex);
                }
            }

            skwur<eejhj<vzkem, skwur<stkty>>> finished = rgntq.eaxbo<vzbal, vzkem, oexfb, eejhj<vzkem, skwur<stkty>>>(
                completed.sxdnw.vttra, context.mxupa, vzkem.aaxnw,
                token);

            // cfsuv becomes true only when all three flags hold and the response is non-null.
            // Otherwise cfsuv and huvcu keep the values they had before this call.
            if(finished.vyrhx && finished.sxdnw.ytwfu && finished.sxdnw.vttra.vyrhx) {
                stkty response = finished.sxdnw.vttra.sxdnw;
                result.cfsuv = response != null;
                result.huvcu = response!;
            }

            return result;
        }

        /// <summary>
        /// writerState lives in the closure and carries over between writes on the same channel.
        /// </summary>
        Func<skwur<tktzh>, oexfb, Task<skwur<stkty>>> CreateApplicationDataWriter(
            ntgic log,
            nuenz<tktzh, skwur<tktzh>> protectApplicationData,
            Func<tktzh, rwbmh.nceew, oexfb, Task<eejhj<rwbmh.nceew, stkty>>> writeApplicationData,
            Func<skwur<stkty>, vzkem, oexfb, Task<eejhj<vzkem, skwur<stkty>>>> sendRecord) {
            rwbmh.nceew writerState = default(rwbmh.nceew);
            return async (input, token) => {
                Exception failure;
                try {
                    // A pjqil input is sent as a record and returned as a pbzrg result without
                    // being protected or written.
                    if(input.pjqil) {
                        await sendRecord(input.hplii, vzkem.aaxnw, token).ConfigureAwait(false);
                        return rgntq.pbzrg<stkty>(input.hplii);
                    }

                    var protectedData = protectApplicationData(input.sxdnw);
                    if(protectedData.pjqil) {
                        await sendRecord(protectedData.hplii, vzkem.aaxnw, token).ConfigureAwait(false);
                        return rgntq.pbzrg<stkty>(protectedData.hplii);
                    }

                    // The returned state replaces writerState, so the next call continues from
                    // where this write left off.
                    var written = await writeApplicationData(protectedData.sxdnw, writerState, token).ConfigureAwait(false);
                    writerState = written.cagsu;
                    return rgntq.ezabi<stkty>(written.vttra);
                }
                catch(Exception ex) {
                    failure = ex;
                }

                // As in the handshake reader, any exception is converted with cndvb.blajm, sent
                // through the same sender and returned.
                var alert = cndvb.blajm<stkty>(failure, input.sxdnw, log);
                await sendRecord(alert, vzkem.aaxnw, token).ConfigureAwait(false);
                return alert;
            };
        }

        /// <summary>
        /// disposed is set only after lcbzl completes, so if lcbzl throws, the flag stays false.
        /// </summary>
        public async Task DisposeAsync() {
            await lcbzl().ConfigureAwait(false);
            disposed = true;
        }

        /// <summary>
        /// Disposes the record protocol, both buffer providers and the handshake state factory, in
        /// that order, then returns azepi.gmauq.
        /// </summary>
        protected virtual Task lcbzl() {
            recordProtocol.Dispose();
            recordBufferProvider.Dispose();
            handshakeBufferProvider.Dispose();
            handshakeConnectionStateFactory.Dispose();

            return azepi.gmauq;
        }

        /// <summary>
        /// Called at the start of votlv; when disposed is set, it passes this object's runtime type
        /// to yvseu.tzxpl.
        /// </summary>
        protected void nmbgo() {
            if(disposed) {
                yvseu.tzxpl(GetType());
            }
        }
    }
}
