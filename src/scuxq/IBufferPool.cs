/*
 * Pool contract that rents a buffer of a given size and takes it back through Return.
 */
namespace scuxq
{
    internal interface IBufferPool<T>
    {
        dzeih<T> Rent(int size);

        void Return(dzeih<T> buffer);
    }
}
