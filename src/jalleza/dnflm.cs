/*
 * Adapts a Stream to the channel interfaces by running its Begin/End read and write pairs through
 * azepi.ecmst and returning tasks. Each public operation first calls dweyi on the shared ekccp
 * state, and send and shutdown also call xlbsa. Disposal runs shutdown and then close; close goes
 * through the state's xnrli and ends by disposing the stream and clearing the field.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace jalleza
{
  internal class dnflm : wajqj, jghxm, wyrbw, IDisposable, jkwqb, sawxa
  {
    private Stream stream;
    private readonly ekccp<dnflm> state;
    private readonly Func<IAsyncResult, int> endRead;
    private readonly Func<IAsyncResult, vzkem> endWrite;
    private bool disposed;

    public dnflm(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof (stream));
      this.stream = stream;
      this.state = new ekccp<dnflm>();
      // Both delegates are built once here; endRead is bound to the stream instance held at
      // construction, so it keeps that instance even after the field is cleared.
      this.endRead = new Func<IAsyncResult, int>(this.stream.EndRead);
      this.endWrite = new Func<IAsyncResult, vzkem>(this.CompleteWrite);
      this.disposed = false;
    }

    public async Task<int> ReceiveAsync(ArraySegment<byte> data)
    {
      this.state.dweyi();
      return await azepi.ecmst<int>(new Action<AsyncCallback>(callback => this.stream.BeginRead(data.Array, data.Offset, data.Count, callback, null)), this.endRead).ConfigureAwait(false);
    }

    public async Task<int> SendAsync(ArraySegment<byte> data)
    {
      this.state.dweyi();
      this.state.xlbsa();
      await azepi.ecmst<vzkem>(new Action<AsyncCallback>(callback => this.stream.BeginWrite(data.Array, data.Offset, data.Count, callback, null)), this.endWrite).ConfigureAwait(false);
      // EndWrite reports no byte count, so a finished write is reported as the whole segment, e.g.
      // 512 for a 512-byte segment.
      return data.Count;
    }

    public async Task ShutdownAsync()
    {
      this.state.dweyi();
      this.state.xlbsa();
      await this.state.yexvi().ConfigureAwait(false);
    }

    public async Task DisposeAsync()
    {
      await this.DisposeCoreAsync().ConfigureAwait(false);
    }

    public void Dispose() => xawvf.gbpdv(this.DisposeAsync()).Wait();

    protected virtual void fbscc(bool disposing)
    {
      if (disposing && this.stream != null)
      {
        this.stream.Dispose();
        this.stream = null;
      }
    }

    private async Task DisposeCoreAsync()
    {
      try
      {
        // Shutdown runs before close, and any exception from either is caught and dropped, so
        // Dispose and DisposeAsync do not throw.
        await gydql.raksl(new Func<Task>(this.ShutdownAsync)).ConfigureAwait(false);
        await gydql.raksl(new Func<Task>(this.CloseAsync)).ConfigureAwait(false);
      }
      catch (Exception)
      {
      }
    }

    private async Task ReleaseAsync()
    {
      if (this.disposed)
        await azepi.gmauq.ConfigureAwait(false);
      this.fbscc(true);
      this.disposed = true;
    }

    /// <summary>
    /// Wraps the void EndWrite so it fits the Func shape that ecmst takes, returning vzkem.aaxnw.
    /// </summary>
    private vzkem CompleteWrite(IAsyncResult result)
    {
      this.stream.EndWrite(result);
      return vzkem.aaxnw;
    }

    private Task CloseAsync() => this.state.xnrli(new Func<Task>(this.CloseCoreAsync));

    private async Task CloseCoreAsync()
    {
      await this.ReleaseAsync().ConfigureAwait(false);
    }
  }
}
