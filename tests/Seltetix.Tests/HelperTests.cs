/*
 * Checks that JeTouData comes back unchanged through ToData, and checks the Seru rounding
 * extension on double.
 */
using Seltetix;
using Seltetix.梁;
using Xunit;

public class HelperTests
{
    [Fact]
    public void JeTouDataPacksAndReadsBackWithClamping()
    {
        var back = new JeTouData(new JeTouData(1200, 2, -300).ToData);
        Assert.Equal(1200u, back.X);
        Assert.Equal(-300, back.Length);
        Assert.Equal(2u, back.JType);

        // X clamps to 65535, |Length| to 4095 and JType to 7.
        var big = new JeTouData(new JeTouData(70000, 9, -5000).ToData);
        Assert.Equal(65535u, big.X);
        Assert.Equal(-4095, big.Length);
        Assert.Equal(7u, big.JType);
    }

    [Fact]
    public void SeruRoundsAtTheGivenFraction()
    {
        Assert.Equal(4, 3.6.Seru(0.5));
        Assert.Equal(3, 3.4.Seru(0.5));
        // Negative values do not mirror positive ones: -2.7 gives -2 rather than -3.
        Assert.Equal(-2, (-2.7).Seru(0.5));
    }
}
