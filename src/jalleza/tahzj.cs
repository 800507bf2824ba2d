/*
 * Creates handshake state objects (ksfhz, returned as eikrv) and gives each the services it needs.
 * The constructor resolves each service once, from its pbiat slot or a built-in default, and maps
 * each xhpwh value to a factory method. pvxsq and pxhob start a handshake with an lsepz or trgay
 * state, while pnfvc and vbcng build the state for a given xhpwh from the previous one. Each
 * factory layers the per-call pbiat over the instance services, so a call can replace a service
 * without changing the instance. Dispose releases the resolved services, and the creation methods
 * then raise through yvseu.tzxpl.
 */
namespace jalleza
{
    using System;
    using System.Collections.Generic;

    internal class tahzj : hppih, IDisposable
    {
        private readonly sedna sednaService;

        private readonly nquso nqusoService;

        private readonly Dictionary<xhpwh, Func<ksfhz, pbiat, ksfhz>> stateFactories;

        private readonly vmisg vmisgService;

        private readonly tzkix messageParsers;

        private readonly uoyvo uoyvoService;

        private readonly fovwg fovwgService;

        private readonly xplqq xplqqService;

        private readonly ckyoy ckyoyService;

        private readonly bhyfs bhyfsService;

        private readonly fnegc fnegcService;

        private readonly xildc xildcService;

        private readonly kgxhi kgxhiService;

        private readonly ubyfr ubyfrService;

        private readonly xiiea xiieaService;

        private readonly mcfqt mcfqtService;

        private bool disposed;

        /// <summary>
        /// Order matters: uoyvo, vmisg and sedna are resolved first because the defaults of fovwg,
        /// ckyoy, bhyfs, fnegc and xildc take them as arguments, and fnegc must exist before the
        /// default kgxhi is built. Each default is constructed before uvcmb is called, so it is
        /// created even when the slot supplies a replacement.
        /// </summary>
        public tahzj(pbiat servicesOverrides)
        {
            this.uoyvoService = servicesOverrides.orfwi.uvcmb(new ctphp());
            this.vmisgService = servicesOverrides.geflq.uvcmb(new zcgxr());
            this.sednaService = servicesOverrides.mkwjb.uvcmb(new vbpae());
            this.fovwgService = servicesOverrides.kxjln.uvcmb(new dechc(this.vmisgService, this.sednaService));
            this.xplqqService = servicesOverrides.nirrh.uvcmb(new yxjgk());
            this.ckyoyService = servicesOverrides.xuggf.uvcmb(new lesdm(this.uoyvoService));
            // ckyoy and bhyfs default to two separate lesdm objects that share one uoyvo.
            this.bhyfsService = servicesOverrides.uixpj.uvcmb(new lesdm(this.uoyvoService));
            this.nqusoService = servicesOverrides.mfzoc.uvcmb(new vrqfq());
            // Likewise, nquso and ubyfr each get their own vrqfq.
            this.ubyfrService = servicesOverrides.mwzyn.uvcmb(new vrqfq());
            this.xiieaService = servicesOverrides.otqdz.uvcmb(new csznm());
            this.messageParsers = servicesOverrides.dricz.uvcmb(CreateMessageParsers());
            this.fnegcService = servicesOverrides.xlmtv.uvcmb(new vmrhc(this.uoyvoService, this.fovwgService, alybx.efxrp()));
            this.kgxhiService = servicesOverrides.cclkr.uvcmb(new cxine(new efrgz(this.fnegcService, new rdwxv()), 100, 50));
            this.xildcService = servicesOverrides.qdqsb.uvcmb(new bnyxz(this.uoyvoService));
            this.mcfqtService = servicesOverrides.ahjjj.uvcmb(ygcci.cexvb);
            // One factory per xhpwh value; CreateState looks up this table, so only the eighteen
            // listed values can be created.
            this.stateFactories = new Dictionary<xhpwh, Func<ksfhz, pbiat, ksfhz>>() { { xhpwh.kybzt, new Func<ksfhz, pbiat, ksfhz>(this.CreateLsepz) }, { xhpwh.vrrgz, new Func<ksfhz, pbiat, ksfhz>(this.CreatePzzdv) }, { xhpwh.hljkg, new Func<ksfhz, pbiat, ksfhz>(this.CreateGmznn) }, { xhpwh.beuqe, new Func<ksfhz, pbiat, ksfhz>(this.CreateCtdoq) }, { xhpwh.pqhzk, new Func<ksfhz, pbiat, ksfhz>(this.CreateMuolm) }, { xhpwh.ppnel, new Func<ksfhz, pbiat, ksfhz>(this.CreateWwbrc) }, { xhpwh.uehja, new Func<ksfhz, pbiat, ksfhz>(this.CreateVzdaa) }, { xhpwh.vvjes, new Func<ksfhz, pbiat, ksfhz>(this.CreateBifdl) }, { xhpwh.wjcds, new Func<ksfhz, pbiat, ksfhz>(this.CreateJezkg) }, { xhpwh.lyjqp, new Func<ksfhz, pbiat, ksfhz>(this.CreateTrgay) }, { xhpwh.ufuve, new Func<ksfhz, pbiat, ksfhz>(this.CreateFxkpd) }, { xhpwh.axjfu, new Func<ksfhz, pbiat, ksfhz>(this.CreateWefhq) }, { xhpwh.exncb, new Func<ksfhz, pbiat, ksfhz>(this.CreateAtnqj) }, { xhpwh.xptdv, new Func<ksfhz, pbiat, ksfhz>(this.CreateNbljq) }, { xhpwh.fnmwn, new Func<ksfhz, pbiat, ksfhz>(this.CreateRdquf) }, { xhpwh.xjlli, new Func<ksfhz, pbiat, ksfhz>(this.CreateIhbcl) }, { xhpwh.gzthk, new Func<ksfhz, pbiat, ksfhz>(this.CreateGjnyp) }, { xhpwh.avjvo, new Func<ksfhz, pbiat, ksfhz>(this.CreatePjybi) } };
            this.disposed = false;
        }

