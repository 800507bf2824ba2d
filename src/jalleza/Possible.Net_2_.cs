/*
 * Stores a fixed set of delegates whose parameter and return types line up into a receive chain:
 * raw bytes from an ibywh request, then mffrb records, then scqns handshake messages, then vzbal
 * outgoing messages. Side branches turn alerts, handshake output and application data into stkty
 * results and handle errors on them. Most nodes take an input and a state value and return an
 * eejhj whose first type argument is that state's type. Nothing here invokes a node; the
 * constructor assigns every one, and all setters are private, so the wiring cannot change once
 * built.
 */
using System;
using System.Threading.Tasks;

namespace jalleza {
    /// <summary>
    /// Holds the nodes of the TLS record processing workflow and its state.
    /// </summary>
    internal class egvvd {
        /// <summary>
        /// The log instance.
        /// </summary>
        private ntgic _log;
        public ntgic xdkaj {
            get {
                return _log;
            }
            private set {
                _log = value;
            }
        }
        /// <summary>
        /// Receive raw data node.
        /// </summary>
        private Func<ibywh,rdlnn.ccluq,oexfb,Task<eejhj<rdlnn.ccluq,skwur<holxl<byte >>>>> _receiveRawDataNode;
        /// <summary>
        /// Head of the chain: its skwur&lt;holxl&lt;byte&gt;&gt; output unwraps to the
        /// holxl&lt;byte&gt; that wmdmg takes. It is one of three nodes returning a Task, with
        /// kdafg and augri; the others return their result directly.
        /// </summary>
        public Func < ibywh , rdlnn.ccluq , oexfb , Task < eejhj < rdlnn.ccluq , skwur <holxl < byte > > >> > tlejs {
            get {
                return _receiveRawDataNode;
            }
            private set {
                _receiveRawDataNode = value;
            }
        }
        /// <summary>
        /// Its skwur&lt;mffrb&gt; output is exactly the first parameter type of both zjsnd and
        /// hazju, so deserialized records can go either to validation or to alert handling.
        /// </summary>
        private Func<holxl<byte>,qqlql.qebvr,oexfb,eejhj<qqlql.qebvr,skwur<mffrb>>> _recordDeserializerNode;
        public Func < holxl < byte > , qqlql.qebvr , oexfb , eejhj < qqlql.qebvr , skwur < mffrb > > > wmdmg {
            get {
                return _recordDeserializerNode;
            }
            private set {
                _recordDeserializerNode = value;
            }
        }
        /// <summary>
        /// Unlike the other stateful nodes, its state type is mffrb, the same type as the records
        /// it checks, and it takes the whole skwur&lt;mffrb&gt; instead of a single record.
        /// </summary>
        private Func<skwur<mffrb>,mffrb,oexfb,eejhj<mffrb,skwur<mffrb>>> _fullRecordValidatorNode;
        public Func < skwur < mffrb > , mffrb , oexfb , eejhj < mffrb , skwur < mffrb > > > zjsnd {
            get {
                return _fullRecordValidatorNode;
            }
            private set {
                _fullRecordValidatorNode = value;
            }
        }
        /// <summary>
        /// Takes one mffrb at a time; its lsome&lt;scqns&gt; state has the type of ggfha.cltmk, so
        /// vbhhm can carry that state between calls.
        /// </summary>
        private Func<mffrb,lsome<scqns>,oexfb,eejhj<lsome<scqns>,skwur<scqns>>> _handshakeDeserializerNode;
        public Func < mffrb , lsome < scqns > , oexfb , eejhj < lsome < scqns > , skwur < scqns > > > yggzb {
            get {
                return _handshakeDeserializerNode;
            }
            private set {
                _handshakeDeserializerNode = value;
            }
        }
        /// <summary>
        /// One of three nodes without an oexfb argument, with wfubi and hazju. Its eikrv state has
        /// the type of ggfha.jfsme, the only member ggfha.Dispose releases.
        /// </summary>
        private Func<scqns,eikrv,eejhj<eikrv,skwur<vzbal>>> _processHandshakeMessageNode;
        public Func < scqns , eikrv , eejhj < eikrv , skwur < vzbal > > > kkasm {
            get {
                return _processHandshakeMessageNode;
            }
            private set {
                _processHandshakeMessageNode = value;
            }
        }
        /// <summary>
        /// Consumes a single vzbal of the kind kkasm emits, under fwyox.dntsz state matching
        /// ggfha.uhzfz, and yields skwur&lt;vzbal&gt;, the input type of soctv.
        /// </summary>
        private Func<vzbal,fwyox.dntsz,eejhj<fwyox.dntsz,skwur<vzbal>>> _handshakeSendMessageNode;
        public Func < vzbal , fwyox.dntsz , eejhj < fwyox.dntsz , skwur < vzbal > > > wfubi {
            get {
                return _handshakeSendMessageNode;
            }
            private set {
                _handshakeSendMessageNode = value;
            }
        }
        /// <summary>
        /// Accepts the skwur&lt;stkty&gt; that caioz, mxupa and wkani each produce; its vzkem state
        /// type is shared by all result, error and downgrade nodes.
        /// </summary>
        private Func<skwur<stkty>,vzkem,oexfb,Task<eejhj<vzkem,skwur<stkty>>>> _processReceiveErrorNode;
        public Func < skwur < stkty > , vzkem, oexfb , Task < eejhj < vzkem , skwur < stkty > > > > kdafg {
            get {
                return _processReceiveErrorNode;
            }
            private set {
                _processReceiveErrorNode = value;
            }
        }
        /// <summary>
        /// The only node with neither a state nor an oexfb parameter: a plain mapping from
        /// skwur&lt;mffrb&gt; to skwur&lt;vrbsy&gt;, whose output type is the input of augri.
        /// </summary>
        private Func<skwur<mffrb>,skwur<vrbsy>> _processAlertNode;
        public Func < skwur < mffrb > , skwur < vrbsy > > hazju {
            get {
                return _processAlertNode;
            }
            private set {
                _processAlertNode = value;
            }
        }
        /// <summary>
        /// Returns skwur&lt;vrbsy&gt;, so each vrbsy it yields has the single-item input type of
        /// caioz.
        /// </summary>
        private Func<skwur<vrbsy>,vzkem,oexfb,Task<eejhj<vzkem,skwur<vrbsy>>>> _processAlertErrorNode;
        public Func < skwur < vrbsy > , vzkem, oexfb , Task < eejhj < vzkem , skwur < vrbsy > > > > augri {
            get {
                return _processAlertErrorNode;
            }
            private set {
                _processAlertErrorNode = value;
            }
        }
        /// <summary>
        /// caioz, mxupa and wkani differ only in input type, taking vrbsy, vzbal and mffrb
        /// respectively; all three produce skwur&lt;stkty&gt; under vzkem state.
        /// </summary>
        private Func<vrbsy,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> _createDataReceivedMessageFromAlertNode;
        public Func < vrbsy , vzkem, oexfb , eejhj < vzkem , skwur < stkty > > > caioz {
            get {
                return _createDataReceivedMessageFromAlertNode;
            }
            private set {
                _createDataReceivedMessageFromAlertNode = value;
            }
        }
        private Func<vzbal,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> _createDataReceivedMessageFromHandshakeNode;
        public Func < vzbal , vzkem, oexfb , eejhj < vzkem , skwur < stkty > > > mxupa {
            get {
                return _createDataReceivedMessageFromHandshakeNode;
            }
            private set {
                _createDataReceivedMessageFromHandshakeNode = value;
            }
        }
        private Func<mffrb,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> _createDataReceivedMessageFromAppDataNode;
        public Func < mffrb , vzkem, oexfb , eejhj < vzkem , skwur < stkty > > > wkani {
            get {
                return _createDataReceivedMessageFromAppDataNode;
            }
            private set {
                _createDataReceivedMessageFromAppDataNode = value;
            }
        }
        /// <summary>
        /// epojb and soctv mirror each other on the scqns and vzbal sides: each maps a skwur to the
        /// same skwur type, so either fits between two nodes without changing what flows on.
        /// </summary>
        private Func<skwur<scqns>,vzkem,oexfb,eejhj<vzkem,skwur<scqns>>> _tlsDowngradeNodeReceive;
        public Func < skwur < scqns > , vzkem, oexfb , eejhj < vzkem , skwur < scqns > > > epojb {
            get {
                return _tlsDowngradeNodeReceive;
            }
            private set {
                _tlsDowngradeNodeReceive = value;
            }
        }
        private Func<skwur<vzbal>,vzkem,oexfb,eejhj<vzkem,skwur<vzbal>>> _tlsDowngradeNodeSend;
        public Func < skwur < vzbal > , vzkem, oexfb , eejhj < vzkem , skwur < vzbal > > > soctv {
            get {
                return _tlsDowngradeNodeSend;
            }
            private set {
                _tlsDowngradeNodeSend = value;
            }
        }
        /// <summary>
        /// State of the record processing.
        /// </summary>
        private ggfha _processRecordState;
        /// <summary>
        /// Its cltmk, jfsme and uhzfz properties have the state types of yggzb, kkasm and wfubi
        /// respectively.
        /// </summary>
        public ggfha vbhhm {
            get {
                return _processRecordState;
            }
            private set {
                _processRecordState = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="egvvd"/> class.
        /// </summary>
        public egvvd(ntgic log, Func<ibywh,rdlnn.ccluq,oexfb,Task<eejhj<rdlnn.ccluq,skwur<holxl<byte>>>>> receiveRawDataNode, Func<holxl<byte>,qqlql.qebvr,oexfb,eejhj<qqlql.qebvr,skwur<mffrb>>> recordDeserializerNode, Func<skwur<mffrb>,mffrb,oexfb,eejhj<mffrb,skwur<mffrb>>> fullRecordValidatorNode, Func<mffrb,lsome<scqns>,oexfb,eejhj<lsome<scqns>,skwur<scqns>>> handshakeDeserializerNode, Func<scqns,eikrv,eejhj<eikrv,skwur<vzbal>>> processHandshakeMessageNode, Func<vzbal,fwyox.dntsz,eejhj<fwyox.dntsz,skwur<vzbal>>> handshakeSendMessageNode, Func<skwur<stkty>,vzkem, oexfb, Task < eejhj < vzkem , skwur < stkty >>>> processReceiveErrorNode, Func<skwur<mffrb>,skwur<vrbsy>> processAlertNode, Func<skwur<vrbsy>,vzkem, oexfb, Task < eejhj < vzkem , skwur < vrbsy >>>> processAlertErrorNode, Func<vrbsy,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> createDataReceivedMessageFromAlertNode, Func<vzbal,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> createDataReceivedMessageFromHandshakeNode, Func<mffrb,vzkem,oexfb,eejhj<vzkem,skwur<stkty>>> createDataReceivedMessageFromAppDataNode, Func<skwur<scqns>,vzkem,oexfb,eejhj<vzkem,skwur<scqns>>> tlsDowngradeNodeReceive, Func<skwur<vzbal>,vzkem,oexfb,eejhj<vzkem,skwur<vzbal>>> tlsDowngradeNodeSend, ggfha processRecordState) {
            // Arguments are stored exactly as given, with no null checks, so a null node simply
            // stays null in its property.
            this.xdkaj = log;
            this.tlejs = receiveRawDataNode;
            this.wmdmg = recordDeserializerNode;
            this.zjsnd = fullRecordValidatorNode;
            this.yggzb = handshakeDeserializerNode;
            this.kkasm = processHandshakeMessageNode;
            this.wfubi = handshakeSendMessageNode;
            this.kdafg = processReceiveErrorNode;
            this.hazju = processAlertNode;
            this.augri = processAlertErrorNode;
            this.caioz = createDataReceivedMessageFromAlertNode;
            this.mxupa = createDataReceivedMessageFromHandshakeNode;
            this.wkani = createDataReceivedMessageFromAppDataNode;
            this.epojb = tlsDowngradeNodeReceive;
            this.soctv = tlsDowngradeNodeSend;
            this.vbhhm = processRecordState;
        }
    }
}
