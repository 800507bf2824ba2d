using System;

namespace Rebex
{
    internal static class ExceptionHelper
    {
        /// <summary>
        /// Creates the exception for an argument whose value is out of the accepted range.
        /// </summary>
        public static ArgumentException CreateArgumentException(string paramName, object value, string message)
        {
            return new ArgumentOutOfRangeException(paramName, value, message);
        }
    }
}
