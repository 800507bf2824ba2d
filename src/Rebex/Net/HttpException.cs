namespace Rebex.Net
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Represents errors that occur during HTTP transmission.
	/// </summary>
	[Serializable]
	internal class HttpException : NetworkSessionException
	{
		/// <summary>
		/// Key of the HTTP status in the exception data.
		/// </summary>
		internal const string HttpStatusKey = "HttpStatus";

		/// <summary>
		/// HTTP status.
		/// </summary>
		public jalleza.pvyka Status
		{
			get
			{
				// The status lives in the exception's Data dictionary rather than a field, so it
				// is carried through serialization along with the base exception state.
				object val = Data[HttpStatusKey];
				if (val is jalleza.pvyka)
					return (jalleza.pvyka)val;
				// Falls back to fzxpe when no status is stored or the stored value is of another
				// type.
				return jalleza.pvyka.fzxpe;
			}
			private set { Data[HttpStatusKey] = value; }
		}

		/// <summary>
		/// HTTP response that caused this exception.
		/// </summary>
		public jalleza.ffjsa Response { get { return httpResponse; } }

		/// <summary>
		/// The response is not serialized, so after deserialization Response is always null while
		/// Status is still available.
		/// </summary>
		[NonSerialized]
		private readonly jalleza.ffjsa httpResponse;

		internal HttpException(string message, jalleza.pvyka status) : this(message, status, null, null) { }

		internal HttpException(string message, jalleza.pvyka status, jalleza.ffjsa response) : this(message, status, response, null) { }

		internal HttpException(string message, jalleza.pvyka status, Exception innerException) : this(message, status, null, innerException) { }

		internal HttpException(string message, jalleza.pvyka status, jalleza.ffjsa response, Exception innerException) : base(message, innerException)
		{
			Status = status;
			httpResponse = response;
			// This class's Status hides the base one; the base property receives the general
			// session category derived from the web status.
			base.Status = ToSessionStatus(status);
		}

		/// <summary>
		/// Any status not listed maps to UnclassifiableError.
		/// </summary>
		private static NetworkSessionExceptionStatus ToSessionStatus(jalleza.pvyka status)
		{
			switch (status)
			{
				case jalleza.pvyka.mnupl:
				case jalleza.pvyka.mbquj:
					return NetworkSessionExceptionStatus.SocketError;

				case jalleza.pvyka.bwlpd:
					return NetworkSessionExceptionStatus.OperationAborted;

				case jalleza.pvyka.gqivz:
					return NetworkSessionExceptionStatus.ProtocolError;

				case jalleza.pvyka.ggcbd:
					return NetworkSessionExceptionStatus.ConnectionClosed;

				case jalleza.pvyka.rcnny:
					return NetworkSessionExceptionStatus.ServerProtocolViolation;

				case jalleza.pvyka.wfkgg:
					return NetworkSessionExceptionStatus.Timeout;

				case jalleza.pvyka.fzxpe:
					return NetworkSessionExceptionStatus.UnclassifiableError;

				default:
					return NetworkSessionExceptionStatus.UnclassifiableError;
			}
		}

		/// <summary>
		/// Serialization constructor for this custom exception class. Called
		/// automatically when this exception is being deserialized.
		/// </summary>
		/// <param name="info">A serialization object containing data about
		/// the exception being serialized.</param>
		/// <param name="context">An object describing the source and
		/// destination of the serialized stream.</param>
		public HttpException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

	}

}
