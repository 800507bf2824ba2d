/*
 * GSS error message with major and minor status codes and a text message. An empty tag is written
 * after the text and skipped on parse.
 */
using System;
using Rebex.Net.Protocols.Ssh;

namespace jalleza
{
	// SSH_MSG_KEXGSS_ERROR
	internal class KexGssErrorPacket : SshPacket
	{
		private int majorStatus;  // MajorStatus
		private int minorStatus;  // MinorStatus
		private string message;  // Message

		protected override void rjvay(SshBuffer writer)
		{
			writer.ywunq(this.majorStatus);
			writer.ywunq(this.minorStatus);
			writer.gufjw(this.message);
			writer.gufjw("");
		}

		public KexGssErrorPacket(SshBuffer reader)
			: base(fpsfw.aztez)
		{
			try
			{
				this.majorStatus = reader.obqvw();
				this.minorStatus = reader.obqvw();
				this.message = reader.dmwvr();
				reader.dmwvr();  // ignore tag
			}
			catch (Exception exception)
			{
				throw new SshException(false, jwrva.yypzu, "Error while parsing packet.", exception);
			}
		}

		public KexGssErrorPacket(int major, int minor, string message)
			: base(fpsfw.aztez)
		{
			this.majorStatus = major;
			this.minorStatus = minor;
			this.message = message;
		}

		public int MajorStatus { get { return majorStatus; } }
		public int MinorStatus { get { return minorStatus; } }
		public string Message { get { return message; } }

		/// <summary>
		/// Strips trailing spaces and periods, then appends both codes in parentheses with no space
		/// before them. For example, "Bad token. " with major 5 and minor 2 becomes "Bad
		/// token(5.2).".
		/// </summary>
		public override string ToString()
		{
			// trim trailing spaces and dots
			string message
				= this.message.TrimEnd(new char[] { ' ', '.' });

			string result;
			result = message + "(" + majorStatus.ToString() + "." + minorStatus.ToString() + ").";

			return result;
		}

	}
}
