/*
 * Holds sixteen service override slots, one fgfsd per service type, each set to its type's qpudl
 * value by the constructor. tahzj reads these slots through uvcmb, passing its own service as the
 * argument, both when it builds its services and each time it creates a handshake state, so one
 * pbiat can be handed to a single call to change individual services. The slots are plain
 * read-write properties with no checks. japvr disposes the objects in the slots it checks whose
 * hzeyb is true.
 */
namespace jalleza
{
    internal class pbiat
    {
        private readonly bool disposed;

        private fgfsd<sedna> sednaOverride;

        private fgfsd<nquso> nqusoOverride;

        private fgfsd<ubyfr> ubyfrOverride;

        private fgfsd<xiiea> xiieaOverride;

        private fgfsd<vmisg> vmisgOverride;

        private fgfsd<uoyvo> uoyvoOverride;

        private fgfsd<fovwg> fovwgOverride;

        private fgfsd<xplqq> xplqqOverride;

        private fgfsd<ckyoy> ckyoyOverride;

        private fgfsd<bhyfs> bhyfsOverride;

        private fgfsd<tzkix> tzkixOverride;

        private fgfsd<nocur> nocurOverride;

        private fgfsd<fnegc> fnegcOverride;

        private fgfsd<kgxhi> kgxhiOverride;

        private fgfsd<mcfqt> mcfqtOverride;

        private fgfsd<xildc> xildcOverride;

        /// <summary>
        /// The assignments run in a different order from the fields, but each of the sixteen slots
        /// is set once.
        /// </summary>
        public pbiat()
        {
            this.mkwjb = fgfsd<sedna>.qpudl;
            this.mfzoc = fgfsd<nquso>.qpudl;
            this.mwzyn = fgfsd<ubyfr>.qpudl;
            this.otqdz = fgfsd<xiiea>.qpudl;
            this.geflq = fgfsd<vmisg>.qpudl;
            this.orfwi = fgfsd<uoyvo>.qpudl;
            this.kxjln = fgfsd<fovwg>.qpudl;
            this.nirrh = fgfsd<xplqq>.qpudl;
            this.xuggf = fgfsd<ckyoy>.qpudl;
            this.dricz = fgfsd<tzkix>.qpudl;
            this.qntrj = fgfsd<nocur>.qpudl;
            this.qdqsb = fgfsd<xildc>.qpudl;
            this.xlmtv = fgfsd<fnegc>.qpudl;
            this.uixpj = fgfsd<bhyfs>.qpudl;
            this.cclkr = fgfsd<kgxhi>.qpudl;
            this.ahjjj = fgfsd<mcfqt>.qpudl;
            this.disposed = false;
        }

        /// <summary>
        /// Slot for sedna; tahzj reads it only in its constructor, with a vbpae as the argument to
        /// uvcmb, and the result also goes into the default fovwg service.
        /// </summary>
        public fgfsd<sedna> mkwjb
        {
            get
            {
                return this.sednaOverride;
            }

            set
            {
                this.sednaOverride = value;
            }
        }

        /// <summary>
        /// Slot for nquso; read when tahzj is built and again by the wwbrc, vzdaa and bifdl state
        /// factories.
        /// </summary>
        public fgfsd<nquso> mfzoc
        {
            get
            {
                return this.nqusoOverride;
            }

            set
            {
                this.nqusoOverride = value;
            }
        }

        /// <summary>
        /// Slot for ubyfr; read by the tahzj constructor and by the wefhq and rdquf factories.
        /// </summary>
        public fgfsd<ubyfr> mwzyn
        {
            get
            {
                return this.ubyfrOverride;
            }

            set
            {
                this.ubyfrOverride = value;
            }
        }

        /// <summary>
        /// Slot for xiiea; apart from the tahzj constructor, only the fxkpd factory reads it.
        /// </summary>
        public fgfsd<xiiea> otqdz
        {
            get
            {
                return this.xiieaOverride;
            }

            set
            {
                this.xiieaOverride = value;
            }
        }

        /// <summary>
        /// Slot for vmisg; only the tahzj constructor reads it, and the result is passed into the
        /// default fovwg service.
        /// </summary>
        public fgfsd<vmisg> geflq
        {
            get
            {
                return this.vmisgOverride;
            }

            set
            {
                this.vmisgOverride = value;
            }
        }

        /// <summary>
        /// Slot for uoyvo; the tahzj constructor passes its result into the default ckyoy, bhyfs,
        /// fnegc and xildc services, and the pzzdv, fxkpd and wefhq factories read it again.
        /// </summary>
        public fgfsd<uoyvo> orfwi
        {
            get
            {
                return this.uoyvoOverride;
            }

            set
            {
                this.uoyvoOverride = value;
            }
        }

