using System;

namespace Rebex.Net.Protocols.Ssh
{
    /// <summary>
    /// Represents error state of an SSH connection.
    /// </summary>
    /// <remarks>
    /// If you want to log SSH exception use SshException.ToString() method which contains details about the exception.
    /// </remarks>
    internal class SshException : Exception
    {
        /// <summary>
        /// isPublic marks whether the message may be reported to the peer; isSafe is only set by
        /// the constructors that take or copy it, and is false otherwise.
        /// </summary>
        private readonly bool isPublic;
        private readonly bool isSafe;
        private readonly jalleza.jwrva reason;

        /// <exclude/>
        public bool IsPublic { get { return this.isPublic; } }
        /// <exclude/>
        public bool IsSafe { get { return this.isSafe; } }
        /// <exclude/>
        public jalleza.jwrva Reason { get { return this.reason; } }

        /// <exclude/>
        public SshException(SshException innerException)
            : this(innerException.isPublic, innerException.reason, innerException.Message, innerException)
        {
            this.isSafe = innerException.IsSafe;
        }

        /// <exclude/>
        public SshException(bool isPublic, jalleza.jwrva reason, string message)
            : this(isPublic, reason, message, null)
        {
        }

        /// <exclude/>
        public SshException(bool isPublic, bool isSafe, jalleza.jwrva reason, string message)
            : this(isPublic, reason, message, null)
        {
            this.isSafe = isSafe;
        }

        /// <exclude/>
        public SshException(bool isPublic, jalleza.jwrva reason, string message, Exception innerException)
            : base(message, innerException)
        {
            this.isPublic = isPublic;
            this.reason = reason;
        }
    }
}
