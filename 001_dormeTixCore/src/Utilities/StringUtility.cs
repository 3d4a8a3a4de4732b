using System;
using System.Text;
using dormeTix.Core.Properties;

namespace dormeTix.Core.Utilities
{
    public static class StringUtility
    {
        /// <summary>
        /// Replaces each variable reference by the resolver's value: "$NAME" (letters, digits and
        /// '_') or "$(NAME)" when the name runs into other text. "$$" gives a single '$'. For
        /// example, "$(Personal)/logs" with Personal = "/home/u" becomes "/home/u/logs".
        /// Exceptions from the resolver pass through.
        /// </summary>
        public static string SubstituteParameters(string format, Func<string, string> resolver)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < format.Length; i++)
            {
                char c = format[i];
                if (c != '$')
                {
                    sb.Append(c);
                    continue;
                }
                if (++i < format.Length && format[i] == '$')
                {
                    sb.Append('$');
                    continue;
                }
                string name;
                if (i < format.Length && format[i] == '(')
                {
                    int end = format.IndexOf(')', i);
                    if (end < 0)
                        throw new FormatException(Resources.InvalidStringFormat);
                    name = format.Substring(i + 1, end - i - 1);
                    i = end;
                }
                else
                {
                    int start = i;
                    while (i < format.Length && (IsAsciiAlpha(format[i]) || (format[i] >= '0' && format[i] <= '9') || format[i] == '_'))
                        i++;
                    name = format.Substring(start, i - start);
                    i--;
                }
                // A '$' with no name after it is malformed.
                if (name.Length == 0)
                    throw new FormatException(Resources.InvalidStringFormat);
                sb.Append(resolver(name));
            }
            return sb.ToString();
        }

        public static bool IsAsciiAlpha(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        /// <summary>
        /// Only 'a' to 'z' change; every other character is returned as is.
        /// </summary>
        public static char ToUpperAscii(char c)
        {
            return c >= 'a' && c <= 'z' ? (char)(c - ('a' - 'A')) : c;
        }

        public static string ReplaceControlChars(string s, char replacement)
        {
            var chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (char.IsControl(chars[i]))
                    chars[i] = replacement;
            }
            return new string(chars);
        }

        /// <summary>半角カナに対応する全角カタカナ（U+FF61 から U+FF9F の順）</summary>
        private const string FullwidthKana = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";

        /// <summary>
        /// 半角文字を全角に、ひらがなをカタカナに変換する。
        /// ASCII 文字と空白は全角に、半角カナは濁点・半濁点を結合した全角カタカナになるので、
        /// Shift_JIS ではどの文字も 2 バイトになる。例えば "ｶﾞA 1" は "ガＡ　１" になる。
        /// </summary>
        public static string ToFullwidthKatakana(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == ' ')
                    c = '\u3000';
                else if (c > ' ' && c <= '~')
                    c = (char)(c + 0xFEE0);
                else if (c >= '\u3041' && c <= '\u3096')
                    c = (char)(c + 0x60);
                else if (c >= '\uFF61' && c <= '\uFF9F')
                {
                    c = FullwidthKana[c - 0xFF61];
                    if (i + 1 < s.Length && (s[i + 1] == '\uFF9E' || s[i + 1] == '\uFF9F'))
                    {
                        // A following voiced or semi-voiced mark is joined when the pair has a
                        // composed form, e.g. ﾊﾟ to パ; otherwise it stays a mark of its own.
                        var composed = (c.ToString() + (s[i + 1] == '\uFF9E' ? '\u3099' : '\u309A')).Normalize(NormalizationForm.FormC);
                        if (composed.Length == 1)
                        {
                            c = composed[0];
                            i++;
                        }
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Compares the strings with runs of digits compared by their value, so "a9" comes before
        /// "a10". Leading zeros do not count. Other text is compared by comparisonType.
        /// </summary>
        public static int CompareNaturalTo(this string s1, string s2, StringComparison comparisonType)
        {
            int i = 0, j = 0;
            while (i < s1.Length && j < s2.Length)
            {
                bool digit1 = IsDigit(s1[i]), digit2 = IsDigit(s2[j]);
                int end1 = RunEnd(s1, i, digit1), end2 = RunEnd(s2, j, digit2);
                int val;
                if (digit1 && digit2)
                {
                    while (i < end1 - 1 && s1[i] == '0') i++;
                    while (j < end2 - 1 && s2[j] == '0') j++;
                    // More significant digits means a larger value; equal lengths compare digit by
                    // digit.
                    val = (end1 - i).CompareTo(end2 - j);
                    if (val == 0)
                        val = string.CompareOrdinal(s1, i, s2, j, end1 - i);
                }
                else
                {
                    val = string.Compare(s1.Substring(i, end1 - i), s2.Substring(j, end2 - j), comparisonType);
                }
                if (val != 0)
                    return val;
                i = end1;
                j = end2;
            }
            return (s1.Length - i).CompareTo(s2.Length - j);
        }

        private static bool IsDigit(char c) => c >= '0' && c <= '9';

        private static int RunEnd(string s, int i, bool digit)
        {
            while (i < s.Length && IsDigit(s[i]) == digit)
                i++;
            return i;
        }
    }
}
