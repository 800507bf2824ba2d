/*
 * Builds an indented, readable text dump in a StringBuilder: properties as name=value, byte data
 * in a chosen BinaryFormat, lists as name=<a, b>, and nested blocks between < and >. The indent
 * string grows and shrinks two spaces at a time through Indent and Unindent, never below its
 * starting level. Callers append pieces in order and read the result with ToString, which drops
 * one trailing newline.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace jalleza
{
	internal class TextDumpWriter
	{
		public enum BinaryFormat
		{
			None,
			Length,
			Hex,
			Base64,
			Utf8
		}

		private static readonly string IndentUnit = new string(' ', 2);

		private const string NullText = "{NULL}";

		private const string EmptyText = "{EMPTY}";

		private const int InitialCapacity = 128;

		private const int IndentSize = 2;

		private readonly StringBuilder builder;

		private readonly int baseIndentLength;

		private string indent;

		/// <summary>
		/// The default starts one level (two spaces) in.
		/// </summary>
		public TextDumpWriter()
			: this(1)
		{
		}

		
		/// <summary>
		/// Each level is two spaces, so initialIdent 3 gives a six-space base indent that Unindent
		/// never goes below. Negative values throw.
		/// </summary>
		public TextDumpWriter(int initialIdent)
		{
			if (initialIdent < 0)
			{
				throw gctfa.ucjix("initialIdent", initialIdent, "Argument must not be negative number.");
			}
			builder = new StringBuilder(128);
			baseIndentLength = initialIdent * 2;
			indent = ((initialIdent == 0) ? string.Empty : new string(' ', baseIndentLength));
		}

		
		public void WriteIndent()
		{
			builder.Append(indent);
		}

		
		public void WriteNewLine()
		{
			builder.Append('\n');
		}

		
		public void WriteValue(object value)
		{
			if (value == null)
			{
				builder.Append("{NULL}");
			}
			else
			{
				ykvmd.aqgjq(builder, value);
			}
		}

		
		public void WriteIndentedValue(object value)
		{
			WriteIndent();
			WriteValue(value);
		}

		
		public void WriteLine(object value)
		{
			WriteIndentedValue(value);
			WriteNewLine();
		}

		
		public void WriteProperty(string name, object value)
		{
			WriteIndent();
			builder.Append(name);
			builder.Append('=');
			ykvmd.aqgjq(this.builder, value ?? "{NULL}");
		}

		
		public void WritePropertyLine(string name, object value)
		{
			WriteProperty(name, value);
			WriteNewLine();
		}

		
		public void WriteBytes(string name, holxl<byte> data, TextDumpWriter.BinaryFormat format)
		{
			WriteBytes(name, data, format, true);
		}

		
		public void WriteBytes(string name, holxl<byte> data, TextDumpWriter.BinaryFormat format, bool withIndent)
		{
			if (withIndent)
			{
				WriteIndent();
			}
			builder.Append(name);
			builder.Append('=');
			// Only Length gets a closing ']' after the switch, giving e.g. "name=byte[16]". The
			// other formats return early, and None or any unlisted value throws ArgumentException.
			switch (format)
			{
			case TextDumpWriter.BinaryFormat.Length:
				builder.Append("byte[");
				ykvmd.aqgjq(builder, (int?)data.enwcm);
				break;
			case TextDumpWriter.BinaryFormat.Hex:
				// BitConverter writes dash-separated pairs such as "0A-FF". When ljzfm is set,
				// {EMPTY} is written instead, as for Base64 and Utf8.
				builder.Append((!data.ljzfm) ? BitConverter.ToString(data.gaobb, data.lcqmj, data.enwcm) : "{EMPTY}");
				return;
			case TextDumpWriter.BinaryFormat.Base64:
				builder.Append((!data.ljzfm) ? Convert.ToBase64String(data.gaobb, data.lcqmj, data.enwcm) : "{EMPTY}");
				return;
			case TextDumpWriter.BinaryFormat.Utf8:
				builder.Append((!data.ljzfm) ? Encoding.UTF8.GetString(data.gaobb, data.lcqmj, data.enwcm) : "{EMPTY}");
				return;
			default:
				throw new ArgumentException("mode");
			}
			builder.Append(']');
		}

		
		public void WriteBytesLine(string name, holxl<byte> data, TextDumpWriter.BinaryFormat format)
		{
			WriteBytesLine(name, data, format, true);
		}

		
		public void WriteBytesLine(string name, holxl<byte> data, TextDumpWriter.BinaryFormat format, bool withIndent)
		{
			WriteBytes(name, data, format, withIndent);
			WriteNewLine();
		}

		
		public void WriteList<T>(string name, IEnumerable<T> items)
		{
			// The default formatter calls ToString on each item, so a null reference item throws.
			WriteList(name, items, (T item) => item.ToString());
		}

		
		/// <summary>
		/// Items share one line separated by ", ", with no separator before the first. An empty
		/// sequence gives "name=&lt;&gt;", and the line always ends with a newline.
		/// </summary>
		public void WriteList<T>(string name, IEnumerable<T> items, Func<T, string> formatter)
		{
			WriteIndent();
			builder.Append(name);
			builder.Append("=<");
			bool flag = true;
			using (IEnumerator<T> enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					T current = enumerator.Current;
					if (flag)
					{
						flag = false;
					}
					else
					{
						builder.Append(", ");
					}
					builder.Append(formatter(current));
				}
			}
			builder.Append(">\n");
		}

		
		public void WriteItems<T>(string name, IEnumerable<T> items, Action<T> writeItem)
		{
			WriteIndent();
			builder.Append(name);
			builder.Append('=');
			// Emptiness is probed with a separate enumerator before the real pass, so items must
			// support being enumerated more than once. An empty sequence writes "name={EMPTY}" on
			// one line.
			if (!items.GetEnumerator().MoveNext())
			{
				builder.Append("{EMPTY}");
				builder.Append('\n');
				return;
			}
			builder.Append("<\n");
			Indent();
			using (IEnumerator<T> enumerator = items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					T current = enumerator.Current;
					// No newline is added between items, so unless writeItem ends its own line,
					// items run together.
					WriteIndent();
					writeItem(current);
				}
			}
			Unindent();
			WriteIndent();
			builder.Append(">\n");
		}

		
		/// <summary>
		/// Neither indent nor Indent is applied here. EndInline closes the same line with "&gt;\n".
		/// </summary>
		public void BeginInline(string name)
		{
			builder.Append(name);
			builder.Append('<');
		}

		
		public TextDumpWriter EndInline()
		{
			builder.Append(">\n");
			return this;
		}

		
		/// <summary>
		/// The caller writes any indent before the name. Items written afterwards sit one level
		/// deeper until EndBlock.
		/// </summary>
		public void BeginBlock(string name)
		{
			builder.Append(name).Append("<\n");
			Indent();
		}

		
		public TextDumpWriter EndBlock()
		{
			// Unindenting before writing '>' aligns the closing bracket with the line that opened
			// the block.
			Unindent();
			WriteIndent();
			builder.Append(">\n");
			return this;
		}

		
		public void Indent()
		{
			indent += IndentUnit;
		}

		
		public void Unindent()
		{
			if (indent.Length <= baseIndentLength)
			{
				return;
			}
			indent = indent.Substring(0, indent.Length - 2);
		}

		
		public override string ToString()
		{
			int length = builder.Length;
			// Only one trailing '\n' is dropped. Earlier newlines and any other final character
			// stay.
			if (length > 0 && builder[builder.Length - 1] == '\n')
			{
				return builder.ToString(0, builder.Length - 1);
			}
			return builder.ToString();
		}
	}
}
