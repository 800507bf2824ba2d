/*
 * Acts as a ksfhz state that adds newly issued session tickets to the result of base record
 * processing, and that sends, answers and applies key update messages. Each handler chains its
 * steps through rgntq.nijzc and rgntq.tvmil, so every step sees the earlier values and the last
 * selector builds the vzbal result. Ticket count and ticket mode are read from options once, in
 * the constructor. The inherited kjnwt secret is shared by ticket creation and by every key update
 * path, and those paths replace it through the fovwg key schedule.
 */
using Rebex.Net;
using Rebex.Net.Tls13.CryptoServices;
using Rebex.Net.Tls13.States;
using System;
using System.Collections.Generic;
using System.Linq;
using KeyScheduleType = Rebex.Net.Tls13.CryptoServices.KeySchedule.KeyScheduleType;

namespace jalleza
{
    class gjnyp : ksfhz
    {
        /// <summary>
        /// Used when the options hold no parameters; see GetTicketCount.
        /// </summary>
        const int DefaultTicketCount = 2;

        /// <summary> Key schedule service instance. </summary>
        readonly fovwg keySchedule;

        /// <summary> Session ticket service instance. </summary>
        readonly kgxhi ticketService;

        /// <summary>
        /// Mode passed to ticketService for every ticket, fixed at construction by
        /// SelectTicketMode.
        /// </summary>
        readonly ocsks ticketMode;

        /// <summary> Count of tickets to issue. </summary>
        readonly int ticketCount;

        /// <summary> Initializes a new instance of <see cref="gjnyp"/>. </summary>
        public gjnyp(hppih handshakeConnectionStateFactory,
            tzkix messageSerializer,
            ksfhz previousState,
            fovwg keyScheduleService,
            kgxhi serverPskSessionTicketService)
            : base(handshakeConnectionStateFactory, messageSerializer, previousState, xhpwh.gzthk)
        {
            if (keyScheduleService == null)
                throw new ArgumentNullException(nameof(keyScheduleService));

            if (serverPskSessionTicketService == null)
                throw new ArgumentNullException(nameof(serverPskSessionTicketService));

            keySchedule = keyScheduleService;
            ticketService = serverPskSessionTicketService;

            // Both values come from vluoq.wknoj after the base constructor has run, and the fields
            // are readonly, so every ticket from this instance uses the values read here.
            ticketMode = SelectTicketMode();
            ticketCount = GetTicketCount();
        }

        /// <summary>
        /// Chains base.oxion, ejxtl and IssueTickets in that order, so tickets are only created
        /// once base processing yields a state.
        /// </summary>
        protected override skwur<vzbal> oxion(tgodw messageRecord)
        {
            skwur<pjazi<vzbal, bool>> processed = rgntq.nijzc<vzbal, bool, pjazi<vzbal, bool>>(
                base.oxion(messageRecord),
                state => ejxtl(),
                (state, completed) => new pjazi<vzbal, bool>(state, completed));

            skwur<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>> withTickets =
                rgntq.nijzc<pjazi<vzbal, bool>, IEnumerable<mqlce>, ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>>(
                    processed,
                    pair => IssueTickets(),
                    (pair, tickets) => new ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>(pair, tickets));

            skwur<yfjcw<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>, vzbal>> withRecord =
                rgntq.tvmil<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>, yfjcw<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>, vzbal>>(
                    withTickets,
                    entry => new yfjcw<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>, vzbal>(entry, messageRecord.dcilh.iwipu()));

            // The result keeps tmxgs from the combined entry and lists the ticket-stage sequence
            // first, then nfsai of the value taken from messageRecord.dcilh; ToArray enumerates
            // both here.
            return rgntq.tvmil<yfjcw<ibbif<pjazi<vzbal, bool>, IEnumerable<mqlce>>, vzbal>, vzbal>(
                withRecord,
                result => new vzbal(result.omzfx.tmxgs, result.omzfx.eseey.Concat<mqlce>(result.eulef.nfsai).ToArray()));
        }

        /// <summary>
        /// Runs xxarm on the incoming message before HandleKeyUpdate. The state stays this
        /// instance, and the message list is taqau.glutd when HandleKeyUpdate yields nothing (hzeyb
        /// false).
        /// </summary>
        protected override skwur<vzbal> tgdhk(tjzop message)
        {
            skwur<fgdoq<vzkem, scqns>> received = rgntq.nijzc<vzkem, scqns, fgdoq<vzkem, scqns>>(
                GetCompleted(message),
                state => xxarm(message),
                (state, data) => new fgdoq<vzkem, scqns>(state, data));

            return rgntq.nijzc<fgdoq<vzkem, scqns>, fgfsd<mqlce>, vzbal>(
                received,
                pair => HandleKeyUpdate(message),
                (pair, response) =>
                {
                    ilkok<mqlce> messages;
                    if (!response.hzeyb)
                    {
                        messages = taqau.glutd<mqlce>();
                    }
                    else
                    {
                        messages = response.iwipu();
                    }
                    return new vzbal(this, messages);
                });
        }

