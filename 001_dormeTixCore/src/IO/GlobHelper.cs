/*
 * Matches names against glob patterns and, in TryParse, also reads numeric date and time fields
 * out of the name. Both public entry points pin their strings and walk them as '\0'-terminated
 * char pointers. Parse and Match are the same recursive matcher, except that Parse also handles
 * '%' fields through CharsToInt and fills the DateTimeInfo it receives by ref. CharEqual decides
 * literal equality, and '?' and '*' never consume a character for which IsExtSepChar is true.
 */
using System;
using System.Text;

using dormeTix.Core.Types;
using static dormeTix.Core.IO.FileSystem;

namespace dormeTix.Core.IO;

/// <summary>パターンマッチング、日時解析を行うクラスです。</summary>
public static partial class GlobHelper
{
    /// <summary>指定した対象文字列が、パターン文字列にマッチするかどうかを判定します。</summary>
    /// <param name="pattern">パターン文字列。</param>
    /// <param name="target">対象文字列。</param>
    /// <param name="dateTimeInfo">抽出した日時情報。</param>
    /// <returns>マッチする場合は <c>true</c>。</returns>
    /// <remarks>
    /// <para>パターン文字列には以下の特殊文字を構成要素として使用できます。</para>
    /// <list type="table">
    /// <item>
    /// <term>'?'</term>
    /// <description>任意の一文字にマッチします。ただし、FileSystem.IsExtSepChar には絶対マッチしません。</description>
    /// </item>
    /// <item>
    /// <term>'*'</term>
    /// <description>任意の文字列にマッチします。ただし、FileSystem.IsExtSepChar には絶対マッチしません。</description>
    /// </item>
    /// </list>
    /// <para>target には上記特殊文字は使用できません。</para>
    /// </remarks>
    public static unsafe bool TryParse(string pattern, string target, out DateTimeInfo dateTimeInfo)
    {
        // The out value is set first, so a null input still leaves it as DateTimeInfo.Empty.
        dateTimeInfo = DateTimeInfo.Empty;

        if (pattern is null || target is null)
            return false;
        // A pinned string ends in a '\0', which Parse treats as the end of both the pattern and
        // the target.
        fixed (char* p = pattern, s = target)
            return Parse(p, s, ref dateTimeInfo);
    }

    /// <summary>
    /// Returns true only when the pattern uses up the whole target. On '*' it recurses from each
    /// candidate position and backtracks when that attempt fails.
    /// </summary>
    private static unsafe bool Parse(char* p, char* s, ref DateTimeInfo dateTimeInfo)
    {
        for (; ; )
        {
            char c = *p++;
            switch (c)
            {
                case '\0':
                    return *s == 0;
                case '?':
                    if (*s == 0 || IsExtSepChar(*s))
                        return false;
                    s++; continue;
                // A run such as "**" is reduced to one star. A trailing star matches the rest of
                // the target only if no IsExtSepChar character remains in it.
                case '*':
                    while (*p == '*')
                        p++;
                    if (*p == 0)
                        return FindExtSepChar(s) == null;
                    // Tries the rest of the pattern at each position, advancing one character at a
                    // time, so the star may cover zero characters. The scan stops with false at
                    // the end of the target or at an IsExtSepChar character.
                    for (; ; )
                    {
                        if (Parse(p, s, ref dateTimeInfo))
                            return true;
                        if (*s == 0 || IsExtSepChar(*s))
                            return false;
                        s++;
                    }
                case '%':
                    // An optional single digit after '%' sets the field width, so widths run from
                    // 1 to 9. "%0" or no digit means the field's default width.
                    c = *p++;
                    int i = 0;
                    if (c >= '0' && c <= '9')
                    {
                        i = c - '0';
                        c = *p++;
                    }
                    switch (c)
                    {
                        // A '%' at the very end of the pattern acts like the end of the pattern.
                        case '\0':
                            return *s == 0;
                        // For example "%y" reads four digits and "%2y" reads two, so "24" gives
                        // Year 24 with no century added.
                        case 'y':
                            dateTimeInfo.Year = CharsToInt(ref s, i == 0 ? 4 : i);
                            break;
                        case 'm':
                            dateTimeInfo.Month = CharsToInt(ref s, i == 0 ? 2 : i);
                            break;
                        case 'd':
                            dateTimeInfo.Day = CharsToInt(ref s, i == 0 ? 2 : i);
                            break;
                        case 'H':
                            dateTimeInfo.Hour = CharsToInt(ref s, i == 0 ? 2 : i);
                            break;
                        case 'M':
                            dateTimeInfo.Minute = CharsToInt(ref s, i == 0 ? 2 : i);
                            break;
                        case 'S':
                            dateTimeInfo.Second = CharsToInt(ref s, i == 0 ? 2 : i);
                            break;
                        // Fractions are scaled to nanoseconds. "%f" reads three digits, so "123"
                        // gives 123 * 10^6 = 123000000, while "%9f" reads nine digits and scales
                        // by 10^0.
                        case 'f':
                            if (i == 0) i = 3;
                            dateTimeInfo.Nanoseconds = CharsToInt(ref s, i) * MathEx.Pow(10, 9 - i);
                            break;
                        // Any other character after '%', such as a second '%', is compared
                        // literally with the target.
                        default:
                            if (!CharEqual(c, *s))
                                return false;
                            s++; continue;
                    }
                    // CharsToInt sets s to null when it meets a non-digit, and that makes the
                    // whole match fail here.
                    if (s == null)
                        return false;
                    continue;
                default:
                    if (!CharEqual(c, *s))
                        return false;
                    s++; continue;
            }
        }
    }

