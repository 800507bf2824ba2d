namespace jalleza
{
    /// <summary>
    /// Defines sftp service name and version.
    /// </summary>
    internal static class mkmoi
    {
        /// <summary>
        /// Gets value to be sent to the client when SFTP version is queried.
        /// </summary>
        /// <returns>
        /// SFTP version string.
        /// </returns>
        public static ldrca jiemt()
        {
            // Every call builds a new version object carrying the name "FileServer", the version
            // 8755, "7.0.8755" and the supported framework range.
            return new ldrca(hpanw.dizih, "FileServer", 8755, "7.0.8755", ".NET Framework 4.0-4.8", ccezt.bttwy);
        }
    }
}
