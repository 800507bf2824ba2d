/*
 * Holds two flags, mount-command support and an enabled state, in an object that is not modified
 * after it is handed out. urlxg and himqx return this same instance when the requested value
 * already matches, and otherwise build a copy with only that flag changed.
 */
namespace jalleza
{
    internal class cngdp
    {
        private bool supportsMount;
        private bool isEnabled;

        /// <summary>
        /// New instances always start enabled; a disabled one is only reachable through himqx.
        /// </summary>
        public cngdp(bool supportsMountCommand)
        {
            dwtvo = supportsMountCommand;
            ipxlo = true;
        }

        public bool dwtvo
        {
            get
            {
                return supportsMount;
            }
            private set
            {
                supportsMount = value;
            }
        }

        public bool ipxlo
        {
            get
            {
                return isEnabled;
            }
            private set
            {
                isEnabled = value;
            }
        }

        /// <summary>
        /// The copy keeps the current enabled flag by passing it on to himqx, which returns the
        /// fresh copy unchanged when that flag is already true.
        /// </summary>
        public cngdp urlxg(bool supportsMountCommand)
        {
            if (dwtvo != supportsMountCommand)
                return new cngdp(supportsMountCommand).himqx(ipxlo);
            return this;
        }

        public cngdp himqx(bool enabled)
        {
            if (ipxlo != enabled)
            {
                cngdp copy = new cngdp(dwtvo);
                copy.ipxlo = enabled;
                return copy;
            }
            return this;
        }
    }
}
