namespace Rebex.Net.Servers
{
    using System;
    using System.IO;
    using jalleza;

    /// <summary>
    /// Represents the console of a shell session.
    /// </summary>
    public class SshConsole
    {
        private readonly wbour process;
        private readonly dhctl context;
        private readonly bool hasPseudoTerminal;
        private readonly string currentPath;

        /// <summary>
        /// The console only forwards calls to the shell process. currentPath is captured once here,
        /// so later changes of folder in the session are not reflected by CurrentPath.
        /// </summary>
        internal SshConsole(wbour process, dhctl context, bool hasPseudoTerminal, string currentPath)
        {
            this.process = process;
            this.context = context;
            this.hasPseudoTerminal = hasPseudoTerminal;
            this.currentPath = currentPath;
        }

        /// <summary>
        /// Gets the user context of this console.
        /// </summary>
        public ServerUser User
        {
            // This returns null when the context's user is not a ServerUser.
            get { return this.context.bzltb as ServerUser; }
        }

        /// <summary>
        /// Indicates whether the remote side has a pseudo-terminal.
        /// </summary>
        public bool HasPseudoTerminal
        {
            get { return this.hasPseudoTerminal; }
        }

        /// <summary>
        /// Gets the current (virtual remote path) work folder of this user.
        /// </summary>
        public string CurrentPath
        {
            get { return this.currentPath; }
        }

        /// <summary>
        /// Clears the contents of the display.
        /// </summary>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void Clear()
        {
            // Every console operation turns the ObjectDisposedException thrown by a closed shell
            // process into an IOException, so callers need to catch only IOException. The stream
            // getters below skip this conversion and return the process streams directly.
            try
            {
                this.process.Clear();
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Writes the text representation of the specified array of objects to the standard output stream using the specified format information.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <exception cref="ArgumentNullException"><paramref name="format"/> is <see langword="null"/>.</exception>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void Write(string format, params object[] args)
        {
            try
            {
                this.process.Write(format, args);
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Writes the text representation of the specified array of objects, followed by the current line terminator, to the standard output stream using the specified format information.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An array of objects to write using format.</param>
        /// <exception cref="ArgumentNullException"><paramref name="format"/> is <see langword="null"/>.</exception>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void WriteLine(string format, params object[] args)
        {
            try
            {
                this.process.WriteLine(format, args);
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Writes the text representation of the specified object to the standard output stream.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void Write(object value)
        {
            try
            {
                this.process.WriteValue(value);
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Writes the text representation of the specified object, following by the current line terminator, to the standard output stream.
        /// </summary>
        /// <param name="value">The value to write.</param>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void WriteLine(object value)
        {
            try
            {
                this.process.WriteLine(value);
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Writes the current line terminator to the standard output stream.
        /// </summary>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public void WriteLine()
        {
            try
            {
                this.process.WriteLine();
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Reads the next character from the standard input stream.
        /// </summary>
        /// <returns>The next character from the input stream, or null if no more characters are available.</returns>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public char? ReadChar()
        {
            try
            {
                // A null result means that no more input is available, so it should not be read as
                // an empty key.
                return this.process.ReadChar();
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// Reads the next line of characters from the standard input stream.
        /// </summary>
        /// <returns>The next line of characters from the input stream, or <see langword="null"/> if no more lines are available.</returns>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        /// <seealso cref="ReadLine(bool)"/>
        public string ReadLine()
        {
            return this.ReadLine(false);
        }

        /// <summary>
        /// Reads the next line of characters from the standard input stream.
        /// </summary>
        /// <param name="passwordMode">Switches the listener into <i>password entry</i> method.</param>
        /// <returns>The next line of characters from the input stream, or <see langword="null"/> if no more lines are available.</returns>
        /// <exception cref="IOException">Channel has been shut down.</exception>
        public string ReadLine(bool passwordMode)
        {
            try
            {
                // In password mode the listener switches to password entry, so the typed input is
                // not echoed back to the remote side.
                return this.process.ReadLine(passwordMode);
            }
            catch (ObjectDisposedException)
            {
                throw CreateIOException();
            }
        }

        /// <summary>
        /// This is internal so that other parts of the server can report a closed channel with the
        /// same exception type and message.
        /// </summary>
        internal static IOException CreateIOException()
        {
            return new IOException("Channel has been shut down.");
        }

        /// <summary>
        /// Gets a <see cref="System.IO.Stream"/> representing the standard input stream.
        /// </summary>
        public Stream GetInputStream()
        {
            return this.process.InputStream;
        }

        /// <summary>
        /// Gets a <see cref="System.IO.Stream"/> representing the standard output stream.
        /// </summary>
        public Stream GetOutputStream()
        {
            return this.process.OutputStream;
        }

        /// <summary>
        /// Gets a <see cref="System.IO.Stream"/> representing the standard error stream.
        /// </summary>
        public Stream GetErrorStream()
        {
            return this.process.ErrorStream;
        }
    }
}
