using System;
using System.Globalization;
using System.Text;

namespace Rebex
{
    /// <summary>
    /// Base class of log writers: filters by level and formats each entry as one line of text,
    /// which a derived class writes out.
    /// </summary>
    public abstract class LogWriterBase : ILogWriter
    {
        private LogLevel level = LogLevel.Info;

        /// <summary>
        /// Gets or sets the lowest level that is written.
        /// </summary>
        public virtual LogLevel Level
        {
            get { return this.level; }
            set { this.level = value; }
        }

        public virtual void Write(LogLevel level, Type objectType, int objectId, string area, string message)
        {
            if (level < this.Level)
                return;

            this.WriteMessage(FormatHeader(level, objectType, objectId, area) + message + Environment.NewLine);
        }

        /// <summary>
        /// Writes the message followed by a hex dump of the data.
        /// </summary>
        public virtual void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
        {
            if (level < this.Level)
                return;

            StringBuilder sb = new StringBuilder();
            sb.Append(FormatHeader(level, objectType, objectId, area)).Append(message).Append(Environment.NewLine);
            for (int line = 0; line < length; line += 16)
            {
                int count = Math.Min(16, length - line);
                sb.Append(' ').Append(line.ToString("X4", CultureInfo.InvariantCulture)).Append(' ');
                for (int i = 0; i < 16; i++)
                {
                    if (i < count)
                        sb.Append(' ').Append(buffer[offset + line + i].ToString("X2", CultureInfo.InvariantCulture));
                    else
                        sb.Append("   ");
                }
                sb.Append("  ");
                for (int i = 0; i < count; i++)
                {
                    char c = (char)buffer[offset + line + i];
                    sb.Append(c >= ' ' && c < 127 ? c : '.');
                }
                sb.Append(Environment.NewLine);
            }

            this.WriteMessage(sb.ToString());
        }

        /// <summary>
        /// Writes one formatted entry, line breaks included.
        /// </summary>
        protected abstract void WriteMessage(string message);

        private static string FormatHeader(LogLevel level, Type objectType, int objectId, string area)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3})[{4}] ",
                DateTime.Now,
                level,
                objectType == null ? "?" : objectType.Name,
                objectId,
                area);
        }
    }
}