        protected override skwur<vzbal> uhfed(xitch message)
        {
            // Runs xxarm on the message, then sends a key update request, then advances the
            // application secret, so the request goes out before kjnwt is replaced.
            skwur<qvqlk<scqns, tjzop>> withRequest = rgntq.nijzc<scqns, tjzop, qvqlk<scqns, tjzop>>(
                xxarm(message),
                ContinueWithKeyUpdateRequest,
                (data, request) => new qvqlk<scqns, tjzop>(data, request));

            return rgntq.nijzc<qvqlk<scqns, tjzop>, jzczg, vzbal>(withRequest, ContinueWithSecretAdvance, CreateKeyUpdateResult);
        }

        /// <summary>
        /// Issues one more ticket on demand from the current kjnwt value and keeps this state.
        /// </summary>
        protected override skwur<vzbal> lugvq(lqyak message)
        {
            return new vzbal(this, CreateTicket(kjnwt.iwipu()));
        }

        /// <summary>
        /// Builds a tjzop with vbapy.wrfbf, serializes it with zuzio and passes the data to xxarm;
        /// the final selector returns the request, not the sent data.
        /// </summary>
        skwur<tjzop> SendKeyUpdateRequest()
        {
            skwur<tdyul<tjzop, scqns>> serialized = rgntq.nijzc<tjzop, scqns, tdyul<tjzop, scqns>>(
                rgntq.ezabi<tjzop>(new tjzop(vbapy.wrfbf)),
                SerializeKeyUpdate,
                (request, data) => new tdyul<tjzop, scqns>(request, data));

            return rgntq.nijzc<tdyul<tjzop, scqns>, scqns, tjzop>(
                serialized,
                SendSerializedKeyUpdate,
                (pair, sent) => pair.zdzfp);
        }

        /// <summary>
        /// Takes the current application secret, stores keySchedule.nhccn's result in kjnwt and
        /// returns the earlier secret, which CreateKeyUpdateResult passes through kxncr.
        /// </summary>
        skwur<jzczg> AdvanceApplicationSecret()
        {
            jzczg secret = lfhhf(KeyScheduleType.Application).iwipu();
            kjnwt = keySchedule.nhccn(secret);
            return secret;
        }

        /// <summary>
        /// Example: ticketCount 0 gives an empty result, 1 wraps a single ticket, and 3 yields
        /// three tickets; all of them use the secret read once from kjnwt.
        /// </summary>
        skwur<IEnumerable<mqlce>> IssueTickets()
        {
            if (ticketCount == 0)
                return taqau.glutd<mqlce>();

            jzczg secret = kjnwt.iwipu();

            if (ticketCount == 1)
                return taqau.qfgdt<mqlce>(CreateTicket(secret));

            // Select is deferred, so CreateTicket runs each time this sequence is enumerated, for
            // example by ToArray in oxion.
            return rgntq.ezabi<IEnumerable<mqlce>>(Enumerable.Range(0, ticketCount).Select(index => CreateTicket(secret)));
        }

        mqlce CreateTicket(jzczg secret)
        {
            // The payload comes from ticketService using rbvtw, the given secret and ticketMode;
            // it is serialized with zuzio and passed to xxarm before the mqlce is built.
            gsvff ticketData = new gsvff(ticketService.cvcgp(rbvtw, secret, ticketMode).tvwcj);

            return new mqlce(
                rgntq.kaizd<scqns, scqns>(zuzio(ticketData), serialized => xxarm(serialized)).sxdnw,
                secret,
                false,
                bcodt.ndpdr);
        }

        static skwur<vzkem> GetCompleted(tjzop message)
        {
            return vzkem.aaxnw;
        }

        /// <summary>
        /// Only a message carrying vbapy.wrfbf gets a reply; any other value only moves the
        /// receiving secret forward and yields no message.
        /// </summary>
        skwur<fgfsd<mqlce>> HandleKeyUpdate(tjzop message)
        {
            if (message.wkvrm != vbapy.wrfbf)
                return UpdateReceivingSecret();

            return rgntq.tvmil<mqlce, fgfsd<mqlce>>(RespondToKeyUpdate(), nlaop.qndnk<mqlce>);
        }

