/*
 * Reads length-prefixed records off a channel, turns the bytes into messages, checks each message
 * against the handshake state, and serializes outgoing requests, all of it logged under "TLS". The
 * factories vigti, qdygr and reqil each return a delegate that takes an input, a state value and
 * an oexfb, and returns an eejhj pairing the next state with a skwur result, so callers thread the
 * state from one call into the next. izjva and slopu are predicates over those results, and rlzwe
 * builds the send-side delegate. The receive readers reset the glmtw counter on the ibywh they are
 * given, and izjva reads that counter back.
 */
namespace jalleza {
    using System;
    
    /// <summary>
    /// Record reader: a 5-byte header holds a big-endian version at offsets 1–2 and a big-endian
    /// body length at offsets 3–4.
    /// </summary>
    internal static class rdlnn {
        private const int RecordHeaderLength = 5;
        /// <summary>
        /// Size of the buffer each read allocates, so the header plus body of one record must fit
        /// in this many bytes.
        /// </summary>
        public const int apbcv = 16640;
        private const int LengthHighOffset = 3;
        private const int LengthLowOffset = 4;
        private const int VersionHighOffset = 1;
        private const int VersionLowOffset = 2;
        private const string TlsDataKey = "TlsData";
        /// <summary>
        /// Returns a receive delegate for receiveChannel; the null check runs once here, when the
        /// delegate is built, not on each receive.
        /// </summary>
        public static System.Func<ibywh, rdlnn.ccluq, oexfb, System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>>> vigti(sawxa receiveChannel) {
            if ((receiveChannel == null)) {
                throw new System.ArgumentNullException("receiveChannel");
            }
            System.Func<ibywh, rdlnn.ccluq, oexfb, System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>>> receive = null;
            // Only the first invocation runs this body: it decides between the two readers, then
            // overwrites the captured receive variable so later calls go straight to the chosen
            // reader.
            receive = delegate (ibywh cancellationToken, rdlnn.ccluq arguments, oexfb asyncOperation) {
                ygyuj resultChannel = null;
                // The ygyuj path is tried only when bcodt.mnvth is set: first through skubd.olmvk,
                // then by casting the channel itself; if both give null, the plain channel reader
                // is used.
                if (bcodt.mnvth) {
                    skubd wrapper = (receiveChannel as skubd);
                    if ((wrapper != null)) {
                        resultChannel = wrapper.olmvk<ygyuj>();
                    }
                    if ((resultChannel == null)) {
                        resultChannel = (receiveChannel as ygyuj);
                    }
                }
                receive = (resultChannel == null ? new System.Func<ibywh, rdlnn.ccluq, oexfb, System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>>>(rdlnn.ReceiveFromChannelAsync) : new System.Func<ibywh, rdlnn.ccluq, oexfb, System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>>>(rdlnn.ReceiveFromResultChannelAsync));
                // On the first call the incoming arguments are ignored and fresh ones are built
                // with the first-receive flag false, so the first record always gets its version
                // checked.
                rdlnn.ccluq receiveArguments = new rdlnn.ccluq(receiveChannel, resultChannel, false);
                return receive.Invoke(cancellationToken, receiveArguments, asyncOperation);
            };
            // Every call, the first included, passes the reader's task through jpyad.unyij
            // together with two values taken from the ibywh.
            return delegate (ibywh cancellationToken, rdlnn.ccluq arguments, oexfb asyncOperation) {
                return jpyad.unyij<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>>(receive.Invoke(cancellationToken, arguments, asyncOperation), cancellationToken.ribse, cancellationToken.amuwp);
            };
        }
        
