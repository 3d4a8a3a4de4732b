/*
 * Writes comma-separated records to a TextWriter. Each Write call emits one field, preceded by a
 * comma unless it is the first since the last WriteLine. WriteLine ends the record and resets that
 * state. Quoted fields have each quote doubled. Overloads taking sequences or arrays write each
 * element in order with the chosen quoting.
 */
using dormeTix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace dormeTix.Core.IO
{
    public class CSVFileWriter : IDisposable
    {
        private readonly TextWriter writer;
        private readonly bool leaveOpen;
        /// <summary>
        /// True until the first field of a record is written; WriteLine sets it back.
        /// </summary>
        private bool firstColumn;

        /// <summary>
        /// A field holding any of these is quoted; the reader drops a '\r' outside quotes.
        /// </summary>
        private static readonly char[] CsvSpecialChars = { ',', '"', '\n', '\r' };

        /// <summary>
        /// Quoting used by the overloads that take no quoteAlways argument.
        /// </summary>
        public bool QuoteAlways { get; set; }


        /// <summary>
        /// Dispose closes textWriter unless leaveOpen is true; the file-name constructors own the
        /// StreamWriter they create.
        /// </summary>
        public CSVFileWriter(TextWriter textWriter, bool leaveOpen = false)
        {
            writer = textWriter;
            this.leaveOpen = leaveOpen;
            firstColumn = true;
        }

        /// <summary>
        /// When append is true, new records go to the end of an existing file instead of replacing
        /// it.
        /// </summary>
        public CSVFileWriter(string fileName, bool append, Encoding encoding) : this(new StreamWriter(fileName, append, encoding), false)
        { }
        public CSVFileWriter(string fileName, Encoding encoding) : this(fileName, false, encoding)
        { }
        public CSVFileWriter(string fileName) : this(fileName, false, EncodingHelper.Default)
        { }

        public CSVFileWriter(string fileName, bool append) : this(fileName, append, EncodingHelper.Default)
        { }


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
                writer.Dispose();
        }

        #region Write Member
        /// <summary>
        /// For fields x, null and y,z followed by WriteLine, the output is x,,"y,z" and a line
        /// break.
        /// </summary>
        public void Write(string text, bool quoteAlways)
        {
            if (!firstColumn)
                writer.Write(',');
            else
                firstColumn = false;

            // The comma is already written, so null still takes a field position, the same as an
            // empty string.
            if (text == null)
                return;

            if (quoteAlways || text.IndexOfAny(CsvSpecialChars) >= 0)
            {
                writer.Write('"');
                for (int i = 0; i < text.Length; i++)
                {
                    var c = text[i];

                    // A line feed becomes the writer's own line terminator, while any CR is copied
                    // unchanged.
                    if (c == '\n')
                        writer.WriteLine();
                    else
                    {
                        // Doubles the quote: a"b becomes "a""b", which the reader turns back into
                        // a"b.
                        if (c == '"')
                            writer.Write(c);
                        writer.Write(c);
                    }
                }
                writer.Write('"');
            }
            else
                writer.Write(text);
        }
        public void Write(string text)
        {
            Write(text, QuoteAlways);
        }

        public void Write(IEnumerable<string> fields, bool quoteAlways)
        {
            foreach (var text in fields)
                Write(text, quoteAlways);
        }


        public void Write(IEnumerable<string> fields)
        {
            foreach (var text in fields)
                Write(text, QuoteAlways);
        }

        public void Write(string[] fields, bool quoteAlways)
        {
            for (var i = 0; i < fields.Length; i++)
                Write(fields[i], quoteAlways);
        }
        public void Write(string[] fields)
        {
            for (var i = 0; i < fields.Length; i++)
                Write(fields[i], QuoteAlways);
        }
        #endregion

        #region WriteLine Members
        /// <summary>
        /// Ends the record even when no field was written, producing an empty line.
        /// </summary>
        public void WriteLine()
        {
            writer.WriteLine();
            firstColumn = true;
        }


        public void WriteLine(IEnumerable<string> fields, bool quoteAlways)
        {
            Write(fields, quoteAlways);
            WriteLine();
        }

        public void WriteLine(IEnumerable<string> fields)
        {
            Write(fields, QuoteAlways);
            WriteLine();
        }

        public void WriteLine(string[] fields, bool quoteAlways)
        {
            Write(fields, quoteAlways);
            WriteLine();
        }

        public void WriteLine(string[] fields)
        {
            Write(fields, QuoteAlways);
            WriteLine();
        } 
        #endregion
    }
}