        /// <summary>
        /// Slot for fovwg; besides the constructor, the pzzdv, vzdaa, bifdl, wefhq, ihbcl and gjnyp
        /// factories read it.
        /// </summary>
        public fgfsd<fovwg> kxjln
        {
            get
            {
                return this.fovwgOverride;
            }

            set
            {
                this.fovwgOverride = value;
            }
        }

        /// <summary>
        /// Slot for xplqq; read by the constructor and by the lsepz, pzzdv, fxkpd and wefhq
        /// factories.
        /// </summary>
        public fgfsd<xplqq> nirrh
        {
            get
            {
                return this.xplqqOverride;
            }

            set
            {
                this.xplqqOverride = value;
            }
        }

        public fgfsd<ckyoy> xuggf
        {
            get
            {
                return this.ckyoyOverride;
            }

            set
            {
                this.ckyoyOverride = value;
            }
        }

        public fgfsd<bhyfs> uixpj
        {
            get
            {
                return this.bhyfsOverride;
            }

            set
            {
                this.bhyfsOverride = value;
            }
        }

        /// <summary>
        /// Slot for the tzkix message parser; every state factory in tahzj reads it, passing
        /// tahzj's messageParsers to uvcmb.
        /// </summary>
        public fgfsd<tzkix> dricz
        {
            get
            {
                return this.tzkixOverride;
            }

            set
            {
                this.tzkixOverride = value;
            }
        }

        public fgfsd<nocur> qntrj
        {
            get
            {
                return this.nocurOverride;
            }

            set
            {
                this.nocurOverride = value;
            }
        }

        public fgfsd<fnegc> xlmtv
        {
            get
            {
                return this.fnegcOverride;
            }

            set
            {
                this.fnegcOverride = value;
            }
        }

        public fgfsd<kgxhi> cclkr
        {
            get
            {
                return this.kgxhiOverride;
            }

            set
            {
                this.kgxhiOverride = value;
            }
        }

        /// <summary>
        /// Slot for mcfqt; besides the uvcmb reads, pvxsq and pxhob check its hzeyb directly and,
        /// when it is true, pass its prqmx as the limit to the starting state.
        /// </summary>
        public fgfsd<mcfqt> ahjjj
        {
            get
            {
                return this.mcfqtOverride;
            }

            set
            {
                this.mcfqtOverride = value;
            }
        }

        public fgfsd<xildc> qdqsb
        {
            get
            {
                return this.xildcOverride;
            }

            set
            {
                this.xildcOverride = value;
            }
        }

        /// <summary>
        /// Shared instance taken from defaultInstance; because the slots have public setters, a
        /// change made through it is seen by every caller of hywno. tahzj keeps its own separate
        /// default pbiat and does not use this one.
        /// </summary>
        public static pbiat hywno
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Disposes the object in each slot it checks when that slot's hzeyb is true. The slots are
        /// not reset afterwards, so the disposed objects stay in place.
        /// </summary>
        public void japvr()
        {
            if (this.disposed)
            {
                return;
            }

            if (this.mkwjb.hzeyb)
            {
                this.mkwjb.iwipu().Dispose();
            }

            if (this.mfzoc.hzeyb)
            {
                this.mfzoc.iwipu().Dispose();
            }

            if (this.mwzyn.hzeyb)
            {
                this.mwzyn.iwipu().Dispose();
            }

            if (this.geflq.hzeyb)
            {
                this.geflq.iwipu().Dispose();
            }

            if (this.orfwi.hzeyb)
            {
                this.orfwi.iwipu().Dispose();
            }

            if (this.kxjln.hzeyb)
            {
                this.kxjln.iwipu().Dispose();
            }

            if (this.nirrh.hzeyb)
            {
                this.nirrh.iwipu().Dispose();
            }

            if (this.xuggf.hzeyb)
            {
                this.xuggf.iwipu().Dispose();
            }

            if (this.xlmtv.hzeyb)
            {
                this.xlmtv.iwipu().Dispose();
            }

            if (this.cclkr.hzeyb)
            {
                this.cclkr.iwipu().Dispose();
            }

            if (this.qdqsb.hzeyb)
            {
                this.qdqsb.iwipu().Dispose();
            }

            if (this.xlmtv.hzeyb)
            {
                this.xlmtv.iwipu().Dispose();
            }

            if (this.uixpj.hzeyb)
            {
                this.uixpj.iwipu().Dispose();
            }

            if (this.cclkr.hzeyb)
            {
                this.cclkr.iwipu().Dispose();
            }
        }

        private static readonly pbiat defaultInstance = new pbiat();
    }
}
