/*
 * Provides a static set of task helpers. They start work on the default scheduler, hand out
 * ready-made completed, faulted and canceled tasks, run delays and when-all or when-any
 * combinators, turn a Task<TInner> into a Task<TResult>, and bridge the begin/end callback style.
 * Most combinators create a TaskCompletionSource, attach a cached delegate to each input task
 * through xawvf.falnz or xawvf.gvnsw, and return the source's task, so the first TrySet call
 * decides the outcome. The static constructor fills the cached tasks and delegates, then calls
 * mtisb, which may subscribe a handler that counts unobserved task exceptions. handlerState,
 * changed only through Interlocked, keeps that subscription to at most one at a time.
 */
#pragma warning disable
#pragma warning disable RECS0001
#pragma warning disable IDE0002
#pragma warning disable IDE0059
#pragma warning disable IDE1006

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;

namespace jalleza
{
		internal static class azepi
		{
			public const int duyra = 0;
			public const int dcwft = 1;

			/// <summary>
			/// 0 while the unobserved-exception handler is not subscribed and 1 while it is; only
			/// TryInstallHandler and TryRemoveHandler change it, by compare-exchange.
			/// </summary>
			private static int handlerState;
			/// <summary>
			/// Counts unobserved task exceptions seen by OnUnobservedTaskException; it is
			/// incremented atomically and read through gswyq.
			/// </summary>
			private static int unobservedCount;
			private static bool enabled;

			/// <summary>
			/// Each of these is created once and shared, so every caller of gmauq, pkjnu, hxyuh,
			/// gqlzp and bmkzs gets the same already-completed instance.
			/// </summary>
			private static readonly Task completedTask;
			private static readonly Task<int> completedZero;
			private static readonly Task<bool> completedTrue;
			private static readonly Task<bool> completedFalse;
			
			/// <summary>
			/// These delegates live in static fields so each call reuses one instance. Each one
			/// casts its state argument to the exact TaskCompletionSource type it expects, so
			/// passing another type throws InvalidCastException.
			/// </summary>
			private static readonly Action<object> cancelSource;
			private static readonly Action<Task, object> disposeState;
			private static readonly TimerCallback completeSource;
			private static readonly Func<Task, bool> isFaulted;
			private static readonly Func<Task, Exception> innerException;
			private static readonly Func<Task, bool> isCanceled;
			private static readonly Action<Task, object> setTaskResult;

			static azepi()
			{
				handlerState = 0;
				unobservedCount = 0;
                // Must be set before mtisb runs below, because mtisb returns at once while gdrnk
                // is false.
                gdrnk = true;
				
				// A Task<object> with a null result, exposed as a plain Task.
				completedTask = mcekd<object>(null);
				completedZero = mcekd<int>(0);
				completedTrue = mcekd<bool>(true);
				completedFalse = mcekd<bool>(false);

				// Delegates
				cancelSource = state => ((TaskCompletionSource<object>)state).TrySetCanceled();
				disposeState = new Action<Task, object>((_, state) => ((IDisposable)state).Dispose());
				completeSource = state => ((TaskCompletionSource<object>)state).TrySetResult(null);
				isFaulted = task => task.IsFaulted;
				innerException = task => task.Exception.InnerException;
				isCanceled = task => task.IsCanceled;
				setTaskResult = (task, state) => ((TaskCompletionSource<Task>)state).TrySetResult(task);

			    
				// Default handler
				mtisb();
			}

			/// <summary>
			/// Read by mtisb and qnnhl. Clearing it does not unsubscribe a handler that is already
			/// installed; it only makes qnnhl report false.
			/// </summary>
			public static bool gdrnk { 
				get {
					return enabled; 
				} 
				set {
					enabled = value;
				}
			}
			
			/// <summary>
			/// These StartNew helpers pass CancellationToken.None and TaskScheduler.Default
			/// explicitly, so the work runs on the thread pool scheduler rather than on
			/// TaskScheduler.Current at the call site.
			/// </summary>
			public static Task ilwlb(Action action)
			{
				return Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
			}
			