    /// <summary>指定した日時を、指定したパターンに従い文字列化します。</summary>
    /// <param name="pattern">変換するパターン文字列。</param>
    /// <param name="dateTime">変換対象の日時。 <c>%</c> のフォーマットのみサポートされます。</param>
    /// <remarks>有効なパターンの詳細については <see cref="TryParse(string, string, out DateTimeInfo)"/> を参照してください。</remarks>
    public static string Format(string pattern, DateTime dateTime)
        => Format(pattern, new DateTimeInfo(dateTime));

    /// <summary>
    /// 指定した対象文字列が、パターン文字列にマッチするかどうかを判定します。
    /// </summary>
    /// <param name="pattern">パターン文字列。</param>
    /// <param name="target">対象文字列。</param>
    /// <returns>マッチする場合は <c>true</c>、そうでない場合は <c>false</c> を返します。</returns>
    public static unsafe bool Match(string pattern, string target)
    {
        // A null pattern or target yields false rather than an exception.
        if (pattern is null || target is null)
            return false;
        fixed (char* p = pattern, s = target)
            return Match(p, s);
    }

    /// <summary>
    /// Same walk as Parse but without the '%' case, so here '%' is an ordinary literal character.
    /// </summary>
    private static unsafe bool Match(char* p, char* s)
    {
        for (;;)
        {
            char c = *p++;
            switch (c)
            {
                case '\0':
                    return *s == 0;
                case '?':
                    if (*s == 0 || IsExtSepChar(*s))
                        return false;
                    s++; continue;
                case '*':
                    while (*p == '*')
                        p++;
                    if (*p == 0)
                        return FindExtSepChar(s) == null;
                    for (; ; )
                    {
                        if (Match(p, s))
                            return true;
                        if (*s == 0 || IsExtSepChar(*s))
                            return false;
                        s++;
                    }
                default:
                    if (!CharEqual(c, *s))
                        return false;
                    s++; continue;
            }
        }
    }

    /// <summary>
    /// All characters for which IsSepChar is true count as equal to each other. Any other pair is
    /// compared after ASCII upper-casing, so 'a' matches 'A'.
    /// </summary>
    private static bool CharEqual(char c1, char c2)
    {
        if (IsSepChar(c1))
            return IsSepChar(c2);
        return Utilities.StringUtility.ToUpperAscii(c1) == Utilities.StringUtility.ToUpperAscii(c2);
    }

    /// <summary>
    /// Reads exactly n digits and advances s past them. For example "0930" with n = 2 yields 9 and
    /// leaves s on "30". The terminating '\0' is a non-digit, so a target that ends early fails
    /// instead of being read past its end.
    /// </summary>
    private static unsafe int CharsToInt(ref char* s, int n)
    {
        var num = 0;
        var end = s + n;
        while (s < end)
        {
            var c = *s;
            if (c < '0' || c > '9') { s = null; return 0; }
            // With n at most 9, the value stays below 1000000000 and fits in an int.
            num = ((num * 10) + c) - '0';
            s++;
        }
        return num;
    }

    /// <summary>
    /// Returns a pointer to the first IsExtSepChar character, or null when none comes before the
    /// terminator.
    /// </summary>
    private static unsafe char* FindExtSepChar(char* s)
    {
        while (*s != 0)
        {
            if (IsExtSepChar(*s))
                return s;
            s++;
        }
        return null;
    }

    /// <summary>
    /// Writes val left-padded with zeros to n characters; for example 7 with n = 2 gives "07".
    /// </summary>
    private static void AppendDigits(StringBuilder sb, int val, int n)
        => sb.Append(val.ToString().PadLeft(n, '0'));
}
