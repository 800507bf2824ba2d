/*
 * Wraps a channel so that reads return a fixed block of bytes before any data from the wrapped
 * channel, while sends, shutdown and disposal go to that channel. Each read consumes prepended
 * bytes from the front, and once the remainder tests ljzfm, reads go straight to the real channel.
 */
using System;
using System.Threading.Tasks;
using Rebex;
using jalleza;

namespace jalleza
{
    internal class PrependingChannel : wajqj, jghxm, wyrbw, IDisposable, jkwqb, sawxa
    {
        private readonly wajqj realChannel;

        [hzafr]
        private holxl<byte> prependData;

        private readonly iugju sendGate;

        public PrependingChannel(wajqj realChannel, holxl<byte> prependData)
        {
            if ((realChannel == null))
            {
                throw new ArgumentNullException("realChannel");
            }

            this.realChannel = realChannel;
            this.prependData = prependData;
            this.sendGate = new iugju();
            return;

        }

        public void Dispose()
        {
            this.realChannel.Dispose();
        }

        public Task DisposeAsync()
        {
            return this.realChannel.DisposeAsync();
        }

        public bool qgevb()
        {
            return this.sendGate.duoss();
        }

        public Task<int> ReceiveAsync(ArraySegment<byte> data)
        {
            // A zero-length buffer returns azepi.hxyuh without consuming prepended bytes or
            // touching the real channel.
            if (data.Count != 0)
            {
                int count = 0;
                if (this.prependData.ljzfm)
                {
                    return this.realChannel.ReceiveAsync(data);
                }
                // Each read copies at most the buffer's size; for example, 10 prepended bytes and
                // a 4-byte buffer return 4, 4 and then 2 over three reads, and the fourth read
                // reaches the real channel.
                count = Math.Min(this.prependData.enwcm, data.Count);
                this.prependData.vodjp(0, count).mkxpz((holxl<byte>)data);
                this.prependData = this.prependData.dftbs(count);
                return azepi.mcekd<int>(count);
            }
            return azepi.hxyuh;
        }

        public Task<int> SendAsync(ArraySegment<byte> data)
        {
            // While the gate's duoss reports true, the data is not forwarded and its full length
            // is reported as sent.
            if (!this.qgevb())
            {
                return this.realChannel.SendAsync(data);
            }
            return azepi.mcekd<int>(data.Count);
        }

        public Task ShutdownAsync()
        {
            return this.realChannel.ShutdownAsync();
        }

    }
}