        /// <summary>
        /// Resolves every service against the private static defaultOverrides.
        /// </summary>
        public tahzj() : this(defaultOverrides)
        {
        }

        /// <summary>
        /// Both shortcuts call the full methods with defaultOverrides as the per-call overrides.
        /// </summary>
        public eikrv fhigw(int outputMessageLength, ntgic tracer)
        {
            return this.pvxsq(outputMessageLength, defaultOverrides, tracer);
        }

        public eikrv khuji(int outputMessageLength, ntgic tracer)
        {
            return this.pxhob(outputMessageLength, defaultOverrides, tracer);
        }

        /// <summary>
        /// Disposal is checked before the tracer, so a disposed instance raises through yvseu.tzxpl
        /// even when tracer is null; a null tracer gives ArgumentNullException named log.
        /// </summary>
        public virtual eikrv pvxsq(int inputMessageLength, pbiat servicesOverrides, ntgic tracer)
        {
            this.igqad();
            if (tracer == null)
            {
                throw new ArgumentNullException("log");
            }

            // The kybzt factory always builds an lsepz, so this as-cast does not yield null.
            lsepz state = this.CreateState(null, xhpwh.kybzt, servicesOverrides) as lsepz;
            // The limit comes only from the per-call mcfqt slot, not from this.mcfqtService: when
            // hzeyb is false it is null even though the instance holds an mcfqt.
            int? limit = servicesOverrides.ahjjj.hzeyb ? servicesOverrides.ahjjj.iwipu().prqmx : default(int?);
            state.gqssu(inputMessageLength, limit);
            state.erbbf = tracer;
            return state;
        }

        public eikrv pxhob(int inputMessageLength, pbiat servicesOverrides, ntgic tracer)
        {
            this.igqad();
            if (tracer == null)
            {
                throw new ArgumentNullException("log");
            }

            // Same steps as pvxsq, except that the lyjqp factory builds a trgay and qzjjv receives
            // the length and limit.
            trgay state = this.CreateState(null, xhpwh.lyjqp, servicesOverrides) as trgay;
            int? limit = servicesOverrides.ahjjj.hzeyb ? servicesOverrides.ahjjj.iwipu().prqmx : default(int?);
            state.qzjjv(inputMessageLength, limit);
            state.erbbf = tracer;
            return state;
        }

