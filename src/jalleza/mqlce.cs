/*
 * Wraps one scqns handshake message with a key schedule slot and records whether it owns each of
 * them, so Dispose releases only what it owns. The message's ydguk() text is captured once at
 * construction. After disposal, scylc, rdgfw, zypxl and oopve raise through yvseu.tzxpl, while
 * further Dispose calls do nothing. vzbal builds these with both ownership flags false.
 */
namespace jalleza
{
    using System;

    internal sealed class mqlce : IDisposable
    {
        [hzafr]
        private scqns message;

        [hzafr]
        private bool ownsMessage;

        [hzafr]
        private fgfsd<jzczg> keySchedule;

        private bool disposed;

        [hzafr]
        private string description;

        private bool ownsKeySchedule;

        public mqlce(scqns handshakeMessage, fgfsd<jzczg> keySchedule, bool ownKeySchedule = false, bool ownMessage = false)
        {
            // A null message is rejected because the constructor calls ydguk() on it and Dispose
            // may dispose it.
            if (handshakeMessage == null)
            {
                throw new ArgumentNullException("handshakeMessage");
            }

            this.lgfxf = ownKeySchedule;
            this.message = handshakeMessage;
            this.ownsMessage = ownMessage;
            // When ownership is requested and the slot's hzeyb is true, the object returned by
            // kxncr() on the inner jzczg is stored instead of the caller's slot, so Dispose later
            // acts on what kxncr() returned.
            if (ownKeySchedule && keySchedule.hzeyb)
            {
                this.keySchedule = (jzczg)keySchedule.iwipu().kxncr();
            }
            else
            {
                this.keySchedule = keySchedule;
            }

            this.description = handshakeMessage.ydguk();
            this.disposed = false;
        }

        public bool lgfxf
        {
            get
            {
                return this.ownsKeySchedule;
            }

            private set
            {
                this.ownsKeySchedule = value;
            }
        }

        public scqns scylc
        {
            get
            {
                this.ThrowIfDisposed();
                return this.message;
            }
        }

        public fgfsd<jzczg> rdgfw
        {
            get
            {
                this.ThrowIfDisposed();
                return this.keySchedule;
            }
        }

        public string zypxl
        {
            get
            {
                this.ThrowIfDisposed();
                return this.description;
            }
        }

        /// <summary>
        /// Gives up ownership of the key schedule: after this call Dispose leaves it alone, so
        /// another holder can take over disposing it.
        /// </summary>
        public void oopve()
        {
            this.ThrowIfDisposed();

            this.lgfxf = false;
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            // The key schedule is disposed only when owned and its slot's hzeyb is true; the
            // message is handled separately by its own flag.
            if (this.lgfxf)
            {
                if (this.keySchedule.hzeyb)
                {
                    this.keySchedule.iwipu().Dispose();
                }
            }

            if (this.ownsMessage)
            {
                this.message.Dispose();
            }

            this.disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (this.disposed)
            {
                yvseu.tzxpl(this.GetType());
            }
        }
    }
}
