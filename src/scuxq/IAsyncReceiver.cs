/*
 * Receiver contract whose ReceiveAsync takes an array segment and yields an int.
 */
using System;
using System.Threading.Tasks;

namespace scuxq
{
    internal interface IAsyncReceiver : ugyam, IDisposable, dteho
    {
        Task<int> ReceiveAsync(ArraySegment<byte> data);
    }
}