        /// <summary>
        /// Reads one whole record through ygyuj.ontrx into a newly allocated buffer: first the
        /// header, then exactly the number of body bytes the header announces.
        /// </summary>
        private static async System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>> ReceiveFromResultChannelAsync(ibywh cancellationToken, rdlnn.ccluq arguments, oexfb asyncOperation) {
            int remaining = RecordHeaderLength;
            bool readingHeader = true;
            holxl<byte> buffer = fzfnn.afxsu<byte>(gqnpy<byte>.pmzir.dxiti(apbcv), 0, apbcv);
            int received = 0;
            holxl<byte> segment = buffer.vodjp(0, remaining);
            ygyuj resultChannel = arguments.tgcdm;
            // Example: header bytes 16 03 03 01 00 give a length of 0x0100 = 256, so after the 5
            // header bytes the loop reads until 256 more arrive, and the record spans
            // buffer[0..261).
            while ((remaining > 0)) {
                int count = await resultChannel.ontrx(((System.ArraySegment<byte>)(segment)));
                received = (received + count);
                remaining = (remaining - count);
                // A zero-byte read ends the record early; the error result is paired with
                // default(ccluq), whose drayd is false, and not with the current arguments.
                if ((count == 0)) {
                    zmviz error = new zmviz(nlaop.dwdzr<vrbsy>(), ((fgfsd<System.Exception>)((System.Exception)(new pjvab()))), true);
                    return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(default(rdlnn.ccluq), rgntq.pbzrg<holxl<byte>>(error));
                }
                // dftbs(count) gives the segment for the next read once count bytes have arrived,
                // so partial reads keep filling the same header or body area.
                segment = segment.dftbs(count);
                if ((readingHeader && (remaining == 0))) {
                    readingHeader = false;
                    // The version is checked only on the first record; the replacement arguments
                    // carry the flag as true, and the pair returned with the record hands them
                    // back to the caller.
                    if ((arguments.wexzq == false)) {
                        arguments = new rdlnn.ccluq(arguments.hmmfk, arguments.tgcdm, true);
                        // Example: bytes 03 03 at offsets 1–2 give (0x03 << 8) | 0x03 = 0x0303,
                        // which is cast to qirzk and checked by sfwow.occmj.
                        ushort version = ((ushort)(((buffer[VersionHighOffset] << 8) 
                                        | buffer[VersionLowOffset])));
                        if ((sfwow.occmj(((qirzk)(version))) == false)) {
                            skwur<holxl<byte>> versionError = rdlnn.CreateProtocolVersionError(buffer);
                            return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(arguments, versionError);
                        }
                    }
                    ushort length = ((ushort)(((buffer[LengthHighOffset] << 8) 
                                    | buffer[LengthLowOffset])));
                    // If mchms.bacij rejects the length, the loop stops and only the 5 header
                    // bytes are returned as the record.
                    if ((mchms.bacij(length) == false)) {
                        break;
                    }
                    remaining = ((int)(length));
                    // The body is read into the buffer right after the bytes already received, at
                    // offset 5, so the header and body end up contiguous.
                    segment = buffer.vodjp(received, remaining);
                }
            }
            // Reset only after a full record; the early error returns leave glmtw unchanged, and
            // izjva treats a positive glmtw as a reason to return true.
            cancellationToken.glmtw = 0;
            skwur<holxl<byte>> record = rgntq.ezabi<holxl<byte>>(buffer.vodjp(0, received));
            return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(arguments, record);
        }
        
        /// <summary>
        /// Same record framing as ReceiveFromResultChannelAsync, but every read goes through
        /// hmmfk.ReceiveAsync, awaited via xawvf.ixswt with false.
        /// </summary>
        private static async System.Threading.Tasks.Task<eejhj<rdlnn.ccluq, skwur<holxl<byte>>>> ReceiveFromChannelAsync(ibywh cancellationToken, rdlnn.ccluq arguments, oexfb asyncOperation) {
            int remaining = RecordHeaderLength;
            bool readingHeader = true;
            holxl<byte> buffer = fzfnn.afxsu<byte>(gqnpy<byte>.pmzir.dxiti(apbcv), 0, apbcv);
            int received = 0;
            holxl<byte> segment = buffer.vodjp(0, remaining);
            while ((remaining > 0)) {
                int count = await xawvf.ixswt<int>(arguments.hmmfk.ReceiveAsync(((System.ArraySegment<byte>)(segment))), false);
                received = (received + count);
                remaining = (remaining - count);
                if ((count == 0)) {
                    zmviz error = new zmviz(nlaop.dwdzr<vrbsy>(), ((fgfsd<System.Exception>)((System.Exception)(new pjvab()))), true);
                    return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(default(rdlnn.ccluq), rgntq.pbzrg<holxl<byte>>(error));
                }
                segment = segment.dftbs(count);
                if ((readingHeader && (remaining == 0))) {
                    readingHeader = false;
                    if ((arguments.wexzq == false)) {
                        arguments = new rdlnn.ccluq(arguments.hmmfk, arguments.tgcdm, true);
                        ushort version = ((ushort)(((buffer[VersionHighOffset] << 8) 
                                        | buffer[VersionLowOffset])));
                        if ((sfwow.occmj(((qirzk)(version))) == false)) {
                            skwur<holxl<byte>> versionError = rdlnn.CreateProtocolVersionError(buffer);
                            return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(arguments, versionError);
                        }
                    }
                    ushort length = ((ushort)(((buffer[LengthHighOffset] << 8) 
                                    | buffer[LengthLowOffset])));
                    if ((mchms.bacij(length) == false)) {
                        break;
                    }
                    remaining = ((int)(length));
                    segment = buffer.vodjp(received, remaining);
                }
            }
            cancellationToken.glmtw = 0;
            skwur<holxl<byte>> record = rgntq.ezabi<holxl<byte>>(buffer.vodjp(0, received));
            return czczk.nddlz<skwur<holxl<byte>>, rdlnn.ccluq>(arguments, record);
        }
        
