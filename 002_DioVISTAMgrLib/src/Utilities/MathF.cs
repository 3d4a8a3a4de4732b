/*
 * Provides float versions of Sin, Cos, Floor and Ceiling, computed in double through Math and
 * narrowed to float, plus a float PI constant.
 */
using System;

namespace DioVISTAMgrLib.Utilities;

internal static class MathF
{
    public const float PI = 3.14159265f;

    public static float Sin(float a)
    {
        return (float)Math.Sin(a);
    }

    public static float Cos(float a)
    {
        return (float)Math.Cos(a);
    }

    public static float Floor(float a)
    {
        return (float)Math.Floor(a);
    }

    public static float Ceiling(float a)
    {
        return (float)Math.Ceiling(a);
    }
}
