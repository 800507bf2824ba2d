/*
 * Builds the client hello in a state with id kybzt whose base gets no previous state. jblua runs
 * xxarm on the context, builds the hello with CreateClientHello, hands it to zuzio, runs xxarm
 * again and asks idbww for the state with id vrrgz. CreateClientHello reads the context's profile,
 * generates randoms and key pairs, adds the extensions in a fixed order and, when the hello
 * reports cwuzu, lets AddPreSharedKeyBinders produce the final hello through owszh. Key pairs are
 * registered on the context as they are generated.
 */
namespace jalleza
{
    using Rebex;
    using Rebex.Net;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class lsepz : ksfhz
    {
        /// <summary>
        /// The constructor rejects null for each of these four services; randoms and key pairs are
        /// used in CreateClientHello, and the two PSK services only in AddPreSharedKeyBinders.
        /// </summary>
        private readonly xildc pskBinderService;
        private readonly xplqq keyPairGenerator;
        private readonly butbg randomBytesGenerator;
        private readonly fnegc pskTicketService;

        public lsepz(hppih handshakeConnectionStateFactory, tzkix handshakeSerializer, int tlsConnectionId, butbg randomBytesGenerator, xplqq keyPairGenerator, fnegc pskTicketService, xildc pskBinderService) : base(handshakeConnectionStateFactory, handshakeSerializer, aktmr.nlzsv, xhpwh.kybzt, tlsConnectionId, fgfsd<wdfra>.qpudl)
        {
            if (randomBytesGenerator == null)
            {
                throw new ArgumentNullException("randomBytesGenerator");
            }
            if (keyPairGenerator == null)
            {
                throw new ArgumentNullException("keyPairGenerator");
            }
            if (pskTicketService == null)
            {
                throw new ArgumentNullException("pskTicketService");
            }
            if (pskBinderService == null)
            {
                throw new ArgumentNullException("pskBinderService");
            }
            this.randomBytesGenerator = randomBytesGenerator;
            this.keyPairGenerator = keyPairGenerator;
            this.pskTicketService = pskTicketService;
            this.pskBinderService = pskBinderService;
        }

        public void gqssu(int primaryValue, int? secondaryValue)
        {
            this.gzecf = primaryValue;
            this.ftvzk = secondaryValue;
        }

        protected override skwur<vzbal> jblua(asest context)
        {
            // Each nijzc step starts from the previous result and pairs the new value with it. The
            // hello is built after xxarm has run on the context, zuzio gets a member of that pair,
            // and xxarm is then applied again to that same member.
            skwur<ikldq<scqns, pyipi>> withHello = rgntq.nijzc<scqns, pyipi, ikldq<scqns, pyipi>>(
                this.xxarm(context),
                delegate (scqns state)
                {
                    return this.CreateClientHello(context);
                },
                (state, hello) => new ikldq<scqns, pyipi>(state, hello));
            skwur<wzdta<ikldq<scqns, pyipi>, scqns>> afterHello = rgntq.nijzc<ikldq<scqns, pyipi>, scqns, wzdta<ikldq<scqns, pyipi>, scqns>>(
                withHello,
                pair => this.zuzio(pair.fenqc),
                (pair, state) => new wzdta<ikldq<scqns, pyipi>, scqns>(pair, state));
            skwur<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>> afterSend = rgntq.nijzc<wzdta<ikldq<scqns, pyipi>, scqns>, scqns, ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>>(
                afterHello,
                item => this.xxarm(item.onpzo.fenqc),
                (item, state) => new ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>(item, state));
            skwur<lhqta<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>, eikrv>> withNextState = rgntq.tvmil<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>, lhqta<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>, eikrv>>(
                afterSend,
                item => new lhqta<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>, eikrv>(item, this.idbww.vbcng(this, xhpwh.vrrgz, this.shbqa)));
            return rgntq.tvmil<lhqta<ekhbp<wzdta<ikldq<scqns, pyipi>, scqns>, scqns>, eikrv>, vzbal>(
                withNextState,
                item => new vzbal(item.igvvk, (ilkok<scqns>)item.dawqb.wqscd.zzeyl));
        }

        private skwur<pyipi> CreateClientHello(asest context)
        {
            gwnlf profile = context.ibsmg;
            this.vluoq = profile;
            // Both values are 32 random bytes; TLS uses a 32-byte client random, and the session
            // id here is random rather than empty.
            holxl<byte> clientRandom = this.randomBytesGenerator.nebnt(0x20);
            holxl<byte> legacySessionId = this.randomBytesGenerator.nebnt(0x20);
            ilkok<llidg> keyShares = default(ilkok<llidg>);
            // When jjyvy is set, keyShares stays at its default, which the ewrwk test below treats
            // as no shares, and the gdcqp extension is still added with it.
            if (!profile.jjyvy)
            {
                erbbf.olwlg(LogLevel.Debug, "TLS", "Generating key shares.");
                int generatedCount = 0;
                int index = 0;
                // Groups flagged lugsv are skipped. Every other group gets a key pair registered
                // on the context with esyag, and only the first pair is placed in keyShares
                // directly. Example: groups [A flagged, B, C] give generatedCount 2, with
                // keyShares holding B's share until the step below.
                while (index < profile.khyrv.enwcm)
                {
                    ceavk group = profile.khyrv[index];
                    if (!group.lugsv)
                    {
                        generatedCount++;
                        qdkqq keyPair = this.keyPairGenerator.hovux(group.bnuqs);
                        context.esyag(keyPair);
                        if (keyShares.ewrwk)
                        {
                            keyShares = new ilkok<llidg>(new llidg(keyPair.lirze, keyPair.fncur));
                        }
                    }
                    index++;
                }
                // With more than one pair, the single share is replaced by shares built from every
                // pair in context.laizv.
                if (generatedCount > 1)
                {
                    keyShares = (ilkok<llidg>)context.laizv.Select<qdkqq, llidg>(delegate (qdkqq share)
                    {
                        return new llidg(share.lirze, share.fncur);
                    }).ToArray<llidg>();
                }
                if (keyShares.ewrwk)
                {
                    erbbf.olwlg(LogLevel.Debug, "TLS", "No key shares generated.");
                }
                else if (LogLevel.Debug >= erbbf.Level)
                {
                    // The level is checked first and the message is built in a lambda, so the
                    // share list is formatted only when debug logging is on.
                    zjooi.lbyte(erbbf, LogLevel.Debug, "TLS", () => apdrl.kmceu("Key shares generated ({0}).", string.Join(", ", ((IEnumerable<llidg>)keyShares).Select<llidg, string>(delegate (llidg share)
                    {
                        return sfwow.frdom(share.nmtti);
                    }).ToArray<string>())));
                }
            }
            // Extensions are added in this order. The server-name extension is included only when
            // scjza has at least one entry, and that same test gates the pre-shared key below.
            juoml extensions = juoml.vidrx();
            bool hasServerNames = System.Linq.Enumerable.Any<iufdx>(profile.scjza);
            if (hasServerNames)
            {
                extensions.tmips(new xfksx(profile.scjza, (bqrsw)1));
            }
            extensions.tmips(new rpsrr(GetSupportedVersions(profile), (bqrsw)1));
            extensions.tmips(new lvrfl(profile.tmpvm, (bqrsw)1));
            extensions.tmips(new gujyw((noxfr)13, profile.ropyv, (bqrsw)1));
            extensions.tmips(new gdcqp(keyShares, (bqrsw)1));
            if (!profile.hpyqf && profile.pffgd.bzbcq)
            {
                extensions.tmips(new tlegj((ilkok<fkyum>)profile.pffgd, (bqrsw)1));
            }
            if (profile.bpkun)
            {
                extensions.tmips(new jdvzd(default(uint?), (bqrsw)1));
            }
            if (profile.ielje)
            {
                extensions.tmips(jolhu.gthpt);
            }
            fgfsd<Rebex.Net.TlsParameters> parametersOption = profile.wknoj;
            bool hasParameters = parametersOption.hzeyb;
            TlsParameters parameters = null;
            // When TlsParameters are set, jinca.imjlr gets the extension list before the hello
            // exists, and jinca.ratsr may return a different hello afterwards.
            if (hasParameters)
            {
                parametersOption = profile.wknoj;
                parameters = parametersOption.iwipu();
                jinca.imjlr(parameters, extensions);
            }
            ilkok<rhysd> identities = profile.iilep;
            bool usePreSharedKey;
            // A pre-shared key is offered only when server names are present. In that case a
            // single identity must have zgvij set, several identities are decided by ticsg testing
            // zgvij, and any other form gives false.
            if (hasServerNames)
            {
                if (!identities.rhbcl || !identities.aglwu.zgvij)
                {
                    if (identities.sjgwr)
                    {
                        holxl<rhysd> candidates = identities.oscji;
                        usePreSharedKey = candidates.ticsg(delegate (rhysd candidate)
                        {
                            return candidate.zgvij;
                        });
                    }
                    else
                    {
                        usePreSharedKey = false;
                    }
                }
                else
                {
                    usePreSharedKey = true;
                }
            }
            else
            {
                usePreSharedKey = false;
            }
            fgfsd<hjtro> preSharedKeyExtension = fgfsd<hjtro>.qpudl;
            // kpjiz is added before the pre-shared-key extension, which is the last extension this
            // method adds; TLS 1.3 requires pre_shared_key to be the last extension in a
            // ClientHello.
            if (profile.gljgb)
            {
                extensions.tmips(new kpjiz(0, (bqrsw)1));
            }
            if (usePreSharedKey)
            {
                hjtro extension = owszh.qedjp(identities);
                extensions.tmips(extension);
                preSharedKeyExtension = (fgfsd<hjtro>)extension;
            }
            pyipi hello = new pyipi((qirzk)0x303, clientRandom, legacySessionId, context.hcczw, (holxl<byte>)pyipi.ehzkq, (vaoeg)extensions, preSharedKeyExtension);
            pyipi finalHello = hasParameters ? jinca.ratsr(hello, parameters) : hello;
            if (profile.gljgb)
            {
                finalHello.nrojj(profile.mtmdd);
            }
            skwur<pyipi> result = finalHello.cwuzu ? this.AddPreSharedKeyBinders(finalHello, profile, preSharedKeyExtension, identities) : (skwur<pyipi>)finalHello;
            // The first hello is disposed when the result failed, or when the result holds another
            // object, such as one from jinca.ratsr or from the binder step. It is kept only when
            // it is the returned value.
            if (result.pjqil || (object)result.sxdnw != (object)hello)
            {
                hello.Dispose();
            }
            return result;
        }

        private skwur<pyipi> AddPreSharedKeyBinders(pyipi hello, gwnlf profile, fgfsd<hjtro> preSharedKeyExtension, ilkok<rhysd> identities)
        {
            // The encoded hello is stored in cnckq before owszh.mtxia receives the hello,
            // identities, psk list and both services; TLS 1.3 binders are computed over the
            // encoded ClientHello.
            holxl<byte> helloBytes = ctgiy.dbzab(hello);
            hello.cnckq = helloBytes;
            // iwipu reads the value out of the option, so this method expects
            // preSharedKeyExtension to hold an extension.
            ilkok<kbide> psk = preSharedKeyExtension.iwipu().szhlf.anxun;
            skwur<kkyof> bindingResult = owszh.mtxia(hello, profile, identities, psk, this.pskTicketService, this.pskBinderService);
            if (!bindingResult.vyrhx)
            {
                return (skwur<pyipi>)bindingResult.hplii;
            }
            kkyof binding = bindingResult.sxdnw;
            ilkok<xbkqe> outcome = binding.owgej;
            // A single outcome goes to cygyy.wezxh and any other form goes to cygyy.hczlt. The
            // hello returned is whatever binding.eilgp holds, which the caller compares with its
            // first hello before disposing it.
            if (outcome.rhbcl)
            {
                cygyy.wezxh(outcome.aglwu);
            }
            else
            {
                cygyy.hczlt(outcome.awdzg);
            }
            return (skwur<pyipi>)binding.eilgp;
        }

        private static ilkok<qirzk> GetSupportedVersions(gwnlf profile)
        {
            return profile.dbleu;
        }
    }
}
