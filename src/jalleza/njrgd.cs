namespace jalleza {
    /// <summary>
    /// A Pre-Shared Key exchange mode could potentially proceed without ephemeral keys (no key share).
    /// </summary>
    internal class njrgd : mcfqt {
        public const string qpngd = "PskSessionTickets are disabled.";

        private readonly iugju stateFlag;
        private int selectedIdentityIndex;
        private int? externalIdentity;
        private fgfsd<hppll> earlySecret;
        private fgfsd<Rebex.Net.TlsCipher> previousCipher;
        private rhysd sessionTicket;
        private string identityLabel;
        private holxl<byte> identityData;

        public njrgd() {
            stateFlag = new iugju();
            this.zuwpn = fgfsd<hppll>.qpudl;
            this.ripfa = fgfsd<Rebex.Net.TlsCipher>.qpudl;
            this.yphue = System.String.Empty;
            // -1 means no identity has been selected yet.
            this.iczoi = yjvjr.iwncl;
            // Null means the selected identity is not from an external source.
            this.prqmx = default(int?);
        }

        /// <summary>
        /// Gets or sets the index of the selected psk identity.
        /// </summary>
        public int iczoi {
            get { return selectedIdentityIndex; }
            set { selectedIdentityIndex = value; }
        }

        /// <summary>
        /// Gets or sets an indicator when the selected identity is from an external source.
        /// </summary>
        public int? prqmx {
            get { return externalIdentity; }
            set { externalIdentity = value; }
        }

        /// <summary>
        /// Gets or sets the early secret.
        /// </summary>
        public fgfsd<hppll> zuwpn {
            get { return earlySecret; }
            set { earlySecret = value; }
        }

        /// <summary>
        /// Gets or sets the cipher suite that was negotated in the previous TLS connection.
        /// </summary>
        public fgfsd<Rebex.Net.TlsCipher> ripfa {
            get { return previousCipher; }
            set { previousCipher = value; }
        }

        /// <summary>
        /// Session tickets are disabled, so both reading and setting always throw.
        /// </summary>
        public eqwrb<rhysd> fgvov {
            get { throw new System.InvalidOperationException(qpngd); }
            set { throw new System.InvalidOperationException(qpngd); }
        }

        public rhysd leqea {
            get { return sessionTicket; }
            set { sessionTicket = value; }
        }

        /// <summary>
        /// Reports whether the state flag is set; rqmyf sets it and mofqw clears it.
        /// </summary>
        public bool tevaq {
            get { return stateFlag.izeap; }
        }

        public string yphue {
            get { return identityLabel; }
            set { identityLabel = value; }
        }

        public holxl<byte> talue {
            get { return identityData; }
            set { identityData = value; }
        }

        /// <summary>
        /// Sets the state flag and returns the result of duoss().
        /// </summary>
        public bool rqmyf() {
            return stateFlag.duoss();
        }

        /// <summary>
        /// Clears the state flag and returns the result of ybwzg().
        /// </summary>
        public bool mofqw() {
            return stateFlag.ybwzg();
        }
    }
}
