#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace jalleza
{
    /// <summary>
    /// Structure for passing an array to native methods which require
    /// array of pointers and lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct arwcx
    {
        /// <summary>
        /// Sequential layout fixes the native field order: count of items in use, allocated count,
        /// then a pointer to the first entry.
        /// </summary>
        private int m_length;
        private int m_allocatedLength;
        private IntPtr m_buffer;

        public arwcx(IntPtr buffer, int count)
        {
            // Starts with no items in use. Native code reads the allocated count as capacity.
            m_length = 0;
            m_allocatedLength = count;
            m_buffer = buffer;
        }
    }
}
