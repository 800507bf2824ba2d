/*
 * Holds a value of type T0 and passes it, with a setter, to asynchronous operations handed to the
 * gate object. Each read and each write of the value locks on that same gate, including writes
 * made through the setter.
 */
using System;
using System.Threading.Tasks;
namespace jalleza
{
	internal class StateHolder<T0> : IDisposable
	{
		public delegate void StateSetter(T0 state);
		private T0 state;
		private readonly qktda gate = new qktda();
		public T0 State
		{
			get
			{
				T0 result;
				lock (this.gate)
				{
					result = this.state;
				}
				return result;
			}
		}
		public StateHolder(T0 initState)
		{
			SetState(initState);
		}
		private void SetState(T0 newState)
		{
			lock (this.gate)
			{
				this.state = newState;
			}
		}
		public Task RunAsync(Func<T0, StateSetter, Task> operation)
		{
			return this.gate.hqvxt(delegate
			{
				T0 arg;
				// The value is read when the delegate is invoked rather than when RunAsync is
				// called.
				lock (this.gate)
				{
					arg = this.state;
				}
				return operation(arg, new StateSetter(this.SetState));
			}, null);
		}
		public Task<T> RunWithResultAsync<T>(Func<T0, StateHolder<T0>.StateSetter, Task<T>> operation)
		{
			return this.gate.evusu<T>((Func<Task<T>>)delegate
			{
				T0 arg;
				lock (this.gate)
				{
					arg = this.state;
				}
				return operation(arg, new StateSetter(this.SetState));
			}, null);
		}
		public void Dispose()
		{
			this.gate.Dispose();
		}
	}
}
