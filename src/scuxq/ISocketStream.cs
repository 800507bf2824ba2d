/*
 * Socket-like stream with a settable timeout, polling in microseconds, send and receive over
 * buffer ranges, and Close.
 */
namespace scuxq
{
    internal interface ISocketStream
    {
        int Timeout { get; set; }

        bool Poll(int microseconds);

        int Receive(byte[] buffer, int offset, int count);

        int Send(byte[] buffer, int offset, int count);

        void Close();
    }
}