        /// <summary>
        /// inputState is cast to ksfhz, so an eikrv of another type throws InvalidCastException;
        /// null passes the cast and reaches the factory.
        /// </summary>
        public virtual eikrv pnfvc(eikrv inputState, xhpwh currentState)
        {
            this.igqad();
            return this.CreateState((ksfhz)inputState, currentState, defaultOverrides);
        }

        public eikrv vbcng(eikrv inputState, xhpwh currentState, pbiat servicesOverrides)
        {
            this.igqad();
            return this.CreateState((ksfhz)inputState, currentState, servicesOverrides);
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.cppgk(true);
            this.disposed = true;
        }

        /// <summary>
        /// Disposes whatever uvcmb returned for each listed field, which may be an object supplied
        /// through the constructor's pbiat, then empties the factory table.
        /// </summary>
        protected virtual void cppgk(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            this.sednaService.Dispose();
            this.nqusoService.Dispose();
            this.ubyfrService.Dispose();
            this.vmisgService.Dispose();
            this.uoyvoService.Dispose();
            this.fovwgService.Dispose();
            this.xplqqService.Dispose();
            this.ckyoyService.Dispose();
            this.bhyfsService.Dispose();
            this.fnegcService.Dispose();
            this.xildcService.Dispose();
            this.kgxhiService.Dispose();
            this.stateFactories.Clear();
        }

        protected virtual void igqad()
        {
            if (this.disposed)
            {
                yvseu.tzxpl(this.GetType());
            }
        }

        /// <summary>
        /// For an xhpwh with no entry, TryGetValue leaves statePreparator null, and invoking it
        /// throws NullReferenceException rather than a key error.
        /// </summary>
        private eikrv CreateState(ksfhz inputState, xhpwh currentState, pbiat servicesOverrides)
        {
            Func<ksfhz, pbiat, ksfhz> statePreparator;
            this.stateFactories.TryGetValue(currentState, out statePreparator);
            return statePreparator(inputState, servicesOverrides);
        }

        /// <summary>
        /// Maps each message type to its parser and wraps the table in ielbl; the result becomes
        /// messageParsers, which every factory passes to the dricz slot's uvcmb.
        /// </summary>
        private static tzkix CreateMessageParsers()
        {
            return new ielbl(new Dictionary<bqrsw, tzkix>() { { bqrsw.Certificate, new zjxtr() }, { bqrsw.CertificateRequest, new llzit() }, { bqrsw.CertificateVerify, new rzpfl() }, { bqrsw.ClientHello, new gdyxs() }, { bqrsw.ServerHello, new duzsi() }, { bqrsw.EncryptedExtensions, new jhixp() }, { bqrsw.EndOfEarlyData, new soxjz() }, { bqrsw.Finished, new uembf() }, { bqrsw.KeyUpdate, new xarcz() }, { bqrsw.NewSessionTicket, new pwsmk() } });
        }

        /// <summary>
        /// Static and shared by every tahzj, and a different object from pbiat.hywno.
        /// </summary>
        private static readonly pbiat defaultOverrides = new pbiat();

        /// <summary>
        /// xildcService goes in directly, so the per-call qdqsb slot has no effect on lsepz; each
        /// lsepz also gets a new rdwxv.
        /// </summary>
        private ksfhz CreateLsepz(ksfhz inputState, pbiat servicesOverrides)
        {
            return new lsepz(this, servicesOverrides.dricz.uvcmb(this.messageParsers), -1, new rdwxv(), servicesOverrides.nirrh.uvcmb(this.xplqqService), servicesOverrides.xlmtv.uvcmb(this.fnegcService), this.xildcService);
        }

