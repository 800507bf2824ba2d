/*
 * Same shape as SegmentHandler: it takes an array segment and returns an int.
 */
using System;

namespace scuxq
{
    internal delegate int SegmentCallback<T>(ArraySegment<T> segment);
}