        /// <summary>
        /// Returns true when source.pjqil is set or glmtw is above zero; otherwise returns the
        /// negation of amamm.
        /// </summary>
        public static bool izjva(skwur<ibywh> source, oexfb asyncOperation) {
            if (source.pjqil) {
                return true;
            }
            // A null glmtw fails the first test, because GetValueOrDefault gives 0, and falls
            // through to the amamm check.
            int? pending = source.sxdnw.glmtw;
            if (((pending.GetValueOrDefault() > 0) 
                        && pending.HasValue)) {
                return true;
            }
            return (source.sxdnw.amamm == false);
        }
        
        /// <summary>
        /// Builds a ProtocolVersion alert error and attaches the first four received bytes, read as
        /// ASCII, for later inspection.
        /// </summary>
        private static skwur<holxl<byte>> CreateProtocolVersionError(holxl<byte> prefix) {
            Rebex.Net.Tls13.AlertProtocol.AlertDescription alertDescription = Rebex.Net.Tls13.AlertProtocol.AlertDescription.ProtocolVersion;
            zmviz ex = zmviz.igciw(alertDescription.ToString(), Rebex.Net.Tls13.AlertProtocol.AlertDescription.ProtocolVersion, null);
            // prefix must hold at least four bytes; the readers call this only after the full
            // 5-byte header has been read.
            string receivedPrefix = Rebex.EncodingTools.ASCII.GetString(prefix.rbpmn(), 0, 4);
            // The first callback stores the ASCII prefix in the exception's Data under "TlsData"
            // and assumes the exception is a TlsException; the second callback does nothing.
            ex.xbnnj.wtttx(delegate (System.Exception exception) {
                ((Rebex.Net.TlsException)(exception)).Data[TlsDataKey] = receivedPrefix;
            }, delegate {
            });
            return ((skwur<holxl<byte>>)(ex));
        }
        
        /// <summary>
        /// Per-channel receive state carried between calls: the plain channel, the optional ygyuj
        /// and whether the first record has been read.
        /// </summary>
        internal struct ccluq {
            
            [hzafr()]
            public bool drayd;
            
            [hzafr()]
            public ygyuj tgcdm;
            
            [hzafr()]
            public sawxa hmmfk;
            
            [hzafr()]
            public bool wexzq;
            
            public ccluq(sawxa receiveChannel, ygyuj asyncOperationResultChannel, bool isFirstReceiveCompleted) {
                if ((receiveChannel == null)) {
                    throw new System.ArgumentNullException("receiveChannel");
                }
                // The constructor always sets drayd to true, so a default(ccluq), as returned on a
                // zero-byte read, is the only value with it false.
                this.drayd = true;
                this.tgcdm = asyncOperationResultChannel;
                this.hmmfk = receiveChannel;
                this.wexzq = isFirstReceiveCompleted;
            }
        }
    }
}
namespace jalleza {
    using System;
    
    internal static class qqlql {
        
