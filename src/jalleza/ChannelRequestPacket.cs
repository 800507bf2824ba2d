using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_CHANNEL_REQUEST
	internal class ChannelRequestPacket : utydw
	{
		/// <summary>
		/// Only the fields for "exec", "subsystem", "pty-req" and "window-change" are parsed ("shell"
		/// has none); any other request type leaves the rest of its body unread.
		/// </summary>
		private string requestType;  // RequestType
		private bool wantReply;  // WantReply
		private int? exitStatus;	 // ExitStatus
		private string argument;  // Subsystem or Command

		// additional properties:
		private int columnCount;  // column count
		private int rowCount;  // row count

		public string RequestType { get { return requestType; } }
		public string Argument { get { return argument; } }
		public bool WantReply { get { return wantReply; } }
		public int ColumnCount { get { return columnCount; } }
		public int RowCount { get { return rowCount; } }

		/// <summary>
		/// Writes the type and reply flag, then the argument if set, then the exit status if set;
		/// the two builders set only one of the two.
		/// </summary>
		public override void ofrex(SshBuffer writer)
		{
			writer.gufjw(this.requestType);
			writer.xhxwt(this.wantReply);

			if (this.argument != null)
				writer.gufjw(this.argument);

			if (this.exitStatus != null)
				writer.ywunq(this.exitStatus.Value);
		}

		// parser
		public ChannelRequestPacket(SshBuffer reader)
			: base(fpsfw.aqefc)
		{
			// Any read failure, including a body shorter than its request type needs, is rethrown
			// as an SshException so callers handle a single error type.
			try
			{
				this.requestType = reader.dmwvr();  // RequestType
				this.wantReply = reader.qjcwy();  // WantReply
				switch (requestType)
				{
					case "shell":
						// A shell request carries nothing after the reply flag (RFC 4254 6.5).
						break;

					case "exec":
					case "subsystem":
						this.argument = reader.dmwvr();  // Command, Subsystem
						break;

					case "pty-req":
						// terminal type
						argument = reader.dmwvr();

						// we are interested in wanted width and height
						columnCount = reader.obqvw(); //ColumnCount
						rowCount = reader.obqvw(); //RowCount
						break;

					case "window-change":
						// we are interested in wanted width and height
						columnCount = reader.obqvw(); //ColumnCount
						rowCount = reader.obqvw(); //RowCount
						// The pixel sizes are read only to move past them and are then dropped.
						reader.obqvw(); //PixelWidth
						reader.obqvw(); //PixelHeight
						break;

				}
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		// builders
		public ChannelRequestPacket(string name, string argument)
			: base(fpsfw.aqefc)
		{
			// Requests built with a string argument always ask for a reply.
			this.requestType = name;
			this.argument = argument;
			this.wantReply = true;
		}

		public ChannelRequestPacket(string name, int number)
			: base(fpsfw.aqefc)
		{
			// Requests built with a number, such as an exit status, never ask for a reply.
			this.requestType = name;
			this.wantReply = false;
			this.exitStatus = number;
		}
	}
}
