using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// Stream base that lets a subclass act when the stream is closed or disposed.
	/// </summary>
	internal abstract class DisposableStream : Stream
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				OnDisposing();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Called when the stream is closed or disposed.
		/// </summary>
		protected abstract void OnDisposing();
	}
}
