/*
 * Generic one-argument delegate that converts an input into an output.
 */
namespace scuxq
{
    internal delegate TOutput Transform<TInput, TOutput>(TInput input);
}
