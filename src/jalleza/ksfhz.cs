/*
 * Holds the per-step state of a handshake connection; concrete states derive from this abstract
 * class. A state built from a predecessor shares the predecessor's kbwqh object, so every state in
 * one chain sees the same recorded messages, key schedules, certificate chains, state stack and
 * cached context. Incoming messages enter through the public per-type methods, which pass them to
 * protected virtual handlers that subclasses override. xxarm feeds message bytes into the hash
 * service until pzpez reaches 2, and once igjka has cleared qybhx it also keeps each message in
 * the shared list. Disposing any state releases these shared resources, and with them the copy the
 * other states in the chain still point to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Rebex;
using Rebex.Net.Tls13.CryptoServices.KeySchedule;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace jalleza
{
    /// <summary>
    /// Equality and hashing use only the state id and the connection id, never the shared contents.
    /// </summary>
    internal abstract class ksfhz
        : eikrv, IDisposable, IEquatable<ksfhz>
    {
        #region [ Fields ]

        /// <summary>
        /// Limits xydkc to replaying up to and including the second xuoxi message;
        /// IsTranscriptComplete tests the same value as the literal 2, so the two must change
        /// together.
        /// </summary>
        private const int MaxHelloCount = 2;

        private readonly aktmr role;
        private readonly hppih stateFactory;
        private readonly tzkix serializer;
        private readonly xhpwh currentStateId;
        /// <summary>
        /// Makes Dispose run its work only once and silences mzklp once set.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Kept per instance, but the chaining constructor copies it from the previous state, so
        /// states in a chain start with the same hash service object.
        /// </summary>
        private fgfsd<wdfra> hashServiceOption;
        /// <summary>
        /// Emptied by ClearStateStack even though the shared stack is cleared for every chained
        /// state.
        /// </summary>
        private fgfsd<eikrv> previousStateOption;
        /// <summary>
        /// gzecf accepts a new value only while this holds -1.
        /// </summary>
        private long connectionId;
        /// <summary>
        /// The same object reference for every state built through the chaining constructor; writes
        /// made through one state are seen by all of them.
        /// </summary>
        private readonly kbwqh sharedState;
        #endregion [ Fields ]

        #region [ .ctors       ]

        /// <summary>
        /// Copies role, hash service and connection id from previousState and passes it on so that
        /// its shared state is reused. A null previousState fails with NullReferenceException while
        /// its members are read, before the argument checks run.
        /// </summary>
        protected ksfhz(hppih handshakeConnectionStateFactory, tzkix messageSerializer, ksfhz previousState,
            xhpwh currentStateId)
            : this(handshakeConnectionStateFactory, messageSerializer, previousState.gepoz, currentStateId,
                   previousState.fgzht, previousState.gzecf,
                   previousState)
        {
        }

        /// <summary>
        /// Rejects null collaborators, the aktmr.aarct role and the xhpwh.ubrzv state id; all other
        /// values are accepted unchecked.
        /// </summary>
        private ksfhz(hppih handshakeConnectionStateFactory, tzkix messageSerializer, aktmr endPointRole,
            xhpwh stateId, fgfsd<wdfra> hashService, long tlsConnectionId, fgfsd<ksfhz> previousState)
        {
            if (handshakeConnectionStateFactory == null)
            {
                throw new ArgumentNullException("handshakeConnectionStateFactory");
            }
            if (messageSerializer == null)
            {
                throw new ArgumentNullException("messageSerializer");
            }
            if (endPointRole == aktmr.aarct)
            {
                throw new ArgumentException("endPointRole");
            }
            if (stateId == xhpwh.ubrzv)
            {
                throw new ArgumentException("state");
            }
            this.stateFactory = handshakeConnectionStateFactory;
            this.serializer = messageSerializer;
            this.role = endPointRole;
            this.currentStateId = stateId;
            this.hashServiceOption = hashService;
            this.connectionId = tlsConnectionId;
            // With a predecessor, nothing is allocated: the new state links back to it and reuses
            // its shared state.
            if (previousState.hzeyb)
            {
                ksfhz prevConnectionState;
                prevConnectionState = previousState.iwipu();
                this.previousStateOption = prevConnectionState;
                this.sharedState = prevConnectionState.sharedState;
            }
            else
            {
                // Without a predecessor, this state starts a new chain with empty collections and
                // empty options.
                this.sharedState = new kbwqh
                {
                    khxpa = new List<kallr>()
                };
                this.previousStateOption = nlaop.dwdzr<eikrv>();
                this.sharedState.jeiti = new Stack<eikrv>();
                this.sharedState.qkcjv = default(fgfsd<jzczg>);
                this.sharedState.pzpez = 0;
                this.sharedState.dcziu = new Dictionary<KeyScheduleType, jzczg>();
                this.sharedState.ldsdc = new eqwrb<xbkqe>();
                this.sharedState.ratsg = fgfsd<rhysd>.qpudl;
                this.sharedState.qwpml = fgfsd<CertificateChain>.qpudl;
                this.sharedState.jupxj = fgfsd<CertificateChain>.qpudl;
                // Starts true, so xxarm neither records messages into khxpa nor fills the hello
                // and zttkw slots until igjka sets it false.
                this.sharedState.qybhx = true;
                this.sharedState.imwjt = null;
                this.sharedState.xddln = null;
                this.sharedState.dnsoo = fgfsd<pyipi>.qpudl;
                this.sharedState.xyqpa = fgfsd<pyipi>.qpudl;
                this.sharedState.tprvu = fgfsd<gqjyg>.qpudl;
                this.sharedState.sorjz = fgfsd<gqjyg>.qpudl;
                this.sharedState.uzspx = default(int?);
            }
        }

        protected ksfhz(hppih handshakeConnectionStateFactory, tzkix messageSerializer, aktmr endPointRole,
            xhpwh stateId, long tlsConnectionId, fgfsd<wdfra> hashService)
            : this(handshakeConnectionStateFactory, messageSerializer, endPointRole, stateId, hashService, tlsConnectionId,
                   fgfsd<ksfhz>.qpudl)
        {
        }

        #endregion [ .ctors       ]

        #region [ Properties    ]

        public fgfsd<wdfra> fgzht
        {
            get { return this.hashServiceOption; }
            // The setter replays the messages returned by xydkc into the new hash service before
            // storing it, so a service assigned late still covers the recorded transcript. value
            // must hold a service, because iwipu is called on it unconditionally.
            protected set
            {
                wdfra hashSvc;
                hashSvc = value.iwipu();
                // Enumerating xydkc to its end also rewrites sharedState.pzpez as a side effect.
                foreach (scqns f in this.xydkc())
                {
                    hashSvc.yciyt(f.yfsbo);
                }

                this.hashServiceOption = value;
            }
        }

        /// <summary>
        /// Falls back to qjwnk.chemp while the shared value is null; Dispose nulls it, so after any
        /// chained state is disposed every state returns the fallback.
        /// </summary>
        public ntgic erbbf
        {
            get
            {
                ntgic local;
                if (sharedState.aqjjw == null)
                {
                    local = qjwnk.chemp;
                }
                else
                {
                    local = sharedState.aqjjw;
                }
                return local;
            }
            internal set { this.sharedState.aqjjw = value; }
        }

        /// <summary>
        /// These properties are pass-throughs into the shared state, so a value set through one
        /// state is visible from every state in the chain.
        /// </summary>
        public eqwrb<xbkqe> cygyy
        {
            get { return this.fsdtl.ldsdc; }
        }

        public gwnlf vluoq
        {
            get { return this.fsdtl.xddln; }
            set { this.fsdtl.xddln = value; }
        }

        /// <summary>
        /// Holds the first diwkx message xxarm recorded, while kvape holds the latest: after diwkx
        /// messages A then B, tjbsx is A and kvape is B.
        /// </summary>
        public fgfsd<pyipi> tjbsx
        {
            get { return this.fsdtl.dnsoo; }
        }

        public fgfsd<pyipi> kvape
        {
            get { return this.fsdtl.xyqpa; }
        }

        /// <summary>
        /// tnksm and bnweq hold the last zttkw message, split by its fdczg flag: false goes to
        /// tnksm, true goes to bnweq.
        /// </summary>
        public fgfsd<gqjyg> tnksm
        {
            get { return this.fsdtl.tprvu; }
        }

        public fgfsd<gqjyg> bnweq
        {
            get { return this.fsdtl.sorjz; }
        }

        protected hppih idbww
        {
            get { return this.stateFactory; }
        }

        /// <summary>
        /// xddln starts null and is set only through vluoq, so vluoq must be assigned before this
        /// is read.
        /// </summary>
        protected bool psytg
        {
            get { return this.fsdtl.xddln.ielje; }
        }

        #endregion [ Properties    ]

        #region [ Methods       ]

        /// <summary>
        /// Every public per-type entry point follows this pattern. The null check sits outside the
        /// try, so ArgumentNullException reaches the caller. Any exception thrown by the virtual
        /// handler is turned into a result by zmviz.pkrhh instead of propagating.
        /// </summary>
        public skwur<vzbal> nqhfb(asest p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.jblua(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> itohl(lxgoc p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.ljgog(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> nbxph(tjzop p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.tgdhk(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> bumvm(wucnn p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.xbjkq(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> iyjpl(ieowg p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.wjhuw(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> jdpqt(uiayr p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.vbahe(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> ugccd(gqjyg p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.snmqb(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> wmbxu(drkai p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.ujjup(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> nqhwi(fsdva p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.vcbcf(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> wuqrx(gsvff p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.mnkyb(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> ynzcq(pyipi p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.ejdof(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> zuagf(bfhtk p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.wmqna(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        /// <summary>
        /// The default sfnci handler is the only one that changes state without an override; the
        /// others build an error result or an empty pkrhh result.
        /// </summary>
        public skwur<vzbal> hfjfz(bkngm p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.sfnci(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> zkajd(vvose p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.gotdz(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        /// <summary>
        /// Routes to oxion, which pushes this state onto the shared stack before resolving the
        /// result.
        /// </summary>
        public skwur<vzbal> uauib(tgodw p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.oxion(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> exzyb(xitch p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.uhfed(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        public skwur<vzbal> cgbtq(lqyak p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("message");
            }
            try
            {
                return this.lugvq(p0);
            }
            catch (Exception ex)
            {
                return zmviz.pkrhh((fgfsd<Exception>)ex);
            }
        }

        /// <summary>
        /// Looks up the schedule of the given type in the shared dictionary through hpgxy.klroj;
        /// the dictionary is left unchanged.
        /// </summary>
        public virtual fgfsd<jzczg> dhbhp(KeyScheduleType p0)
        {
            return hpgxy.klroj(fsdtl.dcziu, p0);
        }

        /// <summary>
        /// Removes the entry without disposing it, so the caller owns the returned schedule.
        /// Removing a missing type leaves the dictionary as it was.
        /// </summary>
        public virtual fgfsd<jzczg> lfhhf(KeyScheduleType p0)
        {
            fgfsd<jzczg> keySchedule;
            keySchedule = this.dhbhp(p0);
            fsdtl.dcziu.Remove(p0);
            return keySchedule;
        }

        /// <summary>
        /// Disposes every stored schedule, empties the dictionary, then resets kjnwt.
        /// </summary>
        public void thnan()
        {
            foreach (KeyValuePair<KeyScheduleType, jzczg> entry in this.fsdtl.dcziu)
            {
                entry.Value.Dispose();
            }
            fsdtl.dcziu.Clear();
            // Goes through the kjnwt setter, which adds an entry only when the assigned option
            // holds a schedule.
            this.kjnwt = default(fgfsd<jzczg>);
        }

        /// <summary>
        /// Calling this again is a no-op. An exception from okgup is logged at Verbose level and
        /// not rethrown, and the finally block still marks the state as disposed.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            try
            {
                okgup(true);
            }
            catch (Exception vqdgg)
            {
                // Uses the same fallback logger as erbbf, because the shared one may already be
                // null.
                ntgic f = (sharedState.aqjjw == null) ? qjwnk.chemp : sharedState.aqjjw;
                zjooi.fpoxs(f, LogLevel.Verbose, "TLS", "HandshakeConnectionState - Exception while disposing: {0}", vqdgg);
            }
            finally
            {
                // Clears the logger in the shared state, so every chained state loses it.
                this.sharedState.aqjjw = null;
                this.disposed = true;
            }
        }

        /// <summary>
        /// Two states are equal when they are the same object or share both state id and connection
        /// id; runtime type is not compared here.
        /// </summary>
        public bool Equals(ksfhz other)
        {
            return (other != null) && (ReferenceEquals(this, other) || (((this.currentStateId == other.currentStateId) && (this.connectionId == other.connectionId))));
        }
        #endregion [ Methods       ]

        #region [ Protected part] 
        public override bool Equals(object obj)
        {
            // Unlike Equals(ksfhz), this also requires identical runtime types, so two different
            // subclasses with the same ids compare equal only through the typed overload.
            return (obj != null) && (((this == obj) || ((obj.GetType() == this.GetType()) && this.Equals((ksfhz)obj))));
        }

        public override int GetHashCode()
        {
            // Combines the same two fields Equals compares. Example: a state id converting to 3
            // and connection id 5 give 3*397 = 1191, and 1191 ^ 5 = 1186.
            return (((int)this.currentStateId * 397) ^ connectionId.GetHashCode());
        }

        public override string ToString()
        {
            return apdrl.kmceu("StateId: {0}", this.currentStateId);
        }

        /// <summary>
        /// Adds a message to the transcript and returns the same instance. Hashing and recording
        /// are gated separately: the first depends on the hello count, the second on qybhx.
        /// </summary>
        public virtual skwur<scqns> xxarm(scqns p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("handshakeMessage");
            }
            // clhaa messages are never hashed or counted, and once pzpez equals 2 no later message
            // is hashed or counted.
            if ((!p0.clhaa) && (!IsTranscriptComplete()))
            {
                if (hashServiceOption.hzeyb)
                {
                    hashServiceOption.iwipu().yciyt(p0.yfsbo);
                }

                // Counts xuoxi messages only when they are also hashed, so the count matches the
                // hashed transcript.
                if (bqrsw.xuoxi == p0.qtcjs.ydeyk)
                {
                    sharedState.pzpez = sharedState.pzpez + 1;
                }
            }
            // Recording starts only after igjka or ejxtl has cleared qybhx; before that, messages
            // are hashed but not stored.
            if (fsdtl.qybhx == false)
            {
                switch (p0.qtcjs.ydeyk)
                {
                    case bqrsw.diwkx:
                        pyipi hello;
                        hello = (pyipi)p0;
                        fsdtl.xyqpa = hello;
                        // dnsoo is filled only while empty, so it keeps the first diwkx message
                        // and xyqpa keeps the latest.
                        if (fsdtl.dnsoo.wvusl)
                        {
                            fsdtl.dnsoo = hello;
                        }
                        break;
                    case bqrsw.zttkw:
                        gqjyg typedMessage;
                        typedMessage = (gqjyg)p0;
                        if (typedMessage.fdczg)
                        {
                            fsdtl.sorjz = typedMessage;
                        }
                        else
                        {
                            fsdtl.tprvu = typedMessage;
                        }
                        break;
                }

                // Every message reaching this point is stored, including clhaa ones that were not
                // hashed.
                fsdtl.khxpa.Add(new kallr(p0));
            }

            return p0;
        }

        /// <summary>
        /// Serializes the message with ctgiy and stores the bytes on the message itself; the same
        /// instance is returned.
        /// </summary>
        public virtual skwur<scqns> zuzio(scqns p0)
        {
            holxl<byte> serialized;
            serialized = ctgiy.dbzab(p0);
            p0.zvbly = serialized;
            return p0;
        }

        /// <summary>
        /// Calls to this method are dropped from builds without the DEBUG symbol, so it must not
        /// carry required work.
        /// </summary>
        [Conditional("DEBUG")]
        protected virtual void mzklp()
        {
            if (this.disposed == false)
            {
                yvseu.tzxpl(this.GetType());
            }
        }

        /// <summary>
        /// Clears qybhx and returns true only for role nlzsv with bcodt.sqohe set, or role eckpp
        /// with bcodt.ndpdr set; otherwise nothing changes.
        /// </summary>
        protected virtual skwur<bool> igjka()
        {
            if ((this.gepoz == aktmr.nlzsv && bcodt.sqohe) || (this.gepoz == aktmr.eckpp && bcodt.ndpdr))
            {
                fsdtl.qybhx = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stays in this state when it already is wjcds; otherwise asks the factory for a wjcds
        /// state, passing shbqa.
        /// </summary>
        protected virtual skwur<vzbal> sfnci(bkngm p0)
        {
            return (aqhkk == xhpwh.wjcds)
                       ? new vzbal(this)
                       : new vzbal(idbww.vbcng(this, xhpwh.wjcds, shbqa));
        }

        /// <summary>
        /// The default handlers for these message types build an error from the message's kind
        /// through sfwow.ygfnd; subclasses override the types they accept.
        /// </summary>
        protected virtual skwur<vzbal> xbjkq(wucnn p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> wjhuw(ieowg p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> vbahe(uiayr p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> snmqb(gqjyg p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> vcbcf(fsdva p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> mnkyb(gsvff p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> ejdof(pyipi p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> wmqna(bfhtk p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        /// <summary>
        /// Returns the pkrhh result with no exception attached, unlike the handlers that report the
        /// message kind.
        /// </summary>
        protected virtual skwur<vzbal> jblua(asest p0)
        {
            return zmviz.pkrhh(fgfsd<Exception>.qpudl);
        }

        protected virtual skwur<vzbal> tgdhk(tjzop p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> gotdz(vvose p0)
        {
            return zmviz.pkrhh(fgfsd<Exception>.qpudl);
        }

        protected virtual skwur<vzbal> ujjup(drkai p0)
        {
            return zmviz.kdgzv(sfwow.ygfnd(p0.qtcjs.ydeyk));
        }

        protected virtual skwur<vzbal> ljgog(lxgoc p0)
        {
            return zmviz.pkrhh(fgfsd<Exception>.qpudl);
        }

        protected virtual skwur<vzbal> uhfed(xitch p0)
        {
            return zmviz.pkrhh(fgfsd<Exception>.qpudl);
        }

        /// <summary>
        /// Runs two steps through rgntq.nijzc: vzynd pushes this state onto the shared stack, then
        /// ResolveStatus supplies the result, which is passed through unchanged.
        /// </summary>
        protected virtual skwur<vzbal> oxion(tgodw p0)
        {
            return rgntq.nijzc<vzkem, vzbal, vzbal>(
                this.vzynd(this),
                pushed => this.ResolveStatus(p0),
                (pushed, result) => result);
        }

        protected virtual skwur<vzbal> lugvq(lqyak p0)
        {
            return zmviz.pkrhh(fgfsd<Exception>.qpudl);
        }

        /// <summary>
        /// Returns the result carried by the message's dcilh when it holds one; otherwise the
        /// handshake stays in this state.
        /// </summary>
        private skwur<vzbal> ResolveStatus(tgodw p0)
        {
            fgfsd<vzbal> status;
            status = p0.dcilh;

            if (status.hzeyb)
            {
                return (skwur<vzbal>)status.iwipu();
            }

            return new vzbal(this);
        }

        /// <summary>
        /// Picks the last candidate in p1.gtlil whose qramj p0.lsfch rejects; there is no early
        /// break. Example: candidates A, B, C with lsfch true only for A yields C. With no such
        /// candidate the result is vzkem.aaxnw; otherwise it is an error built from that qramj.
        /// </summary>
        protected skwur<vzkem> twwnb(vaoeg p0, vaoeg p1)
        {
            xznkx selected;
            selected = null;
            foreach (xznkx candidate in p1.gtlil)
            {
                if (!p0.lsfch(candidate.qramj))
                {
                    selected = candidate;
                }
            }

            if (selected == null)
            {
                return vzkem.aaxnw;
            }

            return zmviz.vcyfj(sfwow.icnpp(selected.qramj));
        }

        /// <summary>
        /// Returns pbiat.hywno while xddln is unset.
        /// </summary>
        protected pbiat shbqa
        {
            get { return fsdtl.xddln == null ? pbiat.hywno : fsdtl.xddln.xxfku; }
        }

        internal kbwqh fsdtl
        {
            get { return this.sharedState; }
        }

        /// <summary>
        /// Pushes onto the stack shared by the whole chain; a null state throws before the stack
        /// changes.
        /// </summary>
        protected virtual skwur<vzkem> vzynd(eikrv p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("connectionState");
            }
            sharedState.jeiti.Push(p0);
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Everything released here lives in or is shared with the chain: the hash service, both
        /// certificate chains, key schedules, recorded messages and the stack. Disposing one state
        /// therefore releases them for its chained states too.
        /// </summary>
        protected virtual void okgup(bool p0)
        {
            if (p0)
            {
                if (hashServiceOption.hzeyb)
                {
                    hashServiceOption.iwipu().Dispose();
                }
                if (fsdtl.jupxj.hzeyb)
                {
                    fsdtl.jupxj.iwipu().Dispose();
                }
                if (fsdtl.qwpml.hzeyb)
                {
                    fsdtl.qwpml.iwipu().Dispose();
                }

                // DisposeKeySchedules disposes the kxncr() of each schedule, while thnan disposes
                // the schedule itself.
                this.DisposeKeySchedules();
                this.DisposeMessages();
                this.ClearStateStack();
                // xddln is disposed without a null check; if vluoq was never set, the exception is
                // caught and logged by Dispose.
                fsdtl.xddln.Dispose();
            }
        }

        /// <summary>
        /// Uses the same role test as igjka. BuildContext must run first, because it reads kvape
        /// and recorded messages that DisposeMessages then disposes and removes. igjka then clears
        /// qybhx so that later messages are recorded again from an empty list.
        /// </summary>
        protected virtual skwur<bool> ejxtl()
        {
            if ((this.gepoz == aktmr.nlzsv && bcodt.sqohe) || (this.gepoz == aktmr.eckpp && bcodt.ndpdr))
            {
                this.BuildContext();
                this.DisposeMessages();
                this.ClearStateStack();
                return this.igjka();
            }
            return false;
        }

        /// <summary>
        /// Lazily yields recorded non-clhaa messages, counting xuoxi kinds, including clhaa ones.
        /// Example: [xuoxi, X, xuoxi, Y] yields xuoxi, X and xuoxi, then stops without yielding Y.
        /// </summary>
        protected IEnumerable<scqns> xydkc()
        {
            int helloCount;
            helloCount = 0;

            foreach (kallr entry in sharedState.khxpa)
            {
                scqns message = entry.rkcxg.iwipu();
                if (!message.clhaa)
                {
                    yield return message;
                }
                if (message.qtcjs.ydeyk == bqrsw.xuoxi)
                {
                    helloCount++;
                }
                if (helloCount == MaxHelloCount)
                {
                    // Stopping here skips the update of pzpez below.
                    yield break;
                }
            }
            // Reached only when the list ends before a second xuoxi message, and only if the
            // caller enumerates to the end. Example: [xuoxi, X] sets pzpez to 1.
            sharedState.pzpez = helloCount;
        }

        /// <summary>
        /// Builds the dhupo context from the recorded state and caches it in imwjt, where rbvtw
        /// reads it.
        /// </summary>
        private dhupo BuildContext()
        {
            bool isServerRole = this.gepoz == aktmr.nlzsv;
            fgfsd<CertificateChain> peerChain;
            // Only role nlzsv includes the mapped zsecv chain as the peer chain; other roles pass
            // an empty option.
            peerChain = isServerRole
                ? xbomz.kgfwv<CertificateChain, CertificateChain>(zsecv, chain => chain.kewor())
                : fgfsd<CertificateChain>.qpudl;
            ilkok<fkyum> authorities;
            // Authorities stay empty unless the matching message carries them.
            authorities = holxl<fkyum>.oyfgx;
            if (isServerRole)
            {
                fgfsd<pyipi> hello;
                hello = this.kvape;
                fgfsd<xznkx> extension;
                // Requires a recorded diwkx message, because kvape is unwrapped unconditionally; a
                // missing rubqi extension just leaves the authorities empty.
                extension = hello.iwipu().rckuo(noxfr.rubqi);
                if (extension.hzeyb)
                {
                    authorities = extension.iwipu().vipvh<tlegj>().fwqcq;
                }
            }
            else
            {
                fgfsd<vvose> request;
                // Requires a recorded ccqkp message of type vvose, because the result is unwrapped
                // unconditionally.
                request = this.quywv<vvose>(bqrsw.ccqkp);
                fgfsd<tlegj> authoritiesExtension;
                authoritiesExtension = request.iwipu().iyffn;
                if (authoritiesExtension.hzeyb)
                {
                    authorities = authoritiesExtension.iwipu().fwqcq;
                }
            }
            HashingAlgorithmId hashAlgorithm;
            // Requires a hash service to be present.
            hashAlgorithm = hashServiceOption.iwipu().nvmok;

            var certificates = new hppll(
                xbomz.kgfwv<CertificateChain, CertificateChain>(ffsow, chain => chain.kewor()),
                peerChain);
            fsdtl.imwjt = new dhupo(gzecf, ftvzk, this.gepoz, certificates, authorities, hashAlgorithm, iaqzm);
            return fsdtl.imwjt;
        }

        /// <summary>
        /// Once this holds, xxarm stops hashing and counting.
        /// </summary>
        private bool IsTranscriptComplete()
        {
            return (sharedState.pzpez == 2);
        }

        private void DisposeKeySchedules()
        {
            foreach (KeyValuePair<KeyScheduleType, jzczg> entry in fsdtl.dcziu)
            {
                entry.Value.kxncr().Dispose();
            }
            fsdtl.dcziu.Clear();
        }

        /// <summary>
        /// Only this instance's link back is dropped; other chained states keep their own
        /// previousStateOption.
        /// </summary>
        private void ClearStateStack()
        {
            sharedState.jeiti.Clear();
            previousStateOption = fgfsd<eikrv>.qpudl;
        }

        /// <summary>
        /// Disposes every recorded message before emptying the list, so earlier references to these
        /// messages point to disposed objects.
        /// </summary>
        private void DisposeMessages()
        {
            foreach (kallr entry in fsdtl.khxpa)
            {
                entry.rkcxg.iwipu().Dispose();
            }
            fsdtl.khxpa.Clear();
        }

        /// <summary>
        /// True when no state has been pushed yet or this state is on top of the shared stack.
        /// </summary>
        private bool IsCurrentState()
        {
            return (this.sharedState.jeiti.Count == 0 || (ReferenceEquals(this.sharedState.jeiti.Peek(), this)));
        }

        #endregion [ Protected part]

        public virtual IEnumerable<TMessage> newgf<TMessage>()
            where TMessage : scqns
        {
            // Filters lazily, so messages recorded after the call still appear when the sequence
            // is enumerated.
            return this.adyhl.OfType<TMessage>();
        }

        public virtual fgfsd<TMessage> quywv<TMessage>(bqrsw p0)
            where TMessage : scqns
        {
            int index;
            // List.IndexOf uses kallr equality and finds the first matching entry, so later
            // messages of the same kind are not returned.
            index = this.sharedState.khxpa.IndexOf(new kallr(p0));

            if (index == -1)
            {
                return fgfsd<TMessage>.qpudl;
            }

            kallr entry;
            fgfsd<scqns> message;
            entry = this.sharedState.khxpa[index];
            message = entry.rkcxg;

            return message.iwipu() as TMessage;
        }

        public fgfsd<jzczg> kjnwt
        {
            get { return this.fsdtl.qkcjv; }
            // A stored schedule replaces any earlier one of the same KeyScheduleType. The old one
            // is removed through lfhhf without being disposed, which keeps Dictionary.Add from
            // throwing on a duplicate key.
            protected set
            {
                this.fsdtl.qkcjv = value;
                if (fsdtl.qkcjv.hzeyb)
                {
                    jzczg keySchedule;
                    keySchedule = this.fsdtl.qkcjv.iwipu();
                    this.lfhhf(keySchedule.mzpzj);
                    fsdtl.dcziu.Add(keySchedule.mzpzj, keySchedule);
                }
            }
        }

        public long gzecf
        {
            get { return this.connectionId; }
            // Can be set only once, while the current value is -1. Example: from -1, setting 7
            // succeeds, setting 7 again throws InvalidOperationException, and setting -3 throws
            // ArgumentException.
            protected set
            {
                if (connectionId == -1)
                {
                    if (value < 0)
                    {
                        throw new ArgumentException("value");
                    }
                    connectionId = value;
                    return;
                }
                throw new InvalidOperationException();
            }
        }

        public int? ftvzk
        {
            get { return this.sharedState.uzspx; }
            protected set { this.sharedState.uzspx = value; }
        }

        public IEnumerable<eikrv> cppjb
        {
            // Exposes the shared stack; enumeration runs from the most recently pushed state down.
            get { return this.sharedState.jeiti; }
        }

        public fgfsd<eikrv> nkrwz
        {
            get { return this.previousStateOption; }
        }

        public IEnumerable<scqns> adyhl
        {
            // A lazy projection of the recorded list in insertion order.
            get { return this.fsdtl.khxpa.Select(entry => entry.rkcxg.iwipu()); }
        }

        public aktmr gepoz
        {
            get { return this.role; }
        }

        public xhpwh aqhkk
        {
            get { return this.currentStateId; }
        }

        public tzkix ctgiy
        {
            get { return this.serializer; }
        }

        public fgfsd<rhysd> iaqzm
        {
            get { return this.fsdtl.ratsg; }
            set { this.fsdtl.ratsg = value; }
        }

        public fgfsd<CertificateChain> zsecv
        {
            get { return this.fsdtl.jupxj; }
            protected set { this.fsdtl.jupxj = value; }
        }

        public fgfsd<CertificateChain> ffsow
        {
            get { return this.fsdtl.qwpml; }
            protected set { this.fsdtl.qwpml = value; }
        }

        /// <summary>
        /// Builds the context on first read and reuses the cached one after that. ejxtl rebuilds it
        /// and replaces the cached value.
        /// </summary>
        public dhupo rbvtw
        {
            get
            {
                dhupo local;
                if (fsdtl.imwjt == null)
                {
                    local = this.BuildContext();
                }
                else
                {
                    local = fsdtl.imwjt;
                }
                return local;
            }
        }
    }
}
