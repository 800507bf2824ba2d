/*
 * Exposes a Rebex.Net.ISocket as a channel by running its blocking Send and Receive through
 * azepi.iogeq and returning tasks. Each read and write is bracketed by calls on the ekccp state,
 * one before starting and one in a finally block once the blocking call ends. Disposal shuts down
 * the sending side and then closes the socket through the state's xnrli, dropping any exception.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza {

internal sealed class rlkhc : wajqj, jghxm, wyrbw, IDisposable, jkwqb, sawxa, jybbv
{
  private readonly ekccp<rlkhc> state;
  private Rebex.Net.ISocket socket;
  private const int InterruptedError = 10004;
  private const int OperationAbortedError = 995;
  private const int WouldBlockError = 10035;

  public rlkhc(Rebex.Net.ISocket socket)
  {
    if (socket == null)
      throw new ArgumentNullException(nameof (socket));
    this.socket = socket;
    this.socket.Timeout = -1;
    this.state = new ekccp<rlkhc>();
  }

  public void Dispose() => xawvf.gbpdv(this.DisposeAsync()).Wait();

  public Task DisposeAsync() => this.DisposeCoreAsync();

  private async Task DisposeCoreAsync()
  {
    try
    {
      await this.ShutdownCoreAsync().ConfigureAwait(false);
      await this.state.xnrli(new Func<Task>(this.CloseSocket)).ConfigureAwait(false);
    }
    catch (Exception)
    {
    }
  }

  public Task<int> ReceiveAsync(ArraySegment<byte> data)
  {
    this.state.dweyi();
    this.state.pkruz();
    return azepi.iogeq<int>(new Func<int>(() =>
    {
      try
      {
        return this.socket.Receive(data.Array, data.Offset, data.Count, SocketFlags.None);
      }
      catch (SocketException ex)
      {
        // Interrupted, aborted and would-block errors, by the code fbpgm.moupj extracts, end the
        // read with 0 bytes, as does a disposed socket; other socket errors propagate.
        switch (fbpgm.moupj(ex))
        {
          case InterruptedError:
          case OperationAbortedError:
          case WouldBlockError:
            return 0;
          default:
            throw;
        }
      }
      catch (ObjectDisposedException)
      {
        return 0;
      }
      finally
      {
        // Runs whether the receive returned data, was mapped to 0 or threw.
        this.state.lqoma();
      }
    }));
  }

  public Task<int> SendAsync(ArraySegment<byte> data)
  {
    this.state.dweyi();
    this.state.xlbsa();
    this.state.ojdmt();
    return azepi.iogeq<int>(new Func<int>(() =>
    {
      try
      {
        return this.socket.Send(data.Array, data.Offset, data.Count, SocketFlags.None);
      }
      finally
      {
        this.state.cyimq();
      }
    }));
  }

  public Task ShutdownAsync()
  {
    this.state.dweyi();
    return this.ShutdownCoreAsync();
  }

  public override string ToString()
  {
    this.state.dweyi();
    return apdrl.kmceu("Channel Info: {0}", (object) this.state);
  }

  private Task CloseSocket()
  {
    // Swapping the field to null lets only the first caller close the socket; later calls find
    // null and return a completed task.
    Rebex.Net.ISocket current = Interlocked.Exchange<Rebex.Net.ISocket>(ref this.socket, null);
    if (current == null)
      return azepi.gmauq;
    IDisposable disposable = current as IDisposable;
    // Dispose is used when the socket implements IDisposable; otherwise Close is called.
    if (disposable != null)
      disposable.Dispose();
    else
      current.Close();
    return azepi.gmauq;
  }

  private Task ShutdownCoreAsync() => this.state.qgngo(new Func<Task>(this.ShutdownSend));

  private Task ShutdownSend()
  {
    this.socket.Shutdown(SocketShutdown.Send);
    return azepi.gmauq;
  }

  public fgfsd<Rebex.Net.ISocket> ujaiu => nlaop.qndnk<Rebex.Net.ISocket>(this.socket);

  /// <summary>
  /// Yields fgfsd&lt;Socket&gt;.qpudl in every case, whatever socket is wrapped.
  /// </summary>
  public fgfsd<Socket> loqzw => fgfsd<Socket>.qpudl;
}
}
