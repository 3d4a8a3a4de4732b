/*
 * Extension form of string.IsNullOrEmpty; the attribute tells nullable analysis that s is non-null
 * when it returns false.
 */
using System.Diagnostics.CodeAnalysis;

namespace DioVISTAMgrLib.Utilities;

internal static class StringEx
{
    public static bool IsNullOrEmpty([NotNullWhen(false)] this string? s)
    {
        return string.IsNullOrEmpty(s);
    }
}
