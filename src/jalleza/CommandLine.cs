/*
 * Splits one command-line string into arguments, options and an output redirection, then replaces
 * $NAME references in the arguments with values from a supplied dictionary. The constructor does
 * all the work in two passes. The first is a character loop that tracks quoting, backslash escapes
 * and the kind of token being built. The second goes over the finished argument list and
 * substitutes variables. Arguments and options are also recorded together, in input order, in a
 * shared items list that the substitution pass does not touch; afterwards ofyan reads option
 * values.
 */
namespace jalleza
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// All state is filled by the constructor; the list properties hand out the internal lists
    /// themselves, so changes made through them are seen by ofyan and by other callers.
    /// </summary>
    internal class CommandLine
    {
        /// <summary>
        /// Kind of the token being assembled; None means no non-space char has been seen since the
        /// last delimiter, and the first such char decides the kind.
        /// </summary>
        private enum TokenKind
        {
            None = 0,
            Argument,
            ShortOptions,
            LongOption,
            /// <summary>
            /// Set when a quote follows a single '-'; chars are still collected into the token but
            /// never stored.
            /// </summary>
            Discarded,
            /// <summary>
            /// Covers everything from an unquoted '&gt;' or '|' to the end of input, spaces
            /// included.
            /// </summary>
            Redirection
        }

        private string text;
        private List<string> arguments;
        private List<string> options;
        /// <summary>
        /// Holds argument text as read, before variable substitution, and keeps arguments that the
        /// substitution pass later removes.
        /// </summary>
        private List<string> items;
        /// <summary>
        /// Stays null unless an unquoted, unescaped '&gt;' or '|' appears.
        /// </summary>
        private string redirection;

        public string RawString { get { return text; } }
        public List<string> jahtp { get { return arguments; } }
        public List<string> giqnc { get { return options; } }
        public List<string> Items { get { return items; } }
        public string Redirection { get { return redirection; } }

        /// <summary>
        /// Returns the value of the first option equal to name (empty string) or starting with name
        /// followed by '=' (the text after '='), and null when name is null or nothing matches;
        /// with options verbose and out=a.txt, "out" gives a.txt and "verbose" gives "".
        /// </summary>
        public string ofyan(string name)
        {
            if (name != null)
            {
                foreach (string option in options)
                {
                    if (option.StartsWith(name))
                    {
                        if (option.Length == name.Length)
                        {
                            return "";
                        }

                        // A bare prefix such as "ver" against "verbose" is neither exact nor
                        // followed by '=', so the search moves on to later options.
                        if (option[name.Length] == '=')
                        {
                            return option.Substring(name.Length + 1);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Every stored token goes to items as well, which keeps arguments and options interleaved
        /// in input order.
        /// </summary>
        private void AddArgument(string value)
        {
            arguments.Add(value);
            items.Add(value);
        }

        private void AddOption(string value)
        {
            options.Add(value);
            items.Add(value);
        }

        ////////////////////////////////////////////////////////////////////////

        public CommandLine(string input, Dictionary<string, string> environment, bool unixLike)
            : this(
                input != null ? new StringBuilder(input) : null,
                environment,
                unixLike)
        {
        }

        /// <summary>
        /// Null input or environment throws ArgumentNullException before any field is set.
        /// </summary>
        public CommandLine(StringBuilder input, Dictionary<string, string> environment, bool unixLike)
        {
            // throw if argument is null
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            if (environment == null)
            {
                throw new ArgumentNullException("environment");
            }

            // save input string
            text = input.ToString();

            // allocate result storage
            arguments = new List<string>();
            options = new List<string>();
            items = new List<string>();

            // token type is not known yet
            TokenKind kind = TokenKind.None;

            // quote mode is off
            int quote = 0;
            // Set by a backslash, also inside quotes, and cleared by the next kept char, which is
            // then taken literally; a backslash at the very end of input is dropped.
            bool escaped = false;

            // holds current token reassembled from its pieces
            var current = new StringBuilder();

            // loop through input a char at a time
            for (int index = 0; index < input.Length; index++)
            {
                char c = input[index];

                // convert tab to simple space, drop other control chars
                if (c < ' ')
                {
                    // Because every char below space except tab is dropped here, the input itself
                    // can never contain the BEL char used below to mark an escaped '$'.
                    if (c != '\t')
                    {
                        continue;
                    }

                    c = ' ';
                }

                char selector = c;
                if (escaped)
                {
                    // reset escaped
                    escaped = false;

                    // escaped char is a normal char
                    selector = 'a';

                    // escaped '$' is marked so that it is not expanded
                    if (c == '$' && (kind == TokenKind.Argument || kind == TokenKind.None))
                    {
                        kind = TokenKind.Argument;
                        // For example \$HOME becomes $ BEL HOME; the substitution pass sees no
                        // name after the '$', removes the BEL and leaves $HOME unexpanded.
                        current.Append("$\u0007");
                        continue;
                    }
                }

                bool isNormal = false;

                switch (selector)
                {
                    case '\\':
                        // escape the next char
                        escaped = true;
                        break;

                    case '"':
                    case '\'':
                        // this is an open quote or close quote

                        // if type hasn't been determined, it is an argument
                        if (kind == TokenKind.None)
                        {
                            kind = TokenKind.Argument;
                        }

                        // quote is 0 when off, 1 inside single quotes and 2 inside double quotes,
                        // so only the matching char closes it; "a""b" yields a"b and 'it''s'
                        // yields it's, and the quote chars themselves are never stored.
                        int quoteKind = c == '"' ? 2 : 1;

                        if (quote == 0)
                        {
                            // unquoted context, set in quote mode
                            quote = quoteKind;

                            // quoted text after a single '-' is discarded
                            if (kind == TokenKind.ShortOptions)
                            {
                                // For example -a"xy" stores option a and drops xy.
                                kind = TokenKind.Discarded;
                            }
                        }
                        else if (quote != quoteKind)
                        {
                            // the other quote char is a normal char
                            current.Append(c);
                        }
                        else if (index + 1 < input.Length && input[index + 1] == c)
                        {
                            // doubled quote char stands for itself
                            index++;
                            current.Append(c);
                        }
                        else
                        {
                            // turn off quote mode
                            quote = 0;
                        }

                        break;

                    case '-':
                        // Without unixLike a '-' is ordinary text, so no option is ever produced
                        // and every token is an argument.
                        if (!unixLike)
                        {
                            isNormal = true;
                            break;
                        }

                        // Inside a short-option run the '-' goes to current, which that kind never
                        // stores, so -a-b yields options a and b only.
                        if (kind != TokenKind.None)
                        {
                            // inside a token, just act like a normal char
                            current.Append(c);
                        }
                        else if (index < input.Length - 1 && input[index + 1] == c)
                        {
                            // "--" starts a long option
                            kind = TokenKind.LongOption;
                            // Skips the second '-' so the option text starts after it; --out=a.txt
                            // stores out=a.txt, and --out="a b" stores out=a b because quoted
                            // spaces are kept.
                            index++;
                        }
                        else
                        {
                            // single '-' starts single-letter options
                            kind = TokenKind.ShortOptions;
                        }

                        break;

                    // An escaped space never reaches here because its selector is 'a', so a\ b is
                    // one argument.
                    case ' ':
                    case '>':
                    case '|':
                        // in quote or redirection, this is normal char
                        if (quote > 0 || kind == TokenKind.Redirection)
                        {
                            current.Append(c);
                            break;
                        }

                        // close argument or option token
                        if (kind == TokenKind.Argument)
                        {
                            // A single-dash run has already stored its letters, and Discarded or
                            // None tokens are dropped; a token made only of quotes, such as "", is
                            // stored as an empty argument.
                            AddArgument(current.ToString());
                        }
                        else if (kind == TokenKind.LongOption)
                        {
                            AddOption(current.ToString());
                        }

                        // start new token
                        current.Length = 0;

                        if (c == '>' || c == '|')
                        {
                            // the rest is the redirection
                            kind = TokenKind.Redirection;
                            // The '>' or '|' itself starts the redirection text; quotes and
                            // backslashes are still processed for the rest of the line.
                            current.Append(c);
                        }
                        else
                        {
                            // determine type when a non-space char found
                            kind = TokenKind.None;
                        }

                        break;

                    default:
                        isNormal = true;
                        break;
                }

                if (isNormal)
                {
                    // allow first non-space to determine type
                    if (kind == TokenKind.None)
                    {
                        kind = TokenKind.Argument;
                    }

                    // each char after a single '-' is an option
                    if (kind == TokenKind.ShortOptions)
                    {
                        // Each letter is a separate option, so -abc gives options a, b and c.
                        AddOption(c.ToString());
                    }
                    else
                    {
                        current.Append(c);
                    }
                }
            }

            // handle case where last char is not delimiter
            if (current.Length > 0 || kind == TokenKind.Argument)
            {
                // An Argument token is flushed even when empty, so a trailing "" is kept; the
                // other kinds are flushed only when they hold text.
                if (kind == TokenKind.Argument)
                {
                    AddArgument(current.ToString());
                }
                else if (kind == TokenKind.LongOption)
                {
                    AddOption(current.ToString());
                }
                else if (kind == TokenKind.Redirection)
                {
                    redirection = current.ToString();
                }
            }

            // expand environment variables in arguments
            for (int argumentIndex = 0; argumentIndex < arguments.Count; argumentIndex++)
            {
                // Only arguments are expanded; options, items and the redirection keep their text
                // as parsed.
                string argument = arguments[argumentIndex];

                // only arguments containing '$' need expansion
                if (argument.IndexOf('$') < 0)
                {
                    continue;
                }

                // Split on single spaces keeps empty entries, so the join at the end restores the
                // original spacing between parts.
                string[] parts = argument.Split(new char[] { ' ' });
                bool changed = false;

                for (int partIndex = 0; partIndex < parts.Length; partIndex++)
                {
                    string part = parts[partIndex];

                    // its length must be at least two
                    if (part.Length < 2)
                    {
                        // A part shorter than two chars cannot hold '$' plus a name, so a lone $
                        // stays as written.
                        continue;
                    }

                    int position = 0;
                    while (true)
                    {
                        position = part.IndexOf('$', position);
                        if (position < 0)
                        {
                            break;
                        }

                        // search for the end of the variable name
                        int end = position + 1;
                        for (; end < part.Length; end++)
                        {
                            // Each char is tested after mapping through apdrl.mtfta, while the
                            // name looked up is taken from the unmapped text.
                            char nameChar = apdrl.mtfta(part[end]);

                            // name chars are letters, digits, '?' and '_'
                            if ((nameChar < 'a' || nameChar > 'z')
                                && (nameChar < '0' || nameChar > '9')
                                && nameChar != '?' && nameChar != '_')
                            {
                                break;
                            }
                        }

                        // For part $HOME/x with HOME set to /u, position is 0 and end stops at
                        // '/', giving nameLength 4; part becomes /u/x and position moves to 2, so
                        // a '$' inside the inserted value is never expanded.
                        int nameLength = end - position - 1;
                        if (nameLength > 0)
                        {
                            changed = true;

                            string name = part.Substring(position + 1, nameLength);

                            // unknown variables expand to nothing
                            string value;
                            // The lookup uses the name exactly as written, with whatever comparer
                            // the dictionary was built with.
                            if (!environment.TryGetValue(name, out value))
                            {
                                value = "";
                            }

                            part = part.Substring(0, position) + value + part.Substring(end);

                            // skip the inserted value
                            position += value.Length;
                        }
                        else
                        {
                            // A '$' with no name after it is kept; when the escape mark follows,
                            // only the mark is removed.
                            position++;

                            // drop the mark of an escaped '$'
                            if (position < part.Length && part[position] == '\u0007')
                            {
                                part = part.Substring(0, position) + part.Substring(position + 1);
                                changed = true;
                            }
                        }
                    }

                    parts[partIndex] = part;
                }

                // Arguments with no name to substitute and no escape mark keep their original
                // string.
                if (!changed)
                {
                    continue;
                }

                // arguments that expanded to nothing are removed
                if (parts.Length == 1 && parts[0] == "")
                {
                    // Only an argument that was one part and became empty, such as $UNSET alone,
                    // is removed; "a $UNSET" becomes "a " and stays, and the index is stepped back
                    // so the next argument is not skipped.
                    arguments.RemoveAt(argumentIndex);
                    argumentIndex--;
                    continue;
                }

                arguments[argumentIndex] = string.Join(" ", parts);
            }
        }
    }
}
