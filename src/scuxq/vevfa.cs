/*
 * Generic delegate that maps one input value to an output value.
 */
namespace scuxq
{
    internal delegate TOutput Projection<TInput, TOutput>(TInput input);
}