        /// <summary>
        /// The secret is disposed once rlznt has used it, because it is not returned.
        /// </summary>
        fgfsd<mqlce> UpdateReceivingSecret()
        {
            jzczg secret = lfhhf(KeyScheduleType.Application).iwipu();
            kjnwt = keySchedule.rlznt(secret);
            secret.Dispose();
            return fgfsd<mqlce>.qpudl;
        }

        /// <summary>
        /// Advances both secrets, builds a reply carrying vbapy.bnvif, serializes and sends it,
        /// then returns an mqlce with the reply and kxncr of the secret, with the flag true, unlike
        /// ticket and request results.
        /// </summary>
        skwur<mqlce> RespondToKeyUpdate()
        {
            skwur<uixfx<jzczg, tjzop>> withResponse = rgntq.tvmil<jzczg, uixfx<jzczg, tjzop>>(
                UpdateBothSecrets(),
                secret => new uixfx<jzczg, tjzop>(secret, new tjzop(vbapy.bnvif)));

            skwur<meagd<uixfx<jzczg, tjzop>, scqns>> serialized = rgntq.nijzc<uixfx<jzczg, tjzop>, scqns, meagd<uixfx<jzczg, tjzop>, scqns>>(
                withResponse,
                SerializeKeyUpdateResponse,
                (pair, data) => new meagd<uixfx<jzczg, tjzop>, scqns>(pair, data));

            return rgntq.nijzc<meagd<uixfx<jzczg, tjzop>, scqns>, scqns, mqlce>(
                serialized,
                SendSerializedKeyUpdateResponse,
                (entry, sent) => new mqlce(entry.ftcqu.srhhl, entry.ftcqu.jhfky.kxncr(), true, bcodt.ndpdr));
        }

        /// <summary>
        /// lfhhf is called before kjnwt is mapped through NextSecret, and the returned secret is
        /// the value from that earlier call.
        /// </summary>
        skwur<jzczg> UpdateBothSecrets()
        {
            fgfsd<jzczg> applicationSecret = lfhhf(KeyScheduleType.Application);
            kjnwt = xbomz.kgfwv<jzczg, jzczg>(kjnwt, NextSecret);
            return applicationSecret.iwipu();
        }

        private ocsks SelectTicketMode()
        {
            var options = vluoq.wknoj;
            // If wvusl is true, the || short-circuits and iwipu is not called; otherwise jzhxh is
            // chosen only when DoNotCacheSessions is clear in Options.
            if (options.wvusl || (options.iwipu().Options & TlsOptions.DoNotCacheSessions) == 0)
                return ocsks.jzhxh;
            else
                return ocsks.dhxve;
        }

        private int GetTicketCount()
        {
            var options = vluoq.wknoj;
            if (!options.hzeyb)
                return DefaultTicketCount;

            TlsParameters parameters = options.iwipu();
            // Negative counts are clamped: a qihxs of -1 gives 0 tickets, and 5 gives 5.
            if (parameters.qihxs < 0)
                return 0;
            else
                return parameters.qihxs;
        }

        /// <summary>
        /// This method and ContinueWithSecretAdvance ignore their argument, which only fits the
        /// delegate shape rgntq.nijzc takes.
        /// </summary>
        skwur<tjzop> ContinueWithKeyUpdateRequest(scqns data)
        {
            return SendKeyUpdateRequest();
        }

        skwur<jzczg> ContinueWithSecretAdvance(qvqlk<scqns, tjzop> pair)
        {
            return AdvanceApplicationSecret();
        }

        /// <summary>
        /// Stays in this state and reports gwdcu from the sent request together with kxncr of the
        /// earlier application secret.
        /// </summary>
        vzbal CreateKeyUpdateResult(qvqlk<scqns, tjzop> pair, jzczg secret)
        {
            return new vzbal(
                this,
                new mqlce(
                    pair.gwdcu,
                    secret.kxncr(),
                    false,
                    bcodt.ndpdr)
                );
        }

        skwur<scqns> SerializeKeyUpdate(tjzop request)
        {
            return zuzio(request);
        }

        skwur<scqns> SendSerializedKeyUpdate(tdyul<tjzop, scqns> pair)
        {
            return xxarm(pair.fvtqa);
        }

        skwur<scqns> SerializeKeyUpdateResponse(uixfx<jzczg, tjzop> pair)
        {
            return zuzio(pair.srhhl);
        }

        skwur<scqns> SendSerializedKeyUpdateResponse(meagd<uixfx<jzczg, tjzop>, scqns> entry)
        {
            return xxarm(entry.hlxyx);
        }

        /// <summary>
        /// Used by UpdateBothSecrets to derive the next kjnwt through keySchedule.abbwt.
        /// </summary>
        jzczg NextSecret(jzczg secret)
        {
            return keySchedule.abbwt(secret);
        }
    }
}
