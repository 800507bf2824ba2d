using System;

namespace Rebex
{
    /// <summary>
    /// Thrown when no valid licence allows the product to run.
    /// </summary>
    internal class LicenseCheckException : Exception
    {
        public LicenseCheckException(string message)
            : base(message)
        {
        }
    }
}
