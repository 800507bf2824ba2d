namespace Rebex
{
    internal static class ProductInfo
    {
        /// <summary>
        /// Returns the edition of this build, the one a licence must be issued for.
        /// </summary>
        public static string GetEdition()
        {
            return "FileServer";
        }
    }
}
