using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace jalleza {
    ///<summary>
    /// The object which is passed through data processing workflow.
    ///</summary>
    internal class ibywh:mhmqw,qqyed,stkty {
		/// <summary>
        ///Default capacity of the record collection.
        ///</summary>
        private const int DefaultCapacity=8;
		/// <summary>
        ///Records collected for this request.
        ///</summary>
        private List<mffrb> _records;
		public IEnumerable<mffrb> ocjwe { get { return _records; } }
		/// <summary>
        ///Number of collected records.
        ///</summary>
        public int epabs {get{return _records.Count;}}
		/// <summary>
        ///Returns true when there are records and every record's <see cref="mffrb.oqult"/> is <see cref="fqxte.kbfis"/>, otherwise false.
        ///</summary>
        public bool mrdgf {get{return _records.Count!=0 && _records.All(p=>p.oqult==fqxte.kbfis);}}
		/// <summary>
        ///Indicates whether any record holds data whose length is greater than 0.
        ///</summary>
        public bool razcl {get{return _records.Any(p=>p.wscro.enwcm>0 || p.swvzl.enwcm>0);}}
        /// <summary>
        /// Empty, with kind nqxuc.jgham, when no key schedule is given.
        /// </summary>
        public fgfsd<uoflm> jpbmp {get;private set;}
        public vytan qkzqc {get;private set;}
        /// <summary>
        /// Optional override of a limit; nytwa treats null, zero or negative as unset.
        /// </summary>
        public Nullable<int> glmtw {get;set;}
		/// <summary>
        /// Indicates whether the previous request ended with an incomplete fragment.
        ///</summary>
        private bool _previousRequestHasFragment;
        private wqimj<ibywh> _pool;
        private List<vzbal> _messages;
        ///<summary>
        /// Initializes a new instance of the <see cref="ibywh"/> class.
        ///</summary>
        ///<param name="requestBuffer">Request data.</param>
        ///<param name="connectionId">Id of Tls connection.</param>
        ///<param name="requestId">Id of the specified request.</param>
        ///<param name="dataKeySchedule">The key schedule.</param>
        ///<param name="tcs">The completion source of the request.</param>
        ///<param name="cancellationToken">The cancellation token.</param>
        ///<param name="dataFlowCts">The <see cref="CancellationTokenSource"/> instance.</param>
        ///<param name="timeOutInMs">The number of milliseconds of timeout.</param>
        ///<param name="previousRequestHasFragment">Indicates whether the previous request ended with an incomplete fragment.</param>
        public ibywh(holxl<byte> requestBuffer, int connectionId, long requestId, fgfsd<jzczg> dataKeySchedule, ecutt<int> tcs, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeOutInMs, bool previousRequestHasFragment) : base(upuqb.ptjhu, requestBuffer,tcs, connectionId, requestId, cancellationToken, dataFlowCts, timeOutInMs) {
            aozxy(requestBuffer, connectionId, requestId, dataKeySchedule, tcs, cancellationToken, dataFlowCts, timeOutInMs, previousRequestHasFragment, null);
        }
        ///<summary>
        ///Parameterless constructor.
        ///</summary>
        protected ibywh() {}
        /// <summary>
        /// Indicates whether the key schedule of the request is a handshake key schedule.
        /// </summary>
        public bool nvnoy {
            get;private set;
        }
        public void rzaws(mffrb record) {
            _records.Add(record);
        }
        /// <summary>
        /// Returns glmtw only when it is positive, otherwise defaultValue; for example null, 0 or
        /// -3 with default 16 give 16, and 5 gives 5.
        /// </summary>
        public int nytwa(int defaultValue) {
            var result = glmtw ?? defaultValue;
            result = (glmtw != null && glmtw <= 0) ? defaultValue : result;
            return result;
        }
        /// <summary>
        /// Must run before every use of a pooled instance; the lists are cleared rather than
        /// replaced so their storage is reused, and glmtw is cleared so an earlier override does
        /// not carry over.
        /// </summary>
        public void aozxy(holxl<byte> requestBuffer, int connectionId, long requestId, fgfsd<jzczg> dataKeySchedule, ecutt<int> tcs, CancellationToken cancellationToken, CancellationTokenSource dataFlowCts, int timeOutInMs, bool previousRequestHasFragment, wqimj<ibywh> pool) {
            cbcbq(upuqb.ptjhu,requestBuffer,tcs,connectionId,requestId,cancellationToken,dataFlowCts,timeOutInMs);
            if((dataKeySchedule.hzeyb)) {
                var schedule = dataKeySchedule.iwipu();
                jpbmp = schedule.jryrm;
                qkzqc = schedule.blolu;
                // True only when dtixl is aktmr.eckpp and the schedule type is Handshake or
                // HandshakeLimited.
                nvnoy=schedule.dtixl==aktmr.eckpp && (schedule.mzpzj==Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.Handshake || schedule.mzpzj==Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType.HandshakeLimited);
            } else {
                jpbmp=fgfsd<uoflm>.qpudl;
                qkzqc=nqxuc.jgham;
                nvnoy=false;
            }
            if(_records!=null) {
                _records.Clear();
            } else {
                _records=new List<mffrb>(8);
            }
            if(_messages!=null) {
                _messages.Clear();
            } else {
                _messages=new List<vzbal>(8);
            }
            glmtw=null;
            _previousRequestHasFragment=previousRequestHasFragment;
            _pool =pool;
        }
        public static ibywh ixrne() {
            return new ibywh();
        }
        /// <summary>
        /// Clears the collected records and messages.
        ///</summary>
        protected override void wikbq() {
            _records.Clear();
            _messages.Clear();
        }

        /// <summary>
        /// Always reaches gvlub through finally, even on the early returns. The buffer is passed to
        /// fznsq only when there is exactly one record, not all records have status kbfis, and its
        /// content type is not qesab.
        /// </summary>
        protected override void eyazb() {
            try{
                if (!bcodt.xnjlk)
                    return ;
                var count=epabs;
                if(mrdgf || count==0)
                    return ;

                var first=_records.First();
                if(count!=1 || first.olktc==hdzqm.qesab)
                    return ;

                tyybr.fznsq(first.swvzl);
            }finally{
                gvlub();
            }
        }
		Task stkty.rfcuf(wlqon visitor) {
            return visitor.pgwqv(this);
        }
		mhmqw qqyed.byhop  { get { return this; } }
		/// <summary>
		/// With no records this reports hdzqm.bevxn.
		/// </summary>
		hdzqm qqyed.tsaec { get { 
            var last= _records.LastOrDefault();
            return last!=null?last.olktc:hdzqm.bevxn;
        } }
		ibywh qqyed.bbepb  { get { return this; } }
		bool qqyed.aghlb  { get { return mrdgf; } }
        /// <summary>
        /// Throws when there are no records. Gives the last record's dumsa only when it has content
        /// type wnhft and status other than kbfis, otherwise an empty buffer.
        /// </summary>
        public holxl<byte> alcna { get {
            
            var last=_records.Last();
            return last.olktc!=hdzqm.wnhft?holxl<byte>.oyfgx:last.oqult!=fqxte.kbfis?last.dumsa:holxl<byte>.oyfgx;
        } }
		List<vzbal> qqyed.qpjvo  { get { return _messages; } }
		/// <summary>
		/// With no records the answer comes from the previous request, so a fragment left open
		/// earlier still counts.
		/// </summary>
		public bool amamm { 
            get {
                if(_records.Count==0)return _previousRequestHasFragment;
                var fragment=_records[_records.Count-1].wscro;
                return !fragment.ljzfm;
            }
        }
    }
}