        /// <summary>
        /// Returns a delegate that deserializes one record's bytes with the ibywh found in
        /// asyncOperation.sqwaf, then hands every message it gets to that ibywh's rzaws.
        /// </summary>
        public static System.Func<holxl<byte>, qqlql.qebvr, oexfb, eejhj<qqlql.qebvr, skwur<mffrb>>> qdygr(mwiuj deserializer, ntgic log) {
            if ((deserializer == null)) {
                throw new System.ArgumentNullException("deserializer");
            }
            if ((log == null)) {
                throw new System.ArgumentNullException("log");
            }
            System.Func<holxl<byte>, qqlql.qebvr, oexfb, eejhj<qqlql.qebvr, skwur<mffrb>>> f = delegate (holxl<byte> data, qqlql.qebvr state, oexfb asyncOperation) {
                // A null state is replaced by a new qebvr, so the first call needs no initial
                // state.
                if ((state == null)) {
                    state = new qqlql.qebvr();
                }
                ibywh asyncCancellationToken = (asyncOperation.sqwaf as ibywh);
                skwur<mffrb> r = deserializer.uaise(data, fgfsd<mchms>.qpudl, asyncCancellationToken.jpbmp, asyncCancellationToken.qkzqc);
                // Once a vyrhx result arrives while nvnoy is set, mxoas stays true for this state
                // and the skip message below is no longer logged.
                if (r.vyrhx) {
                    if (asyncCancellationToken.nvnoy) {
                        state.mxoas = true;
                    }
                }
                // The info line is written only while nvnoy is set, no vyrhx result has been seen
                // yet, r.pjqil is set and qcpkw.nfqbo accepts r.hplii.
                if ((asyncCancellationToken.nvnoy 
                            && ((state.mxoas == false) 
                            && (r.pjqil 
                            && qcpkw.nfqbo(r.hplii))))) {
                    log.olwlg(Rebex.LogLevel.Info, "TLS", "Error while decrypting data (skipping O-RTT data).");
                }
                if (r.vyrhx) {
                    mffrb message = r.sxdnw;
                    asyncCancellationToken.rzaws(message);
                    // The message's type and dumsa bytes are formatted only when Verbose logging
                    // is enabled.
                    if (zjooi.ivprj(log, Rebex.LogLevel.Verbose)) {
                        qqlql.LogReceivedMessage(log, message);
                    }
                }
                return czczk.nddlz<skwur<mffrb>, qqlql.qebvr>(state, r);
            };
            return f;
        }
        
        private static void LogReceivedMessage(ntgic log, mffrb message) {
            zjooi.anore(log, Rebex.LogLevel.Verbose, "TLS", apdrl.kmceu("Received TLS packet ({0}):", sfwow.mpjfl(message.olktc)), message.dumsa);
        }
        
        /// <summary>
        /// Mutable state shared across calls of one qdygr delegate; mxoas starts false.
        /// </summary>
        public class qebvr {
            
            private bool decryptedRecord;
            
            public qebvr() {
                this.mxoas = false;
            }
            
            public bool mxoas {
                get {
                    return this.decryptedRecord;
                }
                set {
                    this.decryptedRecord = value;
                }
            }
        }
    }
}
namespace jalleza {
    using System;
    
    internal static class pkmiv {
        
        /// <summary>
        /// Returns a send delegate: it logs the request, picks a qirzk protection value, serializes
        /// with recordSerializer, and passes the serializer's safcn to request.tnymf.
        /// </summary>
        public static nuenz<tktzh, skwur<tktzh>> rlzwe(ecomb recordSerializer, rkzcv channelSettings, ntgic log) {
            if ((recordSerializer == null)) {
                throw new System.ArgumentNullException("recordSerializer");
            }
            if ((channelSettings == null)) {
                throw new System.ArgumentNullException("channelSettings");
            }
            if ((log == null)) {
                throw new System.ArgumentNullException("log");
            }
            nuenz<tktzh, skwur<tktzh>> result = delegate (tktzh request) {
                try {
                    pkmiv.LogSentMessage(log, request);
                    // snmbu.xigmz chooses the protection from the request and channelSettings; see
                    // that method for the single case that yields wvuwn.
                    qirzk recordProtection = snmbu.xigmz(request, channelSettings);
                    return rgntq.tvmil<qzvgj, tktzh>(recordSerializer.ssfoz(request.evhku, request.spltf, recordProtection, request.bupsw, request.kyukb), delegate (qzvgj serializerResult) {
                        return request.tnymf(serializerResult.safcn);
                    });
                }
                finally {
                    // qjxzj runs whether serialization returns or throws, so every request passed
                    // in is finished exactly once.
                    request.qjxzj();
                }
            };
            return result;
        }
        
