using System;
using System.Net.Sockets;

namespace Rebex.Net
{
    /// <summary>
    /// Receives the connections a <see cref="ServerSocket"/> accepts, and its errors.
    /// </summary>
    internal interface IConnectionHost
    {
        /// <summary>
        /// Takes over a connected socket.
        /// </summary>
        void Accept(Socket socket);

        /// <summary>
        /// Reports a message of the listener.
        /// </summary>
        void Log(LogLevel level, string text, Exception ex);
    }
}
