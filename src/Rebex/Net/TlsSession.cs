/*
 * Keeps a process-wide table of resumable TLS sessions keyed by a string id, which is either
 * unpadded base64 of the session id bytes or a ticket's zgdjn. Entries expire from their creation
 * time or their last use, and jwrgt prunes them. Every access to the table happens under its
 * SyncRoot lock.
 */
using System;
using System.Collections;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
	internal class TlsSession
	{
		/// <summary>
		/// 1,800,000 ms (30 minutes), measured from lastUsed once a session has been used.
		/// </summary>
		private const long timeout_ignored = 30 * 60 * 1000;

        /// <summary>
        /// 300,000 ms (5 minutes), measured from creation for a session that has never been used.
        /// </summary>
        private const long psk_timeout_expired = 5 * 60 * 1000;

		/// <summary>
		/// 86,400,000 ms (24 hours): an absolute limit from creation that applies whether or not
		/// the session was used.
		/// </summary>
		private const long timeout_sec = 24 * 3600 * 1000;
		
		/// <summary>
		/// jwrgt prunes at most once per 60,000 ms, and only when the table holds at least 100
		/// entries.
		/// </summary>
		private const long timeout_minimum = 60 * 1000;
		private const int max_unreferenced_count = 100;
		
		[jalleza.hzafr]
		private jalleza.fgfsd<jalleza.rhysd> ticket;
	    
	    private readonly string myId;

        private long lastUsed;

        private readonly long created;

	    private readonly byte[] sessionIdBytes;

	    private readonly byte[] masterSecretBytes;

        private readonly CertificateChain clientChain;

        private readonly CertificateChain serverChain;

        private readonly bool extendedMasterSecretUsed;

        private bool wasUsed;

        internal string vxabn
        {
            get { return myId; }
        }

        public override string ToString()
        {
            return myId;
        }

        /// <summary>
        /// Marks the session as used and refreshes lastUsed, which switches IsExpired from the
        /// 5-minute rule to the 30-minute rule.
        /// </summary>
        internal void afkvb()
        {
            wasUsed = true;
            lastUsed = jalleza.dzwip.wsyww;
        }

        private static Hashtable sessions = new Hashtable();
        internal static object seoxa { get { return sessions.SyncRoot; } }

        internal static void qhuqi(string p0, TlsSession p1)
        {
            lock (seoxa)
            {
                // A null session adds a placeholder with no master secret, and only if the key is
                // absent, so an existing entry is never overwritten by a placeholder.
                if (p1 == null)
                {
                    if (!sessions.ContainsKey(p0))
                        sessions.Add(p0, new TlsSession(p0, null, null, null, null, false));
                    return;
                }
                if (!p1.hsupp)
                    throw new InvalidOperationException("Wrong TLS session usage.");
                TlsSession session = sessions[p0] as TlsSession;
                // Replacing an entry is allowed only when the existing one is a placeholder
                // (cujic).
                if (session != null && !session.cujic)
                    throw new ArgumentException("This session was already added into session cache.");
                sessions[p0] = p1;
            }
        }
        internal static TlsSession jkpdz(string p0)
        {
            TlsSession session;
            lock (seoxa)
            {
                // Only the read is locked; the checks after it run outside the lock, and expired
                // or placeholder entries are left in the table for jwrgt.
                session = sessions[p0] as TlsSession;
            }
            if (session == null)
                return null;
            if (session.cujic || IsExpired(session, jalleza.dzwip.wsyww))
                return null;
            session.afkvb();
            return session;
        }
        internal static string juntc(byte[] session_id)
        {
            if (session_id == null || session_id.Length <= 0)
                return null;
            // For example, the bytes {0} encode to "AA==", which is stored as "AA".
            return Convert.ToBase64String(session_id, 0, session_id.Length).TrimEnd('=');
        }

        private static long lastCleanup = jalleza.dzwip.wsyww;

        internal static void jwrgt()
        {
            lock (seoxa)
            {
                long num1 = jalleza.dzwip.wsyww;
                // Both gates must pass before any pruning happens.
                if (num1 - lastCleanup < timeout_minimum || sessions.Count < max_unreferenced_count)
                    return;
                jalleza.ljkvq<string, jalleza.dsjzz<string>> dictionary = jalleza.blnea.fnpvo<string>(8);
                foreach (TlsSession current in sessions.Values)
                {
                    // Keys are collected first, because removing from the Hashtable while
                    // enumerating its Values would invalidate the enumerator.
                    if (IsExpired(current, num1))
                        dictionary.jcgbv(current.vxabn);
                }
                using (jalleza.ljkvq<string, jalleza.dsjzz<string>>.fwanh yvfsb = dictionary.hyaxs())
				{
					while (yvfsb.MoveNext())
						sessions.Remove(yvfsb.Current);
				}
				lastCleanup = num1;
				dictionary.neewz();
            }
        }

	    private static bool IsExpired(TlsSession p0, long p1)
	    {
		    // Example: an unused session created 6 minutes ago has 360,000 > 300,000, so it is
		    // expired; a used session last touched 20 minutes ago but created 25 hours ago is
		    // still expired by the 24-hour limit.
		    return (!p0.wasUsed ? p1 - p0.created > psk_timeout_expired : p1 - p0.lastUsed > timeout_ignored) || p1 - p0.created > timeout_sec;
	    }

        internal byte[] qmgtm
        {
            get { return sessionIdBytes; }
        }

        internal byte[] gkshs
        {
            get { return masterSecretBytes; }
        }

        internal CertificateChain clofc
        {
            get { return clientChain; }
        }

        internal CertificateChain qjwjy
        {
            get { return serverChain; }
        }

        internal bool pwlna
        {
            get { return extendedMasterSecretUsed; }
        }

        internal jalleza.fgfsd<jalleza.rhysd> hcpds { get { return ticket; } }
				internal bool hsupp { get { return hcpds.hzeyb; } }

	    internal bool cujic
	    {
		    // Placeholders and sessions built from a ticket have no master secret, so both count
		    // as cujic, and jkpdz returns null for them.
		    get { return gkshs == null; }
	    }

        internal TlsSession(byte[] ID, byte[] masterSecret, CertificateChain serverCertificateChain, CertificateChain clientCertificateChain, bool extendedMasterSecretEnabled)
            : this(juntc(ID), ID, masterSecret, serverCertificateChain, clientCertificateChain, extendedMasterSecretEnabled)
        {
        }

        private TlsSession(string id, byte[] ID, byte[] masterSecret, CertificateChain serverCertificateChain, CertificateChain clientCertificateChain, bool extendedMasterSecretEnabled)
        {
            myId = id;
            lastUsed = created = jalleza.dzwip.wsyww;
            sessionIdBytes = ID;
            masterSecretBytes = masterSecret;
            serverChain = serverCertificateChain;
            clientChain = clientCertificateChain;
            extendedMasterSecretUsed = extendedMasterSecretEnabled;
            ticket = jalleza.fgfsd<jalleza.rhysd>.qpudl;
        }

        /// <summary>
        /// Builds a ticket-backed session that has no session id bytes, master secret or
        /// certificate chains; its key is the ticket's zgdjn.
        /// </summary>
        internal TlsSession(jalleza.rhysd pskSessionTicket)
        {
            if (pskSessionTicket == null)
                throw new ArgumentNullException("pskSessionTicket");
            // Both timestamps start equal, so the session ages from this moment.
            lastUsed = created = jalleza.dzwip.wsyww;
            myId = pskSessionTicket.zgdjn;
            ticket = pskSessionTicket;
        }
    }
}