			public static Task dbeoh(Action<object> action, object state)
			{
				return Task.Factory.StartNew(action, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
			}
			
			public static Task<TResult> iogeq<TResult>(Func<TResult> function)
			{
				return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
			}
			
			public static Task<TResult> hhlnv<TResult>(Func<object, TResult> function, object state)
			{
				return Task.Factory.StartNew(function, state, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
			}
			
			/// <summary>
			/// Unwrap makes the returned task follow the task that the function produces, instead
			/// of finishing as soon as the function returns it.
			/// </summary>
			public static Task pyrpb(Func<Task> function)
			{
				return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
			}
			
			public static Task<TResult> hcppm<TResult>(Func<Task<TResult>> function)
			{
				return Task.Factory.StartNew(function, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap();
			}
			
			public static Task ovjay(Exception ex)
			{
				return jiser<object>(ex);
			}
			
			/// <summary>
			/// The task is already faulted when returned. ovjay reuses this with object because a
			/// Task&lt;object&gt; is also a Task.
			/// </summary>
			public static Task<TResult> jiser<TResult>(Exception ex)
			{
				var source = new TaskCompletionSource<TResult>();
				source.SetException(ex);
				return source.Task;
			}
			
			public static Task<TResult> mcekd<TResult>(TResult result)
			{
				var source = new TaskCompletionSource<TResult>();
				source.SetResult(result);
				return source.Task;
			}
			
			public static Task gmauq { 
				get {
					return completedTask; 
				} 
			}
			
			public static bool qnnhl { 
				get {
					// A compare-exchange with -1 as both value and comparand writes only if the
					// field already holds -1, which is never stored here, so this is an atomic
					// read. The result is true only while gdrnk is set and the handler is
					// subscribed.
					return gdrnk && Interlocked.CompareExchange(ref handlerState, -1, -1) == 1; 
				} 
			}
			
			public static int gswyq { 
				get {
					return unobservedCount; 
				} 
			}
			
			public static Task<int> hxyuh { 
				get {
					return completedZero; 
				} 
			}
			
			public static Task<bool> gqlzp { 
				get {
					return completedTrue; 
				} 
			}
			
			public static Task<bool> bmkzs { 
				get {
					return completedFalse; 
				} 
			}
			
			public static Task pkjnu { 
				get {
					return gmauq;
				} 
			}

			/// <summary>
			/// 0 returns an already-completed task. A positive value hands two callbacks and the
			/// timeout to dzwip.ijxaq; the first callback completes the task and the second faults
			/// it. -1 leaves the task pending forever, and any other negative value throws.
			/// </summary>
			public static Task dvmua(int millisecondsTimeout)
			{
				var completion = new TaskCompletionSource<object>();
				if (millisecondsTimeout == 0)
				{
					completion.SetResult(null);
				}
				else if (millisecondsTimeout > 0)
				{
					dzwip.ijxaq(
                        delegate {
                            completion.SetResult(null);
                        }, 
                        delegate (Exception ex){
                            completion.SetException(ex);
                        }, 
                        millisecondsTimeout
                    );
				}
				else if (millisecondsTimeout != -1)
				{
					// Reached only for negative values other than -1, such as -5.
					throw gctfa.ucjix("milliseconds", millisecondsTimeout, "Invalid value.");
				}
				return completion.Task;
			}
			
			/// <summary>
			/// Validation runs first, so -2 throws even when the token is canceled. Next, 0 returns
			/// the shared completed task even if the token is already canceled, and only after that
			/// is the token checked.
			/// </summary>
			public static Task tydim(int millisecondsTimeout, CancellationToken cancellationToken)
			{
				if (millisecondsTimeout < -1) throw gctfa.ucjix("milliseconds", millisecondsTimeout, "Invalid value.");
				if (millisecondsTimeout == 0) return gmauq;
				if (cancellationToken.IsCancellationRequested) return goqvs(cancellationToken);
				var completion = new TaskCompletionSource<object>();
				var isRegistered = false;
				var registration = default(CancellationTokenRegistration);
				if (cancellationToken.CanBeCanceled)
				{
					// cancelSource uses TrySetCanceled and completeSource uses TrySetResult, so
					// whichever of the token or the timer fires first decides the outcome and the
					// other call does nothing.
					registration = cancellationToken.Register(cancelSource, completion);
					isRegistered = true;
				}
				IDisposable timer = null;
				if (millisecondsTimeout > 0) 
				{
					// A due time of millisecondsTimeout with a period of -1 makes the timer fire
					// once.
					timer = new Timer(completeSource, completion, millisecondsTimeout, -1);
				}
				// With -1 and a token that cannot be canceled, nothing is set up and the returned
				// task never completes.
				if (isRegistered || timer != null)
				{
					// Chooses what must be released: both the registration and the timer, joined
					// by ssmjq.jpqmm, or whichever one exists. It is passed to xawvf.falnz with
					// disposeState, which casts its state to IDisposable and disposes it.
					var disposable = isRegistered ? (timer != null) ? (IDisposable)ssmjq.jpqmm<CancellationTokenRegistration, IDisposable>(registration, timer) : (IDisposable)registration : timer;
					return xawvf.falnz(completion.Task, disposeState, disposable);
				}
				return completion.Task;
			}
			
			/// <summary>
			/// A null collection throws here. An empty enumerable reaches gtwyy, which completes
			/// with an empty results array, while wvbsz given an empty array returns the shared
			/// gmauq task instead.
			/// </summary>
			public static Task pvlvb(IEnumerable<Task> tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return gtwyy<object>(tasks);
			}
			
			public static Task<TResult[]> yqbhx<TResult>(IEnumerable<Task<TResult>> tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return gtwyy<TResult>(tasks);
			}
			
			public static Task wvbsz(params Task[] tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				if (tasks.Length == 0) return gmauq;
				return gtwyy<object>(tasks);
			}
			
			public static Task<TResult[]> ovzzk<TResult>(params Task<TResult>[] tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return gtwyy<TResult>(tasks);
			}
			
			/// <summary>
			/// vzkem is passed as the result-type argument, which wejvk consults only for generic
			/// tasks.
			/// </summary>
			public static Task<Task> qsjbe(IEnumerable<Task> tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return wejvk<Task, vzkem>(tasks);
			}
			
			public static Task<Task<TResult>> gqxhs<TResult>(IEnumerable<Task<TResult>> tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return wejvk<Task<TResult>, TResult>(tasks);
			}
			
			public static Task<Task> kjork(params Task[] tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return wejvk<Task, vzkem>(tasks);
			}
			
			/// <summary>
			/// task1 is checked before task2, so if both are already done, task1 is the result.
			/// Otherwise both share one completion source, and TrySetResult lets only the first to
			/// finish win.
			/// </summary>
			public static Task<Task<TResult>> eztiz<TResult>(Task<TResult> task1, Task<TResult> task2)
			{
				if (task1 == null) throw new ArgumentNullException("task1");
				if (task2 == null) throw new ArgumentNullException("task2");
		
				var completion = new TaskCompletionSource<Task<TResult>>();
				
				if (task1.IsCompleted)
				{
					completion.SetResult(task1);
					return completion.Task;
				}
				if (task2.IsCompleted)
				{
					completion.SetResult(task2);
					return completion.Task;
				}
					
				xawvf.falnz(task1, TaskResultSetter<TResult>.SetResult, completion);
				xawvf.falnz(task2, TaskResultSetter<TResult>.SetResult, completion);
				
				return completion.Task;
			}
			
			/// <summary>
			/// Same as eztiz, but for non-generic tasks, using setTaskResult.
			/// </summary>
			public static Task<Task> ucgmp(Task task1, Task task2)
			{
				if (task1 == null) throw new ArgumentNullException("task1");
				if (task2 == null) throw new ArgumentNullException("task2");
		
				var completion = new TaskCompletionSource<Task>();
				
				if (task1.IsCompleted)
				{
					completion.SetResult(task1);
					return completion.Task;
				}
				if (task2.IsCompleted)
				{
					completion.SetResult(task2);
					return completion.Task;
				}
					
				xawvf.falnz(task1, setTaskResult, completion);
				xawvf.falnz(task2, setTaskResult, completion);
				
				return completion.Task;
			}
			
			public static Task<Task<TResult>> awuel<TResult>(params Task<TResult>[] tasks)
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				return wejvk<Task<TResult>, TResult>(tasks);
			}
			
			/// <summary>
			/// Enumeration stops at the first already-completed task, which becomes the result at
			/// once, so later elements, even null ones, are never examined. A null met before that
			/// throws, and so does a sequence with no tasks. Pending tasks are buffered, then each
			/// gets the same promise, and TrySetResult lets the earliest completion win.
			/// </summary>
			internal static Task<TInnerTaskType> wejvk<TInnerTaskType, TTaskResult>(IEnumerable<TInnerTaskType> tasks) where TInnerTaskType : Task
			{
				if (tasks == null) throw new ArgumentNullException("tasks");
				var promise = new TaskCompletionSource<TInnerTaskType>();
				var feedbackTasks = blnea.fnpvo<Task>(8);
				var cnt = 0;

				foreach (var task in tasks)
				{
					if (task == null) throw new ArgumentException("Null task was specified.");

					if (task.IsCompleted)
					{
						promise.SetResult(task);

						feedbackTasks.neewz();

						return promise.Task;
					}
					else
					{
						feedbackTasks.jcgbv(task);
						cnt++;
					}
				}

				if (cnt == 0) throw new ArgumentException("No tasks specified.", "tasks");

				// Chooses the setter whose casts match the promise: TaskCompletionSource<Task> for
				// plain tasks, TaskCompletionSource<Task<TTaskResult>> otherwise.
				var action = typeof(TInnerTaskType) == typeof(Task)
					? setTaskResult
					: TaskResultSetter<TTaskResult>.SetResult;

				using (var enumerator = feedbackTasks.hyaxs()) {
					while (enumerator.MoveNext())
						xawvf.falnz(enumerator.Current, action, promise);
				}

				feedbackTasks.neewz();

				return promise.Task;
			}
			
			/// <summary>
			/// count includes every element, while remaining includes only unfinished ones. For
			/// example, three tasks with one already done give count 3 and remaining 2, and the
			/// completion that brings remaining to 0 calls CompleteWhenAll. The sequence is
			/// enumerated again there, so it must yield the same tasks each time.
			/// </summary>
			internal static Task<TResult[]> gtwyy<TResult>(IEnumerable<Task> tasks)
			{
				var state = new WhenAllState<TResult>();
				state.tasks = tasks;
				
				if (state.tasks == null) throw new ArgumentNullException("tasks");

				var feedbackTasks = blnea.fnpvo<Task>(8);
				state.count = 0;
				
				foreach (var t in state.tasks)
				{
					state.count++;

					if (t == null) 
                        throw new ArgumentException("Null task was specified."); 
                    
					if (!t.IsCompleted)
						feedbackTasks.jcgbv(t);
				}
				
				state.completion = new TaskCompletionSource<TResult[]>();
				state.remaining = feedbackTasks.vrngr;
				// Every task had already finished, so the result is built right away on the
				// calling thread.
				if (state.remaining == 0)
				{
					CompleteWhenAll(state.completion, state.tasks, state.count);
				}
				else
				{
				    // One delegate bound to the shared state is attached to each pending task
				    // through xawvf.gvnsw.
				    var action =  new Action<Task>(state.OnTaskCompleted);
					using(var e = feedbackTasks.hyaxs()) 
					{
				    	while (e.MoveNext())
				        	xawvf.gvnsw(e.Current, action);
					}
				}
				feedbackTasks.neewz();
				
				return state.completion.Task;
			}
			
			/// <summary>
			/// Faults take priority over cancellation. If any task faulted, the completion faults
			/// with the first inner exception of each faulted task; otherwise any canceled task
			/// cancels it. Otherwise the results fill an array of length count in enumeration
			/// order.
			/// </summary>
			private static void CompleteWhenAll<TResult>(TaskCompletionSource<TResult[]> completion, IEnumerable<Task> tasks, int count)
			{
				var faulted = tasks.Where(isFaulted);
				if (faulted.Any())
				{
					completion.SetException(faulted.Select(innerException));
					return;
				}
				
				if (tasks.Any(isCanceled))
				{
					completion.SetCanceled();
					return;
				}
				var results = new TResult[count];
				
				var j = 0;
				foreach (var t in tasks)
					results[j++] = GetResultOrDefault<TResult>(t);
				
				completion.SetResult(results);
			}
			
			/// <summary>
			/// Only an exact Task&lt;TResult&gt; yields its Result. A plain Task, or for example a
			/// Task&lt;string&gt; when TResult is object, gives default(TResult), because generic
			/// classes are not covariant.
			/// </summary>
			private static TResult GetResultOrDefault<TResult>(Task task)
			{
				var typedTask = task as Task<TResult>;
				if (typedTask != null) return typedTask.Result;
				return default(TResult);
			}
			
			/// <summary>
			/// The task is started with state as its AsyncState, so it can act as the IAsyncResult.
			/// A non-null callback is registered through xawvf.gvnsw to receive that same task.
			/// </summary>
			public static IAsyncResult yakyr<TResult>(Func<TResult> function, AsyncCallback callback, object state)
			{
				var action = function;
				
				if (action == null) throw new ArgumentNullException("action");
				
				var ar = hhlnv<TResult>(_ => action(), state);
				if (callback != null)
					xawvf.gvnsw(ar, new Action<Task>(_ => callback(ar)));
				
				return ar;
			}

			/// <summary>
			/// Accepts only an IAsyncResult that is a Task&lt;TResult&gt;, such as the one yakyr
			/// returns, and passes it to xawvf.kzdgm.
			/// </summary>
			public static TResult gftbp<TResult>(IAsyncResult asyncResult)
			{
				if (asyncResult == null) throw new ArgumentNullException("asyncResult");
				
				var task = asyncResult as Task<TResult>;
				if (!(asyncResult is Task<TResult>))
					throw new ArgumentException(apdrl.kmceu("The IAsyncResult object supplied to End{0} was not returned from the corresponding Begin{0} method on this class.", ""));

				return xawvf.kzdgm<TResult>(task);
			}

			/// <summary>
			/// TInnerResult must equal or derive from TResult. ConvertState copies the inner task's
			/// cancellation, result or fault onto the new task.
			/// </summary>
			public static Task<TResult> rcsdb<TInnerResult, TResult>(this Task<TInnerResult> innerTask) where TInnerResult : TResult
			{
				var state = new ConvertState<TInnerResult, TResult>();
				state.innerTask = innerTask;

				state.completion = new TaskCompletionSource<TResult>();

				xawvf.gvnsw(state.innerTask, new Action<Task>(state.OnCompleted));
				
				return state.completion.Task;
			}

			/// <summary>
			/// beginFunc receives state.OnCompleted as its AsyncCallback and must call it with the
			/// operation's IAsyncResult. An exception thrown synchronously by beginFunc faults the
			/// task instead of propagating.
			/// </summary>
			public static Task<TR> ecmst<TR>(Action<AsyncCallback> beginFunc, Func<IAsyncResult, TR> endFunc)
			{
				var state = new FromAsyncState<TR>();
				state.endFunc = endFunc;

				if (beginFunc == null) throw new ArgumentNullException("beginFunc");
				if (state.endFunc == null) throw new ArgumentNullException("endFunc");
				state.completion = new TaskCompletionSource<TR>();
				try
				{
					beginFunc(new AsyncCallback(state.OnCompleted));
				}catch (Exception ex) { state.completion.SetException(ex); }
				return state.completion.Task;
			}

			public static Task goqvs(CancellationToken cancellationToken)
			{
				return ltexk<object>(cancellationToken);
			}
			
			/// <summary>
			/// Valid only for a token that is already canceled; any other token throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public static Task<T> ltexk<T>(CancellationToken cancellationToken)
			{
				if (!cancellationToken.IsCancellationRequested)
					throw new ArgumentOutOfRangeException("ct", "Cancellation has not been requested.");

                var source = new TaskCompletionSource<T>();
                source.SetCanceled();
                return source.Task;

            }

			/// <summary>
			/// True only when System.Threading.Tasks.Parallel resolves by name and
			/// System.Globalization.SortVersion does not; any exception counts as false. mtisb and
			/// tvhuw do nothing unless this holds.
			/// </summary>
			[SecuritySafeCritical]
			public static bool oumfd()
			{
				try {
					var type1 = Type.GetType("System.Threading.Tasks.Parallel", false);
					var type2 = Type.GetType("System.Globalization.SortVersion", false);
					return type1 != null  && type2 == null;
				} catch(Exception) { return false; }
			}

			/// <summary>
			/// Moving handlerState from 0 to 1 subscribes the handler at most once; a second call
			/// finds 1 and adds nothing. Exceptions are swallowed.
			/// </summary>
			[SecuritySafeCritical]
			public static void mtisb()
			{
				try {
					if (!gdrnk) return;
					if (!oumfd()) return;
					if (TryInstallHandler()) TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
				} catch(Exception) {}
			}

			/// <summary>
			/// Unsubscribes only if handlerState moves from 1 to 0. Unlike mtisb, it does not check
			/// gdrnk.
			/// </summary>
			[SecuritySafeCritical]
			public static void tvhuw()
			{
				try {
					if (!oumfd()) return;
					if (TryRemoveHandler()) TaskScheduler.UnobservedTaskException -= OnUnobservedTaskException;
				} catch(Exception) {}
			}

			/// <summary>
			/// SetObserved marks the exception as handled, so the runtime's unobserved-exception
			/// policy does not escalate it; the counter records how many were intercepted.
			/// </summary>
			private static void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
			{
				Interlocked.Increment(ref unobservedCount);
				e.SetObserved();
			}

			private static bool TryInstallHandler()
			{
				return Interlocked.CompareExchange(ref handlerState, 1, 0) == 0;
			}

			private static bool TryRemoveHandler()
			{
				return Interlocked.CompareExchange(ref handlerState, 0, 1) == 1;
			}

            /// <summary>
            /// One cached setter per result type. Its casts require the state to be a
            /// TaskCompletionSource&lt;Task&lt;T0&gt;&gt; and the task a Task&lt;T0&gt;.
            /// </summary>
            private static class TaskResultSetter<T0>
            {
			    #region Continue helpers

			    public static readonly Action<Task, object> SetResult = (innerTask, state) => ((TaskCompletionSource<Task<T0>>)state).TrySetResult((Task<T0>)innerTask);

			    #endregion
            }

			private sealed class WhenAllState<T0>
			{
				public int remaining;
				public TaskCompletionSource<T0[]> completion;
				public IEnumerable<Task> tasks;
				public int count;
				
				/// <summary>
				/// Interlocked.Decrement lets exactly one completing task see zero, so
				/// CompleteWhenAll runs once even when tasks finish on different threads.
				/// </summary>
				public void OnTaskCompleted(Task task) { if (Interlocked.Decrement(ref this.remaining) == 0) CompleteWhenAll<T0>(this.completion, this.tasks, this.count); }
			}
			
			private sealed class ConvertState<T0, T1> where T0 : T1
			{
				public TaskCompletionSource<T1> completion;
				public Task<T0> innerTask;
				
				/// <summary>
				/// Any status other than the three final ones throws, so this must run only after
				/// innerTask has finished. For a fault, only the first inner exception is carried
				/// over.
				/// </summary>
				public void OnCompleted(Task task) {
					switch (task.Status)
					{
						case TaskStatus.Canceled: completion.SetCanceled(); break;
						case TaskStatus.RanToCompletion: completion.SetResult(innerTask.Result); break;
						case TaskStatus.Faulted: completion.SetException(innerTask.Exception.InnerException); break;
						default: throw new InvalidOperationException("Unexpected task status.");
					}
				}
			}
			
			private sealed class FromAsyncState<T0>
			{
				public Func<IAsyncResult, T0> endFunc;
				public TaskCompletionSource<T0> completion;
				
				/// <summary>
				/// Any exception from endFunc faults the task instead of escaping to whoever
				/// invoked the callback.
				/// </summary>
				public void OnCompleted(IAsyncResult ar) {
					try
					{
						T0 result = this.endFunc(ar);
						this.completion.SetResult(result);
					}
					catch (Exception ex) { this.completion.SetException(ex); }
				}
			}
		}
	}
