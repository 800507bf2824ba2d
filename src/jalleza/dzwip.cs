using System;

namespace jalleza
{
    internal static class dzwip
    {
        /// <summary>
        /// True when console output goes to a file or a pipe, where colours mean nothing.
        /// </summary>
        public static bool flxob
        {
            get { return Console.IsOutputRedirected; }
        }

        /// <summary>
        /// True where code cannot be compiled at run time, so reflection calls stand in for
        /// compiled expressions.
        /// </summary>
        public static bool ujyfi
        {
            get { return !System.Runtime.CompilerServices.RuntimeFeature.IsDynamicCodeCompiled; }
        }

        /// <summary>
        /// The line separator of this platform's text files.
        /// </summary>
        public static string nhxdp
        {
            get { return Environment.NewLine; }
        }

        /// <summary>
        /// Checks that offset and count describe a range inside the buffer.
        /// </summary>
        public static void yqzwb(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentOutOfRangeException("offset");
            if (count < 0 || count > buffer.Length - offset)
                throw new ArgumentOutOfRangeException("count");
        }
    }
}
