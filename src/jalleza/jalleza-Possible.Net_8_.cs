/*
 * Carries one piece of outgoing data through the send workflow together with key-schedule details.
 * bpyiz does all initialization, both for the public constructor and for empty instances from
 * mmbbs: it resets the mark, copies cipher state and key kind out of the key schedule when one is
 * present, and otherwise falls back to qpudl and nqxuc.jgham. tnymf attaches the bytes to send and
 * kasmj marks the schedule. eyazb then handles the schedule, disposes qesab content and passes
 * dvmxc to tyybr.fznsq, in that order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza {
    /// <summary>
    /// Represents the object which is passed through data processing workflow for sending.
    /// </summary>
    internal class tktzh:mhmqw,xaedt,stkty{
        /// <summary>
        /// The key schedule.
        /// </summary>
        private fgfsd<jzczg>_keySchedule;
        private wqimj<tktzh> _pool;
        /// <summary>
        /// Set by <see cref="kasmj"/>; the key schedule is then passed through kxncr before it is disposed.
        /// </summary>
        private volatile bool _marked;
        private fgfsd<nuecu>_cipherState;
        private qplft _keyKind;
        private holxl<byte>_data;
        private wehkf _sendDataInfo;
        /// <summary>
        /// Initializes a new instance of the <see cref="tktzh"/> class.
        /// </summary>
        public tktzh(wehkf sendDataInfo, int connectionId, long requestId, fgfsd<jzczg> keySchedule, ecutt<int> tcs, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeoutInMs) : base(upuqb.ifdoz, sendDataInfo.wrmjc,tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeoutInMs) {
            bpyiz(sendDataInfo, connectionId, requestId, keySchedule, tcs, cancellationToken, dataFlowCts, timeoutInMs, null);
        }
        protected tktzh() {
        }
        /// <summary>
        /// The content type of the data to send.
        /// </summary>
        public hdzqm spltf {
            get {
                return _sendDataInfo.ukqll;
            }
        }
        /// <summary>
        /// The content of the data to send.
        /// </summary>
        public fgfsd<object> bjute {
            get {
                return wfajq.ehzio;
            }
        }
        public fgfsd<nuecu> bupsw {
            get {
                return _cipherState;
            }
            private set {
                _cipherState=value;
            }
        }
        public qplft kyukb {
            get {
                return _keyKind;
            }
            private set {
                _keyKind=value;
            }
        }
        /// <summary>
        /// The data to pass directly.
        /// </summary>
        public holxl<byte> dvmxc {
            get {
                return _data;
            }
            private set {
                _data=value;
            }
        }
        public wehkf wfajq {
            get {
                return _sendDataInfo;
            }
            private set {
                _sendDataInfo=value;
            }
        }

        public virtual void qjxzj() {
            // Nothing is disposed when wvusl is set on the optional schedule or when the schedule
            // itself reports gntcv.
            if(_keySchedule.wvusl)return;
            
            var schedule=_keySchedule.iwipu();
            if(schedule.gntcv)return;
            if(_marked)
                schedule=schedule.kxncr();
            // When marked, Dispose is called on what kxncr returns, not on the original reference.
            schedule.Dispose();
        }

        /// <summary>
        /// Overwrites any data attached before and returns the same instance, so the call can be
        /// chained.
        /// </summary>
        public virtual tktzh tnymf( holxl<byte> data ) {
            dvmxc=data;
            return this;
        }

        public virtual void kasmj() {
            _marked=true;
        }
        public void bpyiz(wehkf sendDataInfo, int connectionId, long requestId, fgfsd<jzczg> keySchedule, ecutt<int> tcs, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeoutInMs, wqimj<tktzh> pool) {
            cbcbq(upuqb.ifdoz, sendDataInfo.wrmjc,tcs,connectionId,requestId,cancellationToken,dataFlowCts,timeoutInMs);
            if((sendDataInfo==null?0:1)==0)
                throw new System.ArgumentNullException("sendDataInfo");
            _sendDataInfo=sendDataInfo;
            _keySchedule=keySchedule;
            // With a schedule, bupsw and kyukb take its leygb and blolu; without one they get
            // qpudl and nqxuc.jgham.
            if(keySchedule.hzeyb) {
                var schedule=keySchedule.iwipu();
                _cipherState=schedule.leygb;
                _keyKind=schedule.blolu;
            } else {
                _cipherState = fgfsd<nuecu>.qpudl;
                _keyKind=nqxuc.jgham;
            }
            // Cleared on every initialization, so a mark left from an earlier use cannot make
            // qjxzj call kxncr.
            _marked=false;
            _pool=pool;
        }

        protected override void eyazb() {
            // qjxzj runs before the bcodt.xnjlk check, so the key schedule is handled even when
            // the rest of the cleanup is skipped; gvlub runs only past that check.
            qjxzj();
			if(!bcodt.xnjlk)return;
            // The content is disposed only when the type is qesab and content is present; dvmxc
            // goes to tyybr.fznsq whatever the type.
            if(spltf==hdzqm.qesab)
            if(bjute.hzeyb)
            (bjute.iwipu() as mqlce).Dispose();
            tyybr.fznsq(dvmxc);
            gvlub();
        }

        protected override void wikbq() {
            // Only the attached bytes are reset to holxl<byte>.oyfgx; key schedule, content and
            // mark stay as they were.
            dvmxc = holxl<byte>.oyfgx;
        }

        Task stkty.rfcuf (wlqon visitor) {
            return visitor.hkvve(this);
        }

        tktzh xaedt.vfrek { get { return this; } }
        int xaedt.rzypu {
            get {
                return evhku.enwcm;
            }
        }

        /// <summary>
        /// Returns an instance with all fields unset; spltf and bjute fail until bpyiz supplies
        /// _sendDataInfo.
        /// </summary>
        public static tktzh mmbbs() {
            return new tktzh();
        }
    }
}