        private ksfhz CreatePzzdv(ksfhz inputState, pbiat servicesOverrides)
        {
            return new pzzdv(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), servicesOverrides.nirrh.uvcmb(this.xplqqService), servicesOverrides.orfwi.uvcmb(this.uoyvoService), servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.qdqsb.uvcmb(this.xildcService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateGmznn(ksfhz inputState, pbiat servicesOverrides)
        {
            return new gmznn(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        /// <summary>
        /// ctdoq, atnqj and nbljq receive only the parsers and the previous state.
        /// </summary>
        private ksfhz CreateCtdoq(ksfhz inputState, pbiat servicesOverrides)
        {
            return new ctdoq(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState);
        }

        private ksfhz CreateMuolm(ksfhz inputState, pbiat servicesOverrides)
        {
            // muolm receives its own key pqhzk as an argument.
            return new muolm(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), xhpwh.pqhzk);
        }

        private ksfhz CreateWwbrc(ksfhz inputState, pbiat servicesOverrides)
        {
            return new wwbrc(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), servicesOverrides.mfzoc.uvcmb(this.nqusoService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateVzdaa(ksfhz inputState, pbiat servicesOverrides)
        {
            return new vzdaa(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.xuggf.uvcmb(this.ckyoyService), servicesOverrides.mfzoc.uvcmb(this.nqusoService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateBifdl(ksfhz inputState, pbiat servicesOverrides)
        {
            return new bifdl(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers), servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.mfzoc.uvcmb(this.nqusoService), servicesOverrides.xuggf.uvcmb(this.ckyoyService), servicesOverrides.xlmtv.uvcmb(this.fnegcService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateJezkg(ksfhz inputState, pbiat servicesOverrides)
        {
            return new jezkg(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers));
        }

        /// <summary>
        /// trgay does not receive inputState; pxhob reaches this factory with null.
        /// </summary>
        private ksfhz CreateTrgay(ksfhz inputState, pbiat servicesOverrides)
        {
            return new trgay(this, servicesOverrides.dricz.uvcmb(this.messageParsers), -1);
        }

        private ksfhz CreateFxkpd(ksfhz inputState, pbiat servicesOverrides)
        {
            return new fxkpd(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState, servicesOverrides.orfwi.uvcmb(this.uoyvoService), servicesOverrides.cclkr.uvcmb(this.kgxhiService), servicesOverrides.otqdz.uvcmb(this.xiieaService), servicesOverrides.nirrh.uvcmb(this.xplqqService));
        }

        /// <summary>
        /// Gets a fresh rdwxv plus seven services besides the parsers, each of which can be
        /// overridden per call.
        /// </summary>
        private ksfhz CreateWefhq(ksfhz inputState, pbiat servicesOverrides)
        {
            return new wefhq(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState, new rdwxv(), servicesOverrides.nirrh.uvcmb(this.xplqqService), servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.orfwi.uvcmb(this.uoyvoService), servicesOverrides.mwzyn.uvcmb(this.ubyfrService), servicesOverrides.uixpj.uvcmb(this.bhyfsService), servicesOverrides.qdqsb.uvcmb(this.xildcService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateAtnqj(ksfhz inputState, pbiat servicesOverrides)
        {
            return new atnqj(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState);
        }

        private ksfhz CreateNbljq(ksfhz inputState, pbiat servicesOverrides)
        {
            return new nbljq(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState);
        }

        private ksfhz CreateRdquf(ksfhz inputState, pbiat servicesOverrides)
        {
            return new rdquf(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState, servicesOverrides.mwzyn.uvcmb(this.ubyfrService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateIhbcl(ksfhz inputState, pbiat servicesOverrides)
        {
            return new ihbcl(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState, servicesOverrides.uixpj.uvcmb(this.bhyfsService), servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.ahjjj.uvcmb(this.mcfqtService));
        }

        private ksfhz CreateGjnyp(ksfhz inputState, pbiat servicesOverrides)
        {
            // fxkpd and this factory are the only ones that read the kgxhi slot.
            return new gjnyp(this, servicesOverrides.dricz.uvcmb(this.messageParsers), inputState, servicesOverrides.kxjln.uvcmb(this.fovwgService), servicesOverrides.cclkr.uvcmb(this.kgxhiService));
        }

        private ksfhz CreatePjybi(ksfhz inputState, pbiat servicesOverrides)
        {
            return new pjybi(this, inputState, servicesOverrides.dricz.uvcmb(this.messageParsers));
        }
    }
}
