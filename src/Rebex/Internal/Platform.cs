using System;

namespace Rebex.Internal
{
    /// <summary>
    /// Facts about the runtime and operating system the library runs on.
    /// </summary>
    internal static class Platform
    {
        private static readonly bool isMono;
        private static readonly bool isUnix;

        static Platform()
        {
            isMono = Type.GetType("Mono.Runtime") != null;
            isUnix = !OperatingSystem.IsWindows();
        }

        /// <summary>
        /// Detects the platform; later calls do nothing.
        /// </summary>
        public static void Initialize()
        {
        }

        public static bool IsMono
        {
            get { return isMono; }
        }

        public static bool IsUnix
        {
            get { return isUnix; }
        }

        /// <summary>
        /// Returns the version of the assembly that declares the type.
        /// </summary>
        public static Version GetVersion(Type type)
        {
            return type.Assembly.GetName().Version;
        }
    }
}
