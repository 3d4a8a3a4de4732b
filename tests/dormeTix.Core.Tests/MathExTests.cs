/*
 * Checks integer and numeric helpers in MathEx: integer powers, digit-count logarithms, axis scale
 * rounding, a quadratic solver, BCD conversion and clamping.
 */
using dormeTix.Core;

using Xunit;

namespace dormeTix.Core.Tests;

public class MathExTests
{
    [Fact]
    public void IntegerPowAndLog10()
    {
        Assert.Equal(243, MathEx.Pow(3, 5));
        Assert.Equal(1, MathEx.Pow(7, 0));
        Assert.Equal(1L << 40, MathEx.Pow(2L, 40));
        // Log10 is the floor of the decimal logarithm: 99999 gives 4 and 100000 gives 5.
        // int.MinValue gives 9, from its ten-digit magnitude 2147483648.
        Assert.Equal(4, MathEx.Log10(99999u));
        Assert.Equal(5, MathEx.Log10(100000u));
        Assert.Equal(9, MathEx.Log10(4294967296ul));
        Assert.Equal(9, MathEx.Log10(9999999999ul));
        Assert.Equal(10, MathEx.Log10(10000000000L));
        Assert.Equal(19, MathEx.Log10(ulong.MaxValue));
        Assert.Equal(9, MathEx.Log10(int.MinValue));
    }

    [Fact]
    public void NormalizeScaleAndQuadraticEquation()
    {
        // Going from 3 to 97 in about five steps, the scale widens to 0–100 with step 20. Equal
        // bounds leave nothing to scale, so the call returns false.
        Assert.True(MathEx.NormalizeScale(3, 97, 5, out MathEx.ScaleRange range));
        Assert.Equal(new MathEx.ScaleRange { Minval = 0, Maxval = 100, Interval = 20 }, range);
        Assert.False(MathEx.NormalizeScale(5, 5, 5, out range));

        // Roots come larger first. A zero leading coefficient solves 2x − 4 = 0 as a line, and x²
        // + 1 has no real root.
        Assert.Equal(new[] { 2d, 1d }, MathEx.QuadraticEquation.Solve(1, -3, 2).Roots);
        Assert.Equal(new[] { 2d }, MathEx.QuadraticEquation.Solve(0, 2, -4).Roots);
        Assert.Empty(MathEx.QuadraticEquation.Solve(1, 0, 1).Roots);
        // The small root of x^2 + 1e8 x + 1 keeps its precision.
        Assert.Equal(-1e-8, MathEx.QuadraticEquation.Solve(1, 1e8, 1).Roots[1], 15);
    }

    [Fact]
    public void InvertSqrtPiIsTheReciprocalOfSqrtPi()
    {
        Assert.Equal(1d, MathEx.INVERT_SQRT_PI * MathEx.SQRT_PI, 15);
    }

    [Fact]
    public void BcdRoundTrip()
    {
        Assert.Equal((byte)0x42, ((byte)42).ToBcd());
        Assert.Equal((byte)42, ((byte)0x42).FromBcd());
    }

    [Fact]
    public void ClampKeepsTheBounds()
    {
        Assert.Equal(10, 15.Clamp(0, 10));
        Assert.Equal(0, (-3).Clamp(0, 10));
        Assert.Equal("m", "m".Clamp("a", "z"));
    }
}
