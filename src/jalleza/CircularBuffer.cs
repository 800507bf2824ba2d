/*
 * A fixed-size byte ring: Write appends after the unread data and Read consumes from the front,
 * both under one lock, and a copy is split in two when its span crosses the end of the array.
 */
using System;

namespace jalleza
{
    internal class CircularBuffer
    {
        private readonly object syncRoot = new object();

        private readonly byte[] buffer;

        /// <summary>
        /// Index of the oldest unread byte; together with count it marks the unread span, which may
        /// wrap past the array end.
        /// </summary>
        private int readPosition;

        private int count;

        public int Capacity => buffer.Length;

        public int FreeSpace => buffer.Length - count;

        public int Count => count;

        public CircularBuffer(int capacity)
        {
            buffer = new byte[capacity];
        }

        public void Write(byte[] value, int offset, int count)
        {
            lock (syncRoot)
            {
                if (count > FreeSpace)
                {
                    throw new InvalidOperationException("Not enough space in the buffer.");
                }
                // Writing starts just past the unread data. For example, with capacity 8,
                // readPosition 6 and count 1 it starts at 7, so 3 bytes go 1 to index 7 and 2 to
                // indices 0 and 1.
                int num = (readPosition + this.count) % buffer.Length;
                this.count += count;
                int num2 = buffer.Length - num;
                if (count <= num2)
                {
                    Array.Copy(value, offset, buffer, num, count);
                    return;
                }
                Array.Copy(value, offset, buffer, num, num2);
                Array.Copy(value, offset + num2, buffer, 0, count - num2);
            }
        }

        public int Read(byte[] target, int offset, int count)
        {
            lock (syncRoot)
            {
                // A request larger than the buffered amount is cut down, and an empty buffer
                // returns 0 without copying.
                count = Math.Min(count, this.count);
                if (count == 0)
                {
                    return 0;
                }
                int num = buffer.Length - readPosition;
                if (count <= num)
                {
                    Array.Copy(buffer, readPosition, target, offset, count);
                    readPosition = (readPosition + count) % buffer.Length;
                }
                else
                {
                    Array.Copy(buffer, readPosition, target, offset, num);
                    // After a wrapping read, the read position is the number of bytes taken from
                    // the array start. For example, capacity 8, position 6 and 4 bytes takes 2
                    // from the end and leaves the position at 2.
                    readPosition = count - num;
                    Array.Copy(buffer, 0, target, offset + num, readPosition);
                }
                this.count -= count;
                return count;
            }
        }
    }
}
