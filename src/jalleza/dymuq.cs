/*
 * Presents an already open Stream as a Rebex.Net.ISocket with fixed endpoints, reusing the base
 * stream channel for disposal. Only Close, Timeout, Connected and the two endpoint properties do
 * anything; connecting, polling, shutdown and the synchronous Send and Receive all throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace jalleza
{
  internal class dymuq : dnflm, Rebex.Net.ISocket
  {
    private readonly EndPoint localEndPoint;
    private readonly EndPoint remoteEndPoint;
    private int timeout;

    public dymuq(Stream stream, EndPoint localEndPoint, EndPoint remoteEndPoint)
      : base(stream)
    {
      if (localEndPoint == null)
        throw new ArgumentNullException(nameof (localEndPoint));
      if (remoteEndPoint == null)
        throw new ArgumentNullException(nameof (remoteEndPoint));
      this.localEndPoint = localEndPoint;
      this.remoteEndPoint = remoteEndPoint;
    }

    /// <summary>
    /// Closing disposes the whole channel, which shuts down and then releases the wrapped stream.
    /// </summary>
    void Rebex.Net.ISocket.Close() => this.Dispose();

    void Rebex.Net.ISocket.Connect(EndPoint remoteEP) => throw new NotSupportedException();

    void Rebex.Net.ISocket.Connect(string host, int port) => throw new NotSupportedException();

    bool Rebex.Net.ISocket.Poll(int microSeconds, Rebex.Net.SocketSelectMode mode) => throw new NotSupportedException();

    public int Receive(byte[] buffer, int offset, int count, SocketFlags socketFlags) => throw new NotSupportedException();

    public int Send(byte[] buffer, int offset, int count, SocketFlags socketFlags) => throw new NotSupportedException();

    void Rebex.Net.ISocket.Shutdown(SocketShutdown how) => throw new NotSupportedException();

    /// <summary>
    /// The value is only stored and returned; nothing in this class reads it.
    /// </summary>
    public int Timeout
    {
      get => this.timeout;
      set => this.timeout = value;
    }

    /// <summary>
    /// Reports connected in every case, including after Close.
    /// </summary>
    public bool Connected => true;

    public EndPoint LocalEndPoint => this.localEndPoint;

    public EndPoint RemoteEndPoint => this.remoteEndPoint;
  }
}