        /// <summary>
        /// Writes the packet type and evhku bytes; for afctr and qesab types it also logs the vrbsy
        /// or the mqlce scylc found in bjute, and other types get only the first line.
        /// </summary>
        private static void LogSentMessage(ntgic log, tktzh request) {
            if ((zjooi.ivprj(log, Rebex.LogLevel.Verbose) == false)) {
                return;
            }
            zjooi.anore(log, Rebex.LogLevel.Verbose, "TLS", apdrl.kmceu("Sending TLS packet ({0}):", sfwow.mpjfl(request.spltf)), request.evhku);
            switch (request.spltf) {
                case hdzqm.afctr: {
                    fgfsd<object> content = request.bjute;
                    vrbsy alert = (content.uvcmb(null) as vrbsy);
                    if ((alert != null)) {
                        zjooi.fpoxs(log, Rebex.LogLevel.Verbose, "TLS", "Sending {0}.", alert);
                    }
                    return;
                }
                case hdzqm.qesab: {
                    fgfsd<object> content = request.bjute;
                    mqlce handshake = (content.uvcmb(null) as mqlce);
                    if ((handshake != null)) {
                        zjooi.fpoxs(log, Rebex.LogLevel.Verbose, "TLS", "Sending {0}.", handshake.scylc.ToString());
                    }
                    return;
                }
            }
        }
    }
}
namespace jalleza {
    using System;
    
    /// <summary>
    /// Checks decoded messages against handshake progress and against the previously seen message.
    /// </summary>
    internal static class qhntx {
        
        public const string jewxv = "ChangeCipherSpec record is not allowed.";
        
        public const string uajup = "Handshake messages must not be interleaved with other record types.";
        
        public const string dayqm = "Application data record is not allowed.Reason: Handshake is not completed or/and application data are not protected.";
        
        /// <summary>
        /// The validators are cached as static delegates so the chain in reqil allocates no new
        /// delegate for each record.
        /// </summary>
        private static readonly System.Func<mffrb, System.Func<System.Threading.Tasks.Task>, skwur<mffrb>> applicationDataValidator = new System.Func<mffrb, System.Func<System.Threading.Tasks.Task>, skwur<mffrb>>(qhntx.ValidateApplicationData);
        
        private static readonly System.Func<mffrb, System.Func<System.Threading.Tasks.Task>, skwur<mffrb>> changeCipherSpecValidator = new System.Func<mffrb, System.Func<System.Threading.Tasks.Task>, skwur<mffrb>>(qhntx.ValidateChangeCipherSpec);
        
        private static readonly System.Func<mffrb, mffrb, skwur<mffrb>> interleavingValidator = new System.Func<mffrb, mffrb, skwur<mffrb>>(qhntx.ValidateNotInterleaved);
        
        /// <summary>
        /// Only wnhft messages are checked; they pass only when the handshake task has completed
        /// and ihexs is true.
        /// </summary>
        private static skwur<mffrb> ValidateApplicationData(mffrb message, System.Func<System.Threading.Tasks.Task> handshakeTaskFunc) {
            // The handshake task is fetched before the type check, so handshakeTaskFunc runs for
            // every message.
            System.Threading.Tasks.Task handshakeTask = handshakeTaskFunc.Invoke();
            if ((message.olktc != hdzqm.wnhft)) {
                return ((skwur<mffrb>)(message));
            }
            if ((handshakeTask.IsCompleted 
                        && message.ihexs.Value)) {
                return ((skwur<mffrb>)(message));
            }
            return ((skwur<mffrb>)(zmviz.kdgzv("RecordValidatorNode/propagationOfTheAppDataAllowed  - Application data record is not allowed.Reason: Handshake is not completed or/and application data are not protected.")));
        }
        
