/*
 * Delegate that handles an array segment asynchronously and produces an int.
 */
using System;
using System.Threading.Tasks;

namespace scuxq
{
    internal delegate Task<int> AsyncSegmentHandler<T>(ArraySegment<T> segment);
}
