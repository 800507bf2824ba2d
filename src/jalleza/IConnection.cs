using System;
using System.Net;
using Rebex;

namespace jalleza
{
	/// <summary>
	/// Disposable connection that exposes two endpoints, a writable log writer, a state value and
	/// an error event.
	/// </summary>
	internal interface IConnection : IDisposable
	{
		int mykul
		{
			 
			get;
			 
		}

		/// <summary>
		/// fidwf is settable while fnzcy is read-only; both are typed as object.
		/// </summary>
		object fidwf
		{
			 
			get;
			 
			set;
		}

		object fnzcy
		{
			 
			get;
			 
		}

		EndPoint jjtvc
		{
			 
			get;
			 
		}

		string cvjdr
		{
			 
			get;
			 
		}

		EndPoint lwndu
		{
			 
			get;
			 
		}

		ILogWriter pzzot
		{
			 
			get;
			 
			set;
		}

		IChannelInformation[] fugnl();

		void wkdoy();

		void fctpv();

		/// <summary>
		/// Errors arrive through this event; handlers receive the exception wrapped in ValueEventArgs.
		/// </summary>
		event EventHandler<ValueEventArgs<Exception>> mbdop;
		mmoxh dsuvo
		{
			 
			get;
			 
		}

		DateTime qboxs
		{
			 
			get;
			 
		}
	}
}
