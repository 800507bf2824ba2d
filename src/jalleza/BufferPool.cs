/*
 * Hands out reusable SshBuffer objects from a lock-guarded stack, capped in size. Acquire pops a
 * released buffer or creates a PooledBuffer of the initial size; disposing that buffer calls
 * Release, which pushes it back and resets jrdfk and dlrra.
 */
namespace jalleza
{
	internal class BufferPool
	{
		#region Nested classes

		private class PooledBuffer : SshBuffer
		{
			#region Fields

			private readonly BufferPool _pool;

			#endregion

			#region Overrides

			/// <summary>
			/// Dispose does not free the buffer; it returns it to the owning pool so a later
			/// Acquire can reuse it.
			/// </summary>
			public override void Dispose()
			{
				_pool.Release(this);
			}

			#endregion

			#region Life Cycle

			public PooledBuffer(int initialBufferSize, BufferPool pool)
				: base(new byte[initialBufferSize])
			{
				_pool = pool;
			}

			#endregion
		}

		#endregion

		private readonly int _initialBufferSize; //initial buffer size
		private readonly int _maxBufferCount; //maximum number of buffers in stack
		private readonly System.Collections.Generic.Stack<SshBuffer> _buffers;

		public BufferPool(int initialBufferSize, int maxBufferCount)
		{
			_initialBufferSize = initialBufferSize;
			_maxBufferCount = maxBufferCount;
			_buffers = new System.Collections.Generic.Stack<SshBuffer>();
		}

		public SshBuffer Acquire()
		{
			lock (_buffers)
			{
				// The most recently released buffer is reused first; only an empty stack leads to
				// a new allocation.
				if (_buffers.Count > 0)
					return _buffers.Pop();
				else
				{
					return new PooledBuffer(_initialBufferSize, this);
				}
			}
		}

		private void Release(PooledBuffer buffer)
		{
			lock (_buffers)
			{
				// Once the stack holds _maxBufferCount buffers, further released ones are not
				// kept; with a count of 0 nothing is ever pooled.
				if (_buffers.Count < _maxBufferCount)
				{
					_buffers.Push(buffer);
					buffer.jrdfk = 0;
					buffer.dlrra = 0;
				}
			}
		}
	}
}
