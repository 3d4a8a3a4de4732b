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
        Assert.Equal(4, MathEx.Log10(99999u));
        Assert.Equal(5, MathEx.Log10(100000u));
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
