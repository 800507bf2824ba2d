using System.Linq;

namespace jalleza
{
    /// <summary>
    /// Builds the pre-shared-key data added to the opening handshake message when resuming earlier
    /// sessions. Identities and binders are kept in matching order, one of each per ticket.
    /// </summary>
    internal static class PreSharedKeyEmbedding {

        /// <summary>
        /// Derives early secrets from the resumption tickets and embeds the pre-shared key extension
        /// with computed binders into the ClientHello message.
        /// </summary>
        /// <param name="clientHello">The ClientHello message.</param>
        /// <param name="connection">The connection whose value is passed on to the secret derivation.</param>
        /// <param name="resumptionTickets">The resumption tickets.</param>
        /// <param name="identities">The pre-shared key identities.</param>
        /// <param name="secretDeriver">Derives the early secrets from the tickets.</param>
        /// <param name="binderCalculator">Computes the pre-shared key binders.</param>
        /// <returns>Modified ClientHello message and the tickets with early secrets, or the failure.</returns>
        public static skwur<PskEmbeddingResult> EmbedResumptionPsk(pyipi clientHello, gwnlf connection, ilkok<rhysd> resumptionTickets, ilkok<kbide> identities, fnegc secretDeriver, xildc binderCalculator) {
            // An empty byte sequence is passed here and again as associated data below, so secret
            // derivation and binder transcript both start with nothing before the handshake data.
            ilkok<xbkqe> ticketsWithEarlySecrets = secretDeriver.gbrmj(resumptionTickets, holxl<byte>.oyfgx, connection.rpavw());
            skwur<pyipi> result = EmbedPskBinders(clientHello, ticketsWithEarlySecrets, identities, holxl<byte>.oyfgx, binderCalculator);
            // On failure the error from embedding is passed through unchanged and the derived
            // tickets are dropped.
            if (result.vyrhx) {
                return new PskEmbeddingResult(result.sxdnw, ticketsWithEarlySecrets);
            }
            return result.hplii;
        }

        /// <summary>
        /// Computes the binders for the tickets with early secrets and embeds the pre-shared key extension
        /// into the ClientHello message.
        /// </summary>
        /// <param name="clientHello">The ClientHello message.</param>
        /// <param name="ticketsWithEarlySecrets">The tickets with early secrets.</param>
        /// <param name="identities">The pre-shared key identities.</param>
        /// <param name="associatedData">Data placed before the ClientHello data when computing the binders.</param>
        /// <param name="binderCalculator">Computes the pre-shared key binders.</param>
        /// <returns>Modified ClientHello message or the failure.</returns>
        public static skwur<pyipi> EmbedPskBinders(
            pyipi        clientHello,
            ilkok<xbkqe> ticketsWithEarlySecrets,
            ilkok<kbide> identities,
            holxl<byte>  associatedData,
            xildc        binderCalculator
        ) {
            // Binders are computed over the associated data followed by the current handshake
            // bytes, so any change to the message after this point makes them stale.
            holxl<byte> transcript = byorp.vnmow<byte>(associatedData, clientHello.cnckq);
            ilkok<qymbl> binders;
            // The single-ticket case is handled apart from the array case; both compute one binder
            // per ticket, in ticket order.
            if (ticketsWithEarlySecrets.rhbcl) {
                binders = binderCalculator.ewyeg((itsql)ticketsWithEarlySecrets.aglwu.zuuko.ffpim.eimil, transcript, ticketsWithEarlySecrets.aglwu.ztcbi);
            }
            else {
                // ToArray forces every binder to be computed now, before the extension captures
                // them, rather than lazily over the transcript.
                binders = ticketsWithEarlySecrets.awdzg.Select(ticket =>
                    binderCalculator.ewyeg((itsql)ticket.zuuko.ffpim.eimil, transcript, ticket.ztcbi)).ToArray();
            }
            // The binders list must line up index by index with the identities passed in by the
            // caller; nothing here checks their counts.
            hjtro extension = new hjtro(new sbgpr(identities, binders), bqrsw.ClientHello);
            return clientHello.nwzna(extension);
        }

        /// <summary>
        /// Creates the pre-shared key extension for the resumption tickets with placeholder binders.
        /// </summary>
        /// <param name="resumptionTickets">The resumption tickets.</param>
        /// <returns>The pre-shared key extension.</returns>
        public static hjtro CreatePlaceholderPskExtension(ilkok<rhysd> resumptionTickets) {
            // Produces an extension whose binders are placeholders sized from each ticket, so the
            // message length can be fixed before real binders are computed.
            ilkok<kbide> identities;
            ilkok<qymbl> binders;
            if (resumptionTickets.rhbcl) {
                rhysd ticket = resumptionTickets.aglwu;
                identities = new kbide(ticket.tvwcj.hpmli, ticket.eucix);
                binders = new qymbl(jcpbm.cgrik(ticket.olwcg.khvsx));
            }
            else {
                rhysd[] tickets = resumptionTickets.awdzg;
                identities = tickets.Select(t => new kbide(t.tvwcj.hpmli, t.eucix)).ToArray();
                binders = tickets.Select(t => new qymbl(jcpbm.cgrik(t.olwcg.khvsx))).ToArray();
            }
            // The extra true argument sets this extension apart from the one built with computed
            // binders above.
            return new hjtro(new sbgpr(identities, binders), bqrsw.ClientHello, true);
        }

    }

    /// <summary>
    /// Holds result of ClientHello embedding with resumption PSK.
    /// </summary>
    internal class PskEmbeddingResult {
        private pyipi   newClientHelloMessage;
        [hzafr]
        private ilkok<xbkqe> ticketsWithEarlySecrets;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PskEmbeddingResult"/> class.
        /// </summary>
        /// <param name="newClientHelloMessage">The modified ClientHello message.</param>
        /// <param name="ticketsWithEarlySecrets">The resumption tickets with early application secrets derived from them.</param>
        public PskEmbeddingResult(pyipi newClientHelloMessage, ilkok<xbkqe> ticketsWithEarlySecrets) {
            // Both values are required; a result never holds a partial success.
            if (newClientHelloMessage == null) {
                throw new System.ArgumentNullException("newClientHelloMessage");
            }
            // An empty ticket collection is rejected with the same exception type as a null
            // message.
            if (ticketsWithEarlySecrets.ewrwk) {
                throw new System.ArgumentNullException("ticketsWithEarlySecrets");
            }
            this.newClientHelloMessage = newClientHelloMessage;
            this.ticketsWithEarlySecrets = ticketsWithEarlySecrets;
        }

        /// <summary>
        /// New client hello message in case of successfully embedded psk.
        /// </summary>
        public pyipi NewClientHelloMessage {
            get { return newClientHelloMessage; }
            private set { newClientHelloMessage = value; }
        }

        /// <summary>
        /// Tickets containing early application secrets in case of successfully embedded psk.
        /// </summary>
        public ilkok<xbkqe> TicketsWithEarlySecrets {
            get { return ticketsWithEarlySecrets; }
        }
    }
}
