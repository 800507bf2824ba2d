using System;
using System.Threading.Tasks;

namespace jalleza
{
	/// <summary>
	/// This is the model of the channel.
	/// </summary>
	internal sealed class ebaru
	{
		#region Constants

		/// <summary>
		/// Defines string "Could not send data. (Send) channel is invalid/disposed.".
		/// </summary>
		public const string jrchh = "Could not send data. (Send) channel is invalid/disposed.";

		/// <summary>
		/// Defines string "Could not receive data. (Receive) channel is invalid/disposed.".
		/// </summary>
		public const string mqtej = "Could not receive data. (Receive) channel is invalid/disposed.";

		/// <summary>
		/// Defines string "The channel is not started. Call method Start first.".
		/// </summary>
		public const string nynth = "The channel is not started. Call method Start first.";

		#endregion


		#region Fields

		/// <summary>
		/// Contains source of the channel initialization done event.
		/// </summary>
		private readonly iugju initializeOnce;

		/// <summary>
		/// Contains source of the channel start done event.
		/// </summary>
		private readonly iugju startOnce;

		/// <summary>
		/// Contains source of the channel stop done event.
		/// </summary>
		private readonly iugju stopOnce;

		/// <summary>
		/// Contains source of the channel dispose event.
		/// </summary>
		private readonly ecutt<object> disposeSource;

		/// <summary>
		/// Contains source of the channel send done event.
		/// </summary>
		private readonly iugju sendOnce;

		/// <summary>
		/// Contains source of the channel receive done event.
		/// </summary>
		private readonly iugju receiveOnce;

		/// <summary>
		/// Task completion source which gets signaled when receive runner should be stopped.
		/// </summary>
		private readonly ecutt<int> closeSource;

		/// <summary>
		/// Defines whether the receive runner is stopped.
		/// </summary>
		private bool receiveRunnerStopped;

		/// <summary>
		/// Defines whether the channel can receive.
		/// </summary>
		private bool canReceive;

		/// <summary>
		/// Defines whether the channel is closed by the local peer.
		/// </summary>
		private bool locallyClosed;

		/// <summary>
		/// Defines whether the channel is completed.
		/// </summary>
		private bool completionDone;

		/// <summary>
		/// Signal raised when the receive runner stops.
		/// </summary>
		private iugju receiveRunnerStoppedOnce;

