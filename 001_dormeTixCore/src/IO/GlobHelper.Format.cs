using System.Text;

using dormeTix.Core.Types;

namespace dormeTix.Core.IO;

public static partial class GlobHelper
{
    /// <summary>指定した日時情報を、指定したパターンに従い文字列化します。</summary>
    /// <param name="pattern">変換するパターン文字列。</param>
    /// <param name="dateTimeInfo">変換対象の日時情報。</param>
    /// <remarks>
    /// <c>%</c> のフィールドを TryParse と同じ桁数で書き、その他の文字はそのまま写します。
    /// 桁数を超える値は下位の桁だけを書くので、結果は TryParse で読み戻せます。
    /// 例えば "log%y%m%d.txt" と 2024/05/07 は "log20240507.txt" になります。
    /// </remarks>
    public static string Format(string pattern, DateTimeInfo dateTimeInfo)
    {
        var sb = new StringBuilder();
        for (int k = 0; k < pattern.Length; k++)
        {
            char c = pattern[k];
            if (c != '%')
            {
                sb.Append(c);
                continue;
            }
            // A lone '%' at the end writes nothing, as it matches only the end of a target.
            if (++k == pattern.Length)
                break;
            c = pattern[k];
            int i = 0;
            if (c >= '0' && c <= '9')
            {
                i = c - '0';
                if (++k == pattern.Length)
                    break;
                c = pattern[k];
            }
            switch (c)
            {
                case 'y': AppendField(sb, dateTimeInfo.Year, i == 0 ? 4 : i); break;
                case 'm': AppendField(sb, dateTimeInfo.Month, i == 0 ? 2 : i); break;
                case 'd': AppendField(sb, dateTimeInfo.Day, i == 0 ? 2 : i); break;
                case 'H': AppendField(sb, dateTimeInfo.Hour, i == 0 ? 2 : i); break;
                case 'M': AppendField(sb, dateTimeInfo.Minute, i == 0 ? 2 : i); break;
                case 'S': AppendField(sb, dateTimeInfo.Second, i == 0 ? 2 : i); break;
                case 'f':
                    if (i == 0) i = 3;
                    // Nanoseconds are scaled down to the field's digits: 123000000 with width 3
                    // gives "123".
                    AppendField(sb, dateTimeInfo.Nanoseconds / MathEx.Pow(10, 9 - i), i);
                    break;
                default:
                    // "%%" writes a single '%'.
                    sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    private static void AppendField(StringBuilder sb, int val, int n)
        => AppendDigits(sb, val % MathEx.Pow(10, n), n);

    /// <summary>
    /// Returns a bit set, bit (int)unit for each DateTimeUnit that the pattern's % fields name. A
    /// fraction field of n digits names the n units below Second, so "%3f" gives Millisecond100,
    /// Millisecond10 and Millisecond.
    /// </summary>
    public static int GetDateTimeUnits(string pattern)
    {
        int units = 0;
        for (int k = 0; k < pattern.Length - 1; k++)
        {
            if (pattern[k] != '%')
                continue;
            char c = pattern[++k];
            int i = 0;
            if (c >= '0' && c <= '9')
            {
                i = c - '0';
                if (++k == pattern.Length)
                    break;
                c = pattern[k];
            }
            switch (c)
            {
                case 'y': units |= 1 << (int)DateTimeUnit.Year; break;
                case 'm': units |= 1 << (int)DateTimeUnit.Month; break;
                case 'd': units |= 1 << (int)DateTimeUnit.Day; break;
                case 'H': units |= 1 << (int)DateTimeUnit.Hour; break;
                case 'M': units |= 1 << (int)DateTimeUnit.Minute; break;
                case 'S': units |= 1 << (int)DateTimeUnit.Second; break;
                case 'f':
                    for (int n = 1; n <= (i == 0 ? 3 : i); n++)
                        units |= 1 << ((int)DateTimeUnit.Second + n);
                    break;
            }
        }
        return units;
    }
}
