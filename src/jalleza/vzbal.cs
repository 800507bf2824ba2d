/*
 * Bundles the outcome of a handshake step: the next eikrv state, the xhpwh (aqhkk) and key
 * schedule (kjnwt) read from that state when the value is built, and the messages to send as mqlce
 * pairs. Messages given as plain scqns are each paired with the next state's key schedule with
 * neither ownership flag set, so disposing such a pair leaves both the message and the key
 * schedule alone.
 */
namespace jalleza
{
    using System;

    internal struct vzbal : IEquatable<vzbal>
    {
        [hzafr]
        private xhpwh localState;

        [hzafr]
        private eikrv nextState;

        [hzafr]
        private ilkok<mqlce> messages;

        [hzafr]
        private fgfsd<jzczg> keySchedule;

        /// <summary>
        /// Passes taqau.glutd&lt;mqlce&gt;() as the message list, which is also what the scqns
        /// overload stores when its list's ewrwk is true.
        /// </summary>
        public vzbal(eikrv nextState) : this(nextState, taqau.glutd<mqlce>())
        {
        }

        public vzbal(eikrv nextState, ilkok<scqns> toSendMessages)
        {
            if (nextState == null)
            {
                throw new ArgumentNullException("nextState");
            }

            this.nextState = nextState;
            this.localState = nextState.aqhkk;
            this.keySchedule = nextState.kjnwt;
            // Three shapes of ilkok are handled: when ewrwk is true the glutd list is stored, when
            // rhbcl is true aglwu is wrapped in a single mqlce, and otherwise each element becomes
            // its own pair.
            if (toSendMessages.ewrwk)
            {
                this.messages = taqau.glutd<mqlce>();
                return;
            }

            if (toSendMessages.rhbcl)
            {
                this.messages = new mqlce(toSendMessages.aglwu, nextState.kjnwt, false, false);
                return;
            }

            // The array is sized by ktibz, while the loop runs to awdzg.Length and reads by index,
            // so these two counts must agree.
            mqlce[] pairs = new mqlce[toSendMessages.ktibz];
            for (int index = 0; index < toSendMessages.awdzg.Length; index++)
            {
                scqns message = toSendMessages[index];
                pairs[index] = new mqlce(message, nextState.kjnwt, false, false);
            }

            this.messages = pairs;
        }

        /// <summary>
        /// Takes the pairs as given, so their ownership flags and key schedules can differ from
        /// nextState.kjnwt, while kcwgo still reports kjnwt.
        /// </summary>
        public vzbal(eikrv nextState, ilkok<mqlce> messageWithKeySchedulePairs)
        {
            if (nextState == null)
            {
                throw new ArgumentNullException("nextState");
            }

            this.nextState = nextState;
            this.localState = nextState.aqhkk;
            this.keySchedule = nextState.kjnwt;
            this.messages = messageWithKeySchedulePairs;
        }

        public xhpwh jtjqs
        {
            get
            {
                return this.localState;
            }
        }

        public eikrv tmxgs
        {
            get
            {
                return this.nextState;
            }
        }

        public ilkok<mqlce> eseey
        {
            get
            {
                return this.messages;
            }
        }

        public fgfsd<jzczg> kcwgo
        {
            get
            {
                return this.keySchedule;
            }
        }

        /// <summary>
        /// Compares all four fields; nextState goes through object.Equals, which also handles the
        /// null in default(vzbal), and the key schedule uses suqbj.
        /// </summary>
        public bool Equals(vzbal other)
        {
            return this.localState == other.localState && object.Equals(this.nextState, other.nextState) && this.messages.Equals(other.messages) && this.keySchedule.suqbj(other.keySchedule);
        }

        public override bool Equals(object obj)
        {
            return !(object.ReferenceEquals(obj, null)) && obj is vzbal && this.Equals((vzbal)obj);
        }

        public override int GetHashCode()
        {
            // Multiply-by-397 XOR chain in which a null nextState counts as 0, and overflow wraps
            // in the default unchecked context. Example: localState 1 with the other three hashes
            // 0 gives ((1*397 ^ 0)*397 ^ 0)*397 ^ 0 = 62,570,773.
            return ((((int)this.localState * 397 ^ (!(object.ReferenceEquals(this.nextState, null)) ? this.nextState.GetHashCode() : 0)) * 397 ^ this.messages.GetHashCode()) * 397) ^ this.keySchedule.GetHashCode();
        }

        /// <summary>
        /// Prints jtjqs, the xhpwh read from the next state, formatted through apdrl.kmceu.
        /// </summary>
        public override string ToString()
        {
            return apdrl.kmceu("NextState: {0}", this.jtjqs);
        }
    }
}
