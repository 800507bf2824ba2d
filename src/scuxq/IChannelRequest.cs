/*
 * Channel request contract. Initialize sets the id, name, operation, active flag, channel, window
 * size and callback, Reset is its counterpart, and getters report the window and packet sizes.
 */
namespace scuxq
{
    internal interface IChannelRequest
    {
        int Id { get; }

        string Name { get; }

        nwlmm Channel { get; }

        ITransferOperation Operation { get; }

        bool IsActive { get; }

        void Reset();

        void Initialize(int id, string name, ITransferOperation operation, bool isActive, nwlmm channel, int windowSize, sidbm<ctzij> callback);

        int GetWindowSize();

        int GetPacketSize();
    }
}
