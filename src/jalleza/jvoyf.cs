/*
 * Builds one unmanaged block made of a header plus a fixed number of entries, each holding a
 * length, a flags word and a pointer, so native code can reach a list of buffers through one
 * address. The header has the same shape as arwcx: a zero, the entry count, and a pointer to the
 * first entry. usxke copies managed bytes into blocks this object owns, yejik points an entry at a
 * block the caller owns, and fbwdh copies an entry's bytes back out. Dispose releases the header
 * and the owned blocks. The static yleal builds a standalone block with a 32-byte header before
 * the data.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace jalleza
{
    /// <summary>
    /// Manages an array of byte arrays and exposes it as a block of memory directly passable to native code.
    /// </summary>
    internal sealed class jvoyf : IDisposable
    {
        /// <summary>
        /// Header and all entries live in this one allocation; aszay returns its address.
        /// </summary>
        private cbiel m_arrayHandle;
        /// <summary>
        /// One slot per entry for blocks created by usxke; a null slot means the entry is empty or
        /// points at memory this object does not own.
        /// </summary>
        private cbiel[] m_memoryHandles;
        /// <summary>
        /// Two 4-byte ints plus one pointer: 12 bytes in a 32-bit process, 16 in a 64-bit one.
        /// </summary>
        private int m_arrayEntrySize;
        private bool m_disposed;

        /// <summary>
        /// Creates empty array.
        /// </summary>
        private jvoyf()
        {
            this.m_arrayHandle = null;
            this.m_memoryHandles = new cbiel[0];
            // Marking the empty instance disposed makes Dispose skip it. With a null header, aszay
            // returns IntPtr.Zero. The zero-length slot array makes every index check in usxke,
            // yejik and fbwdh throw.
            this.m_disposed = true;
        }

        /// <summary>
        /// Gets an empty static array.
        /// </summary>
        public static jvoyf wsalr
        {
            // Every caller gets the same instance, created once in the static field bpizo.
            get { return bpizo; }
        }


        /// <summary>
        /// True for the shared empty instance.
        /// </summary>
        public bool roski
        {
            get { return this.m_disposed; }
            private set { this.m_disposed = value; }
        }


        /// <summary>
        /// Creates a block of memory representing array of fixed length.
        /// </summary>
        /// <param name="count">Number of items in the array.</param>
        public jvoyf(int count)
        {
            if (count < 1) throw new ArgumentOutOfRangeException("count");

            // cache the size of each array item, create array header and memory handles
            this.m_arrayEntrySize = 8 + IntPtr.Size;
            // Worked example: count 3 in a 64-bit process gives a 16-byte header plus three
            // 16-byte entries, 64 bytes in all, and the header's pointer holds the block address
            // plus 16.
            this.m_arrayHandle = new cbiel(this.m_arrayEntrySize + (count * this.m_arrayEntrySize));
            this.m_arrayHandle.snoub(0, 0);
            this.m_arrayHandle.snoub(4, count);
            this.m_arrayHandle.njuib(8, this.m_arrayHandle.kquca() + this.m_arrayEntrySize);
            this.m_memoryHandles = new cbiel[count];

            // initialize array of nulls
            for (int index = 0; index < count; index++)
            {
                // The header takes the first slot, so entry i starts at (i + 1) times the entry
                // size; index 2 on 64-bit starts at byte 48.
                int offset = this.m_arrayEntrySize + (this.m_arrayEntrySize * index);
                this.m_arrayHandle.snoub(offset, 0);
                this.m_arrayHandle.snoub(offset + 4, 0);
                this.m_arrayHandle.njuib(offset + 8, IntPtr.Zero);
            }

            this.m_disposed = false;
        }


        public IntPtr aszay()
        {
            if (this.m_arrayHandle == null)
                return IntPtr.Zero;

            return this.m_arrayHandle.kquca();
        }


        /// <summary>
        /// Fills an entry with a copy of p_byte and the given flags, keeping the copy in
        /// m_memoryHandles so Dispose frees it. A null p_byte stores length 0 and a zero pointer.
        /// </summary>
        public void usxke(int index, int flags, byte[] p_byte)
        {
            if (index < 0 || index >= this.m_memoryHandles.Length)
                throw new ArgumentOutOfRangeException("index");

            int length;
            IntPtr mem;

            if (p_byte != null)
            {
                length = p_byte.Length;
                cbiel hglobal = cbiel.wliqf(p_byte);
                this.m_memoryHandles[index] = hglobal;
                mem = (IntPtr)hglobal.kquca();
            }
            else
            {
                length = 0;
                this.m_memoryHandles[index] = null;
                mem = IntPtr.Zero;
            }

            int offset = this.m_arrayEntrySize + (this.m_arrayEntrySize * index);
            this.m_arrayHandle.snoub(offset, length);
            this.m_arrayHandle.snoub(offset + 4, flags);
            this.m_arrayHandle.njuib(offset + 8, mem);
        }


        /// <summary>
        /// Points an entry at hglobal without taking ownership. The slot is cleared so Dispose
        /// leaves hglobal alone, and the caller must keep it alive while native code uses the
        /// array.
        /// </summary>
        public void yejik(int index, int flags, cbiel hglobal)
        {
            if (index < 0 || index >= this.m_memoryHandles.Length)
                throw new ArgumentOutOfRangeException("index");

            this.m_memoryHandles[index] = null;

            int offset = this.m_arrayEntrySize + (this.m_arrayEntrySize * index);
            this.m_arrayHandle.snoub(offset, hglobal.tnwsg);
            this.m_arrayHandle.snoub(offset + 4, flags);
            this.m_arrayHandle.njuib(offset + 8, hglobal.kquca());
        }


        /// <summary>
        /// Copies into a new managed array whatever length and pointer the entry currently holds,
        /// so values written there by native code are picked up. A zero pointer yields null.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public byte[] fbwdh(int index)
        {
            if (index < 0 || index >= this.m_memoryHandles.Length)
                throw new ArgumentOutOfRangeException("index");

            int offset = this.m_arrayEntrySize + (this.m_arrayEntrySize * index);
            int length = this.m_arrayHandle.egupa(offset);
            IntPtr mem = this.m_arrayHandle.neezm(offset + 8);

            if (mem == IntPtr.Zero)
                return null;

            byte[] buffer = new byte[length];
            Marshal.Copy(mem, buffer, 0, length);

            // we must keep them alive until we have finished marshaling
            GC.KeepAlive(this.m_memoryHandles);
            GC.KeepAlive(this.m_arrayHandle);

            return buffer;
        }


        /// <summary>
        /// Builds a block tied to no instance. Bytes 0 to 23 are six zero ints, offset 24 holds the
        /// data length, offset 28 holds 32 (the data offset), and the data starts at 32. For
        /// example, 5 input bytes give a 37-byte block. The caller owns the result, which can be
        /// passed to yejik.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public static cbiel yleal(byte[] p_byte)
        {
            if (p_byte == null)
                return null;

            // create global memory block with a 32-byte header
            int headerSize = 32;

            cbiel hglobal = new cbiel(headerSize + p_byte.Length);

            for (int index = 0; index < 6; index++)
                hglobal.snoub(4 * index, 0);

            hglobal.snoub(24, p_byte.Length);
            hglobal.snoub(28, headerSize);
            hglobal.sfpll(p_byte, 0, p_byte.Length, headerSize);

            return hglobal;
        }

        #region "Dispose pattern"

        public void Dispose()
        {
            if (this.m_disposed == false)
            {
                cbiel m_arrayHandle = this.m_arrayHandle;

                if (m_arrayHandle != null)
                {
                    // Swapping the field to null before disposing means only the caller that wins
                    // the exchange releases the header. Concurrent or repeated calls therefore
                    // cannot dispose it twice.
                    if (Interlocked.CompareExchange<cbiel>(ref this.m_arrayHandle, null, m_arrayHandle)
                        == m_arrayHandle)
                    {
                        m_arrayHandle.Dispose();
                    }
                }

                cbiel[] m_memoryHandles = this.m_memoryHandles;
                if ((m_memoryHandles != null) &&
                    (Interlocked.CompareExchange<cbiel[]>(ref this.m_memoryHandles, null, m_memoryHandles)
                    == m_memoryHandles))
                {
                    // Only slots filled by usxke are non-null, so blocks attached through yejik
                    // stay with their owner.
                    for (int index = 0; index < m_memoryHandles.Length; index++)
                    {
                        cbiel hglobal = m_memoryHandles[index];
                        if (hglobal != null)
                            hglobal.Dispose();
                    }
                }
            }
        }

        #endregion


        // empty array value
        private static readonly jvoyf bpizo = new jvoyf();
    }
}
