namespace jalleza
{
    /// <summary>
    /// Extension methods for <see cref="OuterServiceRequest"/>.
    /// </summary>
    internal static class OuterServiceRequestEx
    {
        /// <summary>
        /// Determines whether the created ticket should be kept in the memory cache.
        /// </summary>
        public static bool IsMemoryCacheRequested(this OuterServiceRequest outerServiceRequest)
        {
            // The flag test means any request without DoNotCache set, including Default, is
            // cached.
            return (outerServiceRequest & OuterServiceRequest.DoNotCache) == 0;
        }
    }
}