		/// <summary>
		/// Stores the last error which has occurred.
		/// </summary>
		private fgfsd<Exception> channelError;

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes the <see cref="ebaru" /> class.
		/// </summary>
		public ebaru()
		{
			this.initializeOnce = new iugju();
			this.startOnce = new iugju();
			this.stopOnce = new iugju();

			this.sendOnce = new iugju();
			this.receiveOnce = new iugju();
			this.dmvcs = new iugju();

			this.disposeSource = new ecutt<object>();
			this.closeSource = new ecutt<int>();
			this.yqklc = this.spqzk = false;
			this.yazjb = fgfsd<Exception>.qpudl;
			this.ylrdw = false;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets CanReceive.
		/// </summary>
		public bool yqklc
		{
			get { return canReceive; }
			set { canReceive = value; }
		}

		/// <summary>
		/// Gets or sets LocalyClosed.
		/// </summary>
		public bool spqzk
		{
			get { return locallyClosed; }
			set { locallyClosed = value; }
		}

		/// <summary>
		/// Gets CompletionDone.
		/// </summary>
		public bool ljpgg
		{
			get { return completionDone; }
			private set { completionDone = value; }
		}

		/// <summary>
		/// Gets or sets IsReceiveRunnerStopped.
		/// </summary>
		public bool ylrdw
		{
			get { return receiveRunnerStopped; }

			set
			{
				// The receive-runner-stopped signal is raised only when this flag goes from false
				// to true while the channel is locally closed and no error has been stored.
				if (((!receiveRunnerStopped) & value))
				{
					if (spqzk)
					{
						if (yazjb.wvusl)
						{
							dmvcs.duoss();
						}
					}
				}

				receiveRunnerStopped = value;
			}
		}

		/// <summary>
		/// Gets a task that is completed when the channel is disposed.
		/// </summary>
		public Task omviy
		{
			get { return disposeSource.woggu; }
		}

		#endregion



		/// <summary>
		/// This method records the given error if none is stored yet, marks completion when an error is given
		/// and clears the locally closed flag.
		/// </summary>
		/// <param name="err">Error.</param>
		public void vodzp(Exception err = null)
		{
			if (((null != err)))
			{
				if (yazjb.wvusl)
				{
					// Only the first error is kept; later errors still mark completion, but they
					// do not replace the stored one.
					yazjb = (fgfsd<Exception>)err;
				}

				// Completion is marked only when an error is given; a call with null only clears
				// the locally closed flag.
				ljpgg = true;
			}

			spqzk = false;
		}

		/// <summary>
		/// This method sets the variable yqklc to false.
		/// </summary>
		public void mmggw()
		{
			yqklc = false;
		}

		/// <summary>
		/// This method invokes the specified operation once if this has not yet happened. Starts the channel.
		/// </summary>
		/// <returns>
		/// True if operation returns true, false otherwise.
		/// </returns>
		public bool epfeo()
		{
			// Only the first successful start sets the send and receive flags; later calls return
			// false and change nothing.
			bool a = startOnce.duoss();

			if (((a)))
			{
				spqzk = yqklc = true;
			}

			return a;
		}

		/// <summary>
		/// This method invokes the specified operation once if this has not yet happened. Stops the channel.
		/// </summary>
		/// <returns>
		/// True if operation returns true, false otherwise.
		/// </returns>
		public bool qqcdm()
		{
			// Only the first stop clears both flags; a later start cannot set them again, because
			// startOnce has already fired.
			bool a = stopOnce.duoss();

			if (((a)))
			{
				spqzk = yqklc = false;
			}

			return a;
		}

		/// <summary>
		/// This method invokes the specified operation once if this has not yet happened. Sends.
		/// </summary>
		/// <returns>
		/// True if operation returns true, false otherwise.
		/// </returns>
		public bool itkss()
		{
			return sendOnce.duoss();
		}

		/// <summary>
		/// This method invokes the specified operation once if this has not yet happened. Receives.
		/// </summary>
		/// <returns>
		/// True if operation returns true, false otherwise.
		/// </returns>
		public bool tomlw()
		{
			return receiveOnce.duoss();
		}

		/// <summary>
		/// Gets IsChannelStarted.
		/// </summary>
		public bool mkict
		{
			get { return startOnce.izeap; }
		}

		/// <summary>
		/// Gets a task that is completed when the message channel completes.
		/// </summary>
		/// <value>A the task that is completed when the message channel completes.</value>
		public Task zwazx
		{
			get { return closeSource.woggu; }
		}

		/// <summary>
		/// Gets CloseSource.
		/// </summary>
		public ecutt<int> wwykl
		{
			get { return closeSource; }
		}

		/// <summary>
		/// Gets the signal raised when the receive runner stops.
		/// </summary>
		public iugju dmvcs
		{
			get { return receiveRunnerStoppedOnce; }
			private set { receiveRunnerStoppedOnce = value; }
		}

		/// <summary>
		/// Gets or sets ChannelError.
		/// </summary>
		public fgfsd<Exception> yazjb
		{
			get { return channelError; }
			set { channelError = value; }
		}

		/// <summary>
		/// This method clears the locally closed flag and sets variable yqklc to false.
		/// </summary>
		public void uvvaq()
		{
			// The error is null, so the stored error and the completion flag stay unchanged.
			this.vodzp(null);
			this.mmggw();
		}

		/// <summary>
		/// This method invokes the specified operation once if this has not yet happened. Inits the channel.
		/// </summary>
		/// <returns>
		/// True if operation returns true, false otherwise.
		/// </returns>
		public bool amgsf()
		{
			return initializeOnce.duoss();
		}

		/// <summary>
		/// This method throws ObjectDisposedException if omviy is completed.
		/// </summary>
		/// <typeparam name="TObject">Object type.</typeparam>
		public void hawoj<TObject>()
		{
			if (disposeSource.woggu.IsCompleted)
			{
				throw new ObjectDisposedException(typeof(TObject).FullName);
			}
		}

		/// <summary>
		/// This method throws ObjectDisposedException if omviy is completed.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <typeparam name="TObject">Object type.</typeparam>
		public void xzfah<TObject>(string message)
		{
			if (disposeSource.woggu.IsCompleted)
			{
				throw new ObjectDisposedException(typeof(TObject).FullName, message);
			}
		}

		/// <summary>
		/// This method throws InvalidOperationException if spqzk is false.
		/// </summary>
		/// <param name="func">Returns delegate for InvalidOperationException.</param>
		public void bfyfv(Func<Exception, Exception> func)
		{
			if (((!spqzk)))
			{
				// The caller's delegate may wrap or replace the exception, and whatever it returns
				// is what gets thrown.
				throw func(new InvalidOperationException(jrchh));
			}
		}

		/// <summary>
		/// This method throws InvalidOperationException if yqklc is false.
		/// </summary>
		/// <param name="func">Returns delegate for InvalidOperationException.</param>
		public void joudw(Func<Exception, Exception> func)
		{
			if (((!yqklc)))
			{
				throw func(new InvalidOperationException(mqtej));
			}
		}

		/// <summary>
		/// This method throws InvalidOperationException if mkict is false.
		/// </summary>
		/// <param name="func">Returns delegate for InvalidOperationException.</param>
		public void nprut(Func<Exception, Exception> func)
		{
			if (((!startOnce.izeap)))
			{
				throw func(new InvalidOperationException(nynth));
			}
		}

		/// <summary>
		/// This method sets the channel done event.
		/// </summary>
		public void sworb()
		{
			disposeSource.stjdu(null);
		}

		/// <summary>
		/// This method sets the close source.
		/// </summary>
		public void nfhdl()
		{
			// Local close is cleared before the close source is signalled, so code that resumes on
			// zwazx already sees the channel as not locally closed.
			this.vodzp(null);
			closeSource.stjdu(0);
		}
	}
}
