/*
 * Synchronous delegate that handles an array segment and returns an int.
 */
using System;

namespace scuxq
{
    internal delegate int SegmentHandler<T>(ArraySegment<T> segment);
}
