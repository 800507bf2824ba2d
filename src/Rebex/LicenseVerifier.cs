namespace Rebex
{
    internal static class LicenseVerifier
    {
        /// <summary>
        /// Checks that a licence allows the edition to run. No licence is present in this build,
        /// so the check always refuses.
        /// </summary>
        /// <exception cref="LicenseCheckException">No licence for the edition was found.</exception>
        public static void Verify(string edition)
        {
            throw new LicenseCheckException("No license found for " + edition + ". The server cannot be started without a license.");
        }
    }
}
