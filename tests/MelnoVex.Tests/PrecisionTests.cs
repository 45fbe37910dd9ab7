/*
 * Tests the tolerance-based comparisons for double and float from DCECommon.Numerics, and the
 * max/min selectors that count values within a given precision as ties and keep the earlier item.
 */
using DCECommon.Numerics;

namespace MelnoVex.Tests;

public class PrecisionTests
{
    [Fact]
    public void Comparisons_use_their_tolerances()
    {
        Assert.True(1.0.AlmostEquals(1.0 + 1e-17));
        Assert.False(1.0.AlmostEquals(1.001));
        Assert.True(double.PositiveInfinity.AlmostEquals(double.PositiveInfinity));
        Assert.False(double.NaN.AlmostEquals(double.NaN));
        Assert.True(1f.AlmostEquals(1f + 1e-8f));
        // IsZero accepts 1e-10 but rejects 1e-8; IsEqual accepts a gap of 0.0004 but rejects
        // 0.002.
        Assert.True(1e-10.IsZero());
        Assert.False(1e-8.IsZero());
        Assert.True(10.0004.IsEqual(10.0));
        Assert.False(10.002.IsEqual(10.0));
    }

    [Fact]
    public void Max_and_min_by_keep_earlier_items_within_precision()
    {
        Assert.Equal(5.2, new[] { 5.0, 5.0005, 5.2 }.MaxByWithPrecision(v => v, 0.001));
        // 5.0005 is less than 0.001 above 5.0, so the earlier 5.0 stays the maximum; in the first
        // case 5.2 exceeds it by more.
        Assert.Equal(5.0, new[] { 5.0, 5.0005 }.MaxByWithPrecision(v => v, 0.001));
        Assert.Equal(3.0, new[] { 3.0, 2.9995 }.MinByWithPrecision(v => v, 0.001));
        Assert.Equal(2.5, new[] { 3.0, 2.9995, 2.5 }.MinByWithPrecision(v => v, 0.001));
        // Empty input gives the default item, null for strings.
        Assert.Null(Array.Empty<string>().MaxByWithPrecision(s => s.Length, 0));
    }
}
