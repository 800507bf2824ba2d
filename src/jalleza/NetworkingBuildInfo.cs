/*
 * Builds a fresh build-info record for the Networking component from fixed values.
 */
namespace jalleza
{
    internal static class NetworkingBuildInfo
    {
        public static ldrca Create()
        {
            return new ldrca(hpanw.pklgz, "Networking", 8755, "7.0.8755", ".NET Framework 4.0-4.8", ccezt.bttwy);
        }
    }
}