        /// <summary>
        /// vmfpz messages are rejected when ihexs is true or the handshake has completed; they pass
        /// only when neither holds.
        /// </summary>
        private static skwur<mffrb> ValidateChangeCipherSpec(mffrb message, System.Func<System.Threading.Tasks.Task> handshakeTaskFunc) {
            System.Threading.Tasks.Task handshakeTask = handshakeTaskFunc.Invoke();
            if ((message.olktc != hdzqm.vmfpz)) {
                return ((skwur<mffrb>)(message));
            }
            bool? isProtected = message.ihexs;
            if ((isProtected.Value 
                        || handshakeTask.IsCompleted)) {
                return ((skwur<mffrb>)(zmviz.kdgzv("RecordValidatorNode/changeCipherSpecDataAllowed - ChangeCipherSpec record is not allowed.")));
            }
            return ((skwur<mffrb>)(message));
        }
        
        /// <summary>
        /// After a lastMessage whose riotw is set, only a qesab message may follow; with no
        /// previous message, anything passes.
        /// </summary>
        private static skwur<mffrb> ValidateNotInterleaved(mffrb message, mffrb lastMessage) {
            if (((lastMessage != null) 
                        && (lastMessage.riotw 
                        && (message.olktc != hdzqm.qesab)))) {
                return ((skwur<mffrb>)(zmviz.kdgzv("RecordValidatorNode/isNotHandshakeRecordInterleavedWithOtherProtocolRecord - Handshake messages must not be interleaved with other record types.")));
            }
            return ((skwur<mffrb>)(message));
        }
        
        /// <summary>
        /// Returns a delegate that runs the three validators in order over each record and keeps
        /// the record's message as the next lastMessage.
        /// </summary>
        public static System.Func<skwur<mffrb>, mffrb, oexfb, eejhj<mffrb, skwur<mffrb>>> reqil(System.Func<System.Threading.Tasks.Task> handshakeTaskFunc) {
            if ((handshakeTaskFunc == null)) {
                throw new System.ArgumentNullException("handshakeTaskFunc");
            }
            System.Func<skwur<mffrb>, mffrb, oexfb, eejhj<mffrb, skwur<mffrb>>> result = delegate (skwur<mffrb> record, mffrb lastMessage, oexfb asyncOperation) {
                // A record with pjqil set is returned unchanged, and lastMessage stays the same.
                if (record.pjqil) {
                    return czczk.nddlz<skwur<mffrb>, mffrb>(lastMessage, record);
                }
                // The order is application data, then ChangeCipherSpec, then interleaving; each
                // later validator is reached through rgntq.whpga.
                skwur<mffrb> source = rgntq.whpga<mffrb, mffrb, mffrb>(rgntq.whpga<mffrb, System.Func<System.Threading.Tasks.Task>, mffrb>(qhntx.applicationDataValidator.Invoke(record.sxdnw, handshakeTaskFunc), qhntx.changeCipherSpecValidator, handshakeTaskFunc), qhntx.interleavingValidator, lastMessage);
                // The new state is the record's message even when a validator rejected it.
                return czczk.nddlz<skwur<mffrb>, mffrb>(record.sxdnw, source);
            };
            return result;
        }
        
        /// <summary>
        /// Error results give true; for messages, true only when oqult equals fqxte.etinj.
        /// </summary>
        public static bool slopu(skwur<mffrb> source, oexfb asyncOperation) {
            return source.gfthy<bool>(delegate (zmviz error) {
                return true;
            }, delegate (mffrb state) {
                return (state.oqult == fqxte.etinj);
            });
        }
    }
}
namespace jalleza {
    using System;
    
    internal static class snmbu {
        
        /// <summary>
        /// Returns wvuwn only when the request's wfajq.xqtlu is set and channelSettings.dworq
        /// equals aktmr.nlzsv; every other case gives ymvhp.
        /// </summary>
        public static qirzk xigmz(this tktzh sendDataRequest, rkzcv channelSettings) {
            if ((sendDataRequest == null)) {
                throw new System.ArgumentNullException("sendDataRequest");
            }
            if ((sendDataRequest.wfajq.xqtlu 
                        && (channelSettings.dworq == aktmr.nlzsv))) {
                return qirzk.wvuwn;
            }
            return qirzk.ymvhp;
        }
    }
}
