/*
 * Holds the mutable state of record processing: a flag, the handshake deserializer, processor and
 * sender states, and a message, each behind a plain get/set property. Disposing it touches only
 * the processor state.
 */
using System;

namespace jalleza {
    internal class ggfha : IDisposable {
        private bool _flag;
        public bool cfsuv {
            get { return _flag; }
            set { _flag = value; }
        }
        private lsome<scqns> _handshakeDeserializerState;
        public lsome<scqns> cltmk {
            get { return _handshakeDeserializerState; }
            set { _handshakeDeserializerState = value; }
        }
        private eikrv _handshakeProcessorState;
        public eikrv jfsme {
            get { return _handshakeProcessorState; }
            set { _handshakeProcessorState = value; }
        }
        private fwyox.dntsz _handshakeSenderState;
        public fwyox.dntsz uhzfz {
            get { return _handshakeSenderState; }
            set { _handshakeSenderState = value; }
        }
        private stkty _message;
        public stkty huvcu {
            get { return _message; }
            set { _message = value; }
        }
        public void Dispose() {
            {
                // Only jfsme is disposed, and only when it is set; cltmk, uhzfz, huvcu and the
                // flag are left as they are.
                if(jfsme != null)
                    jfsme.Dispose();
            }
        }
    }
}
