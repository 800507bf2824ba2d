/*
 * Pairs a handshake message type (bqrsw) with an optional scqns message, and bases equality and
 * hashing on the type alone. A value built from a message and one built from just that message's
 * type therefore compare equal.
 */
namespace jalleza
{
    using System;
    using System.Collections.Generic;

    internal struct kallr : IEquatable<kallr>
    {
        [hzafr]
        private fgfsd<scqns> message;

        [hzafr]
        private bqrsw messageType;

        /// <summary>
        /// The type is read from the message itself through qtcjs.ydeyk, so it cannot disagree with
        /// the stored message.
        /// </summary>
        public kallr(scqns handshakeMessageBase)
        {
            this.message = handshakeMessageBase;
            this.messageType = handshakeMessageBase.qtcjs.ydeyk;
        }

        /// <summary>
        /// Type-only form: the message slot gets fgfsd&lt;scqns&gt;.qpudl instead of a real
        /// message.
        /// </summary>
        public kallr(bqrsw handshakeMessageType)
        {
            this.message = fgfsd<scqns>.qpudl;
            this.messageType = handshakeMessageType;
        }

        public bqrsw jhzmv
        {
            get { return this.messageType; }
        }

        public fgfsd<scqns> rkcxg
        {
            get { return this.message; }
        }

        /// <summary>
        /// The message is ignored here and in GetHashCode, which keeps the two consistent: equal
        /// values always share a hash code.
        /// </summary>
        public bool Equals(kallr other)
        {
            return EqualityComparer<bqrsw>.Default.Equals(this.messageType, other.messageType);
        }

        public override bool Equals(object obj)
        {
            return !(object.ReferenceEquals(obj, null)) && obj is kallr && this.Equals((kallr)obj);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<bqrsw>.Default.GetHashCode(this.messageType);
        }
    }
}
