/*
 * String helpers for escaping, line-break handling, simple scanning and counting. Each Escape
 * overload walks the string once and either puts an escape character before the chosen characters
 * or wraps them in open and close characters. The StringBuilder overloads of RemoveNewLines and
 * LineFeedToCarriageReturn append to a caller's builder, and the string overloads size a new
 * builder to the input length and call them. Unescaping the output of EscapeControlCharacters
 * gives back the original string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace dormeTix.Core.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// 指定した文字とエスケープ文字の前にエスケープ文字を付ける
        /// </summary>
        public static string Escape(this string s, string chars, char escapeChar)
        {
            // The escape character is escaped as well: with chars "," and escapeChar '\', the text
            // a,b\c becomes a\,b\\c.
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                if (c == escapeChar || Contains(chars, c))
                {
                    sb.Append(escapeChar);
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same as above but for one quoted character, as in doubling quotes: quotedChar '"' with
        /// escapeChar '"' turns say "hi" into say ""hi"".
        /// </summary>
        public static string Escape(this string s, char quotedChar, char escapeChar)
        {
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                if (c == quotedChar || c == escapeChar)
                {
                    sb.Append(escapeChar);
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Escapes only the escape character itself; with '%', the text 5% becomes 5%%.
        /// </summary>
        public static string Escape(this string s, char escapeChar)
        {
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                if (c == escapeChar)
                {
                    sb.Append(escapeChar);
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 指定した文字を開始文字と終了文字で囲む
        /// </summary>
        public static string Escape(this string s, string chars, char openChar, char closeChar)
        {
            // Each listed character is wrapped separately: chars "*?" with '[' and ']' turn a*b
            // into a[*]b; openChar and closeChar in the input are left as they are.
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                if (Contains(chars, c))
                {
                    sb.Append(openChar);
                    sb.Append(c);
                    sb.Append(closeChar);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 改行を空白に置き換え、CRを取り除く
        /// </summary>
        public static string RemoveNewLines(this string s)
        {
            var sb = new StringBuilder(s.Length);
            RemoveNewLines(sb, s);
            return sb.ToString();
        }

        /// <summary>
        /// Appends to the given builder without clearing it. Each LF becomes one space and every CR
        /// is dropped, so both "a\r\nb" and "a\nb" give "a b", while a lone CR as in "a\rb" gives
        /// "ab".
        /// </summary>
        public static void RemoveNewLines(this StringBuilder sb, string s)
        {
            foreach (var c in s)
            {
                if (c == '\n')
                {
                    sb.Append(' ');
                }
                else if (c != '\r')
                {
                    sb.Append(c);
                }
            }
        }

        public static string LineFeedToCarriageReturn(this string s)
        {
            var sb = new StringBuilder(s.Length);
            LineFeedToCarriageReturn(sb, s);
            return sb.ToString();
        }

        /// <summary>
        /// CRLF and LF both become a single CR, and a lone CR is removed: "a\r\nb" gives "a\rb",
        /// and "a\rb" gives "ab".
        /// </summary>
        public static void LineFeedToCarriageReturn(this StringBuilder sb, string s)
        {
            foreach (var c in s)
            {
                if (c == '\n')
                {
                    sb.Append('\r');
                }
                else if (c != '\r')
                {
                    sb.Append(c);
                }
            }
        }

        /// <summary>
        /// 改行をCRLFに統一する
        /// </summary>
        public static string NormalizeLineBreaks(this string s)
        {
            // The capacity leaves about 10% room for the added CRs. A lone CR is dropped rather
            // than converted, so "a\rb" becomes "ab", while "a\r\nb" and "a\nb" both become
            // "a\r\nb".
            var sb = new StringBuilder(s.Length * 11 / 10);
            foreach (var c in s)
            {
                switch (c)
                {
                    case '\r':
                        continue;
                    case '\n':
                        sb.Append('\r');
                        sb.Append('\n');
                        continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the index of the first non-whitespace character at or after index, or s.Length
        /// if there is none; an index already at or past the end comes back unchanged.
        /// </summary>
        public static int SkipWhiteSpaces(this string s, int index)
        {
            while (index < s.Length && char.IsWhiteSpace(s[index]))
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// Only ASCII 0 to 9 count, unlike char.IsDigit: "12a" scanned from 0 gives 2.
        /// </summary>
        public static int SkipDigitChars(this string s, int index)
        {
            while (index < s.Length)
            {
                var c = s[index];
                if (c < '0' || c > '9')
                {
                    break;
                }
                index++;
            }
            return index;
        }

        public static bool Contains(this string s, char c)
        {
            return s.IndexOf(c) >= 0;
        }

        /// <summary>
        /// Counts exact matches of c; an empty string gives 0.
        /// </summary>
        public static int Count(this string s, char c)
        {
            var count = 0;
            foreach (var ch in s)
            {
                if (ch == c)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 制御文字をエスケープシーケンスへ変換する
        /// </summary>
        [return: NotNullIfNotNull("s")]
        public static string EscapeControlCharacters(this string s)
        {
            // A null string comes back as null, matching the NotNullIfNotNull contract.
            if (s == null)
            {
                return s;
            }
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                // The backslash is escaped too, so the output can be read back by
                // UnescapeControlCharacters; other control characters, such as NUL, pass through
                // unchanged.
                switch (c)
                {
                    case '\n':
                        sb.Append("\\n");
                        continue;
                    case '\t':
                        sb.Append("\\t");
                        continue;
                    case '\v':
                        sb.Append("\\v");
                        continue;
                    case '\b':
                        sb.Append("\\b");
                        continue;
                    case '\r':
                        sb.Append("\\r");
                        continue;
                    case '\f':
                        sb.Append("\\f");
                        continue;
                    case '\a':
                        sb.Append("\\a");
                        continue;
                    case '\\':
                        sb.Append("\\\\");
                        continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// エスケープシーケンスを制御文字へ戻す
        /// </summary>
        [return: NotNullIfNotNull("s")]
        public static string UnescapeControlCharacters(this string s)
        {
            if (s == null)
            {
                return s;
            }
            var sb = new StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash at the very end is dropped: "ab\" unescapes to "ab".
                if (++i == s.Length)
                {
                    break;
                }
                c = s[i];
                switch (c)
                {
                    case 'n':
                        sb.Append('\n');
                        continue;
                    case 't':
                        sb.Append('\t');
                        continue;
                    case 'v':
                        sb.Append('\v');
                        continue;
                    case 'b':
                        sb.Append('\b');
                        continue;
                    case 'r':
                        sb.Append('\r');
                        continue;
                    case 'f':
                        sb.Append('\f');
                        continue;
                    case 'a':
                        sb.Append('\a');
                        continue;
                }
                // Any other escaped character stands for itself, which covers \\ and turns \q into
                // q.
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Encodes &amp;, &lt;, &gt; and the double quote; apostrophes and all other characters
        /// pass through unchanged, and a null string throws when enumerated.
        /// </summary>
        public static string HtmlEncode(this string s)
        {
            var sb = new StringBuilder();
            foreach (var c in s)
            {
                switch (c)
                {
                    case '&':
                        sb.Append("&amp;");
                        continue;
                    case '<':
                        sb.Append("&lt;");
                        continue;
                    case '>':
                        sb.Append("&gt;");
                        continue;
                    case '"':
                        sb.Append("&quot;");
                        continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static int CompareOrdinalTo(this string s1, string s2)
        {
            return string.CompareOrdinal(s1, s2);
        }
    }
}
