/*
 * Parses delimited text one record at a time from a TextReader. Each Read call consumes characters
 * up to an unquoted line feed or the end of input and leaves that record's fields in a list. The
 * list members expose that list until the next Read clears it. Double quotes switch quoting on and
 * off, and unquoted spaces and tabs at either end of a field are dropped. LineNumber counts
 * physical lines consumed, including line feeds inside quoted fields.
 */
using dormeTix.Core.Extensions;
using dormeTix.Core.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace dormeTix.Core.IO
{
    public class CSVFileReader : IDisposable, IReadOnlyList<string>
    {
        private readonly TextReader textReader;
        private readonly bool leaveOpen;
        /// <summary>
        /// Defaults to a comma, and the Separator setter guards what it may be changed to.
        /// </summary>
        private char sepChar;


        /// <summary>
        /// Holds the fields of the most recent record only; every Read clears and refills it, so
        /// values taken from the indexer or enumerator change after the next Read.
        /// </summary>
        private readonly List<string> fields = new List<string>();


        /// <summary>
        /// Dispose closes textReader unless leaveOpen is true.
        /// </summary>
        public CSVFileReader(TextReader textReader, bool leaveOpen = false)
        {
            this.textReader = textReader;
            this.leaveOpen = leaveOpen;
            LineNumber = 0;
            sepChar = ',';
        }

        /// <summary>
        /// The StreamReader created here is owned by the reader and is disposed with it.
        /// </summary>
        public CSVFileReader(string fileName, Encoding encoding) : this(new StreamReader(fileName, encoding), false)
        { }

        public CSVFileReader(string fileName) : this(fileName, EncodingHelper.Default)
        { }

        public int LineNumber { get; private set; }


        public virtual void Close()
        {
            Dispose();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !leaveOpen)
                textReader.Dispose();
        }


        /// <summary>
        /// Returns false only when the end of input is reached with no field collected. An empty
        /// line returns true with Count 0, and "a," gives two fields: "a" and an empty one.
        /// </summary>
        public bool Read()
        {
            fields.Clear();
            var sb = new StringBuilder();

            // Counts every quote seen in the current field; an odd count means the parser is
            // inside quotes.
            var quotes = 0;
            var lastChar = -1;
            // Buffer length where the current run of unquoted trailing whitespace began, or -1.
            // Cutting the buffer back to it trims that run.
            var rollbackIndex = -1;
            var eof = false;

            while (true)
            {
                var charCode = textReader.Read();
                if (charCode < 0)
                {
                    eof = true;
                    if (lastChar != -1)
                        LineNumber++;
                    break;
                }
                var c = (char)charCode;
                var wsIndex = -1;
                var endOfLine = false;
                switch (c)
                {
                    case ' ':
                        wsIndex = AppendWhitespace(sb, c, quotes);
                        break;

                    case '"':
                        quotes++;
                        // For "a""b", the opening quote (count 1) follows no quote and is dropped.
                        // The third quote follows a quote and makes the count odd (3), so one
                        // quote is kept, giving a"b.
                        if (lastChar == '"' && (quotes & 1) != 0)
                            sb.Append(c);
                        break;

                    case '\r':
                        if ((quotes & 1) != 0)
                            sb.Append(c);
                        else
                            // Keeps a run of trailing whitespace, so "a  \r\n" still gives "a".
                            wsIndex = rollbackIndex;
                        break;

                    case '\n':
                        LineNumber++;
                        // A line feed inside quotes becomes field text, and the record continues
                        // onto the next physical line.
                        if ((quotes & 1) == 0)
                            endOfLine = true;
                        else
                            sb.Append(c);
                        break;

                    default:
                        // This test runs before the tab test, so a tab separator splits fields
                        // instead of being trimmed as whitespace.
                        if (c == sepChar)
                        {
                            if ((quotes & 1) != 0)
                                sb.Append(c);
                            else
                            {
                                // Resets quote parity so the next field starts outside quotes.
                                quotes = 0;
                                if (rollbackIndex >= 0)
                                    sb.Length = rollbackIndex;
                                fields.Add(sb.ToString());
                                sb.Clear();
                            }
                        }
                        else if (c == '\t')
                            wsIndex = AppendWhitespace(sb, c, quotes);
                        else
                            sb.Append(c);
                        break;
                }
                if (endOfLine)
                    break;
                lastChar = c;
                // Within a whitespace run, the index of its first character is kept; any other
                // character yields -1 and clears it. For "a  b", the first space sets 1, the
                // second keeps it, and b clears it, so inner spaces survive.
                if (rollbackIndex >= 0 && wsIndex >= 0)
                    continue;
                rollbackIndex = wsIndex;
            }

            if (rollbackIndex >= 0)
                sb.Length = rollbackIndex;
            // A blank line yields zero fields rather than one empty field.
            if (fields.Count > 0 || sb.Length > 0)
                fields.Add(sb.ToString());

            return !eof || fields.Count > 0;
        }

        /// <summary>
        /// Outside quotes, whitespace before any field text is dropped and -1 returned. After text
        /// it is appended and its start index returned as a trim point. Inside quotes it is kept
        /// with -1, so it is never trimmed.
        /// </summary>
        private static int AppendWhitespace(StringBuilder sb, char c, int quotes)
        {
            var wsIndex = -1;
            if ((quotes & 1) != 0)
                sb.Append(c);
            else if (sb.Length > 0)
            {
                wsIndex = sb.Length;
                sb.Append(c);
            }
            return wsIndex;
        }


        #region IReadOnlyList<string> Members

        public int Count => fields.Count;

        public string this[int index]
        {
            get { return fields[index]; }
            // Replaces a field of the current record only; nothing goes back to the input.
            set { fields[index] = value; }
        }

        public IEnumerator<string> GetEnumerator()
        {
            return fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Misc Members

        public char Separator
        {
            get { return sepChar; }
            set
            {
                // Space, quote, CR and LF have their own switch cases in Read, so a separator
                // equal to one of them would never be matched.
                if (" \"\r\n".Contains(value))
                    throw new ArgumentException("Invalid Separator");
                sepChar = value;
            }
        }

        #endregion
    }
}
