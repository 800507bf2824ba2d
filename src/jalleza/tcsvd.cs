using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace jalleza
{
    /// <summary>
    /// Wrapper class for a <see cref="dbudv"/> value.
    /// </summary>
    internal struct tcsvd
    {
        [CompilerGenerated] [DebuggerBrowsable(DebuggerBrowsableState.Never)] private holxl<byte> cookie;

        /// <summary>
        /// Initializes a new instance of the <see cref="tcsvd"/> struct.
        /// </summary>
        public tcsvd(holxl<byte> value)
        {
            if (value.ljzfm)
                throw new System.ArgumentNullException("value");

            cookie = value;
        }

        /// <summary>
        /// Gets the value of the extension data (cookie).
        /// </summary>
        public holxl<byte> qufbw { get { return cookie; } }
    }
}
