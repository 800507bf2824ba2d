using System;

namespace jalleza
{
	/// <summary>
	/// A file system operation failed; zxvlx tells how. The message never holds a physical path,
	/// since it is sent to the client; the cause, if any, is the inner exception.
	/// </summary>
	internal class FileSystemOperationException : Exception
	{
		private readonly heexm kind;

		public FileSystemOperationException(heexm kind)
			: this(kind, GetMessage(kind))
		{
		}

		public FileSystemOperationException(heexm kind, string message)
			: base(message)
		{
			this.kind = kind;
		}

		public FileSystemOperationException(heexm kind, string message, Exception innerException)
			: base(message, innerException)
		{
			this.kind = kind;
			this.ljpca = innerException == null ? 0 : innerException.HResult;
		}

		public heexm zxvlx
		{
			get { return this.kind; }
		}

		/// <summary>
		/// Native error code of the cause, 0 when unknown.
		/// </summary>
		public int ljpca { get; private set; }

		private static string GetMessage(heexm kind)
		{
			switch (kind)
			{
				case heexm.tybyh:
					return "No such file.";
				case heexm.harux:
					return "No such path.";
				case heexm.pqstm:
				case heexm.qrxis:
					return "Access denied.";
				case heexm.xynza:
					return "Already exists.";
				case heexm.puflz:
					return "Invalid path.";
				default:
					return "File system error.";
			}
		}
	}
}
