/*
 * Exercises BeamTool's bar layout and joining. Lay builds rows with CreateTJinS, then
 * ConnectSupport, ConnectCentral or ConnectCross join or anchor the bars, and the tests check
 * where the bar ends land. Bars and Support build and join single hand-placed rows, so each bar
 * height can be chosen freely. Tests that need BeamTool.FORCE off go through WithoutForce, and the
 * rest run with it true.
 */
using System.Collections.Generic;
using System.Linq;
using eBeam;
using Seltetix;
using Seltetix.Beam;
using Xunit;
using BeamJin = eBeam.BeamJin;

// BeamTool.FORCE is static, so every test that touches it stays in this one class.
public class BeamToolTests
{
    /// <summary>
    /// Gives count bars of diameter zj, each an E_JB_ZJ made with 3 as its first argument.
    /// </summary>
    static List<E_JB_ZJ> Row(int count, int zj)
    {
        return Enumerable.Repeat(new E_JB_ZJ(3, zj), count).ToList();
    }

    /// <summary>
    /// Lays the rows between heights 100 and 500 over x1 to x2. For example, three bars land at
    /// 100, 300 and 500, as CreateTJinSLaysEachRowEvenly checks.
    /// </summary>
    static List<List<BeamJin>> Lay(double x1, double x2, params List<E_JB_ZJ>[] rows)
    {
        return BeamTool.CreateTJinS(rows.ToList(), 100, 500, 0, x1, x2);
    }

    static List<BeamJin> Bars(double x1, double x2, params (int zj, double y)[] bars)
    {
        return bars.Select(b => new BeamJin(new E_JB_ZJ(3, b.zj), x1, x2, b.y, b.y, 0, 0)).ToList();
    }

    /// <summary>
    /// Unjoined left bars are anchored 500 past their end and unjoined right bars 600 before their
    /// start, so 6000 becomes 6500 and 6400 becomes 5800 in the tests below.
    /// </summary>
    static void Support(List<BeamJin> ls, List<BeamJin> rs, double lby, double lty, double rby, double rty)
    {
        BeamTool.ConnectSupport(new List<List<BeamJin>> { ls }, new List<List<BeamJin>> { rs },
            lby, lty, rby, rty, j => 500, j => 600);
    }

    /// <summary>
    /// The finally sets FORCE back to true even when an assertion throws, so a failing test does
    /// not leave the flag off for the other tests.
    /// </summary>
    static void WithoutForce(System.Action test)
    {
        BeamTool.FORCE = false;
        try
        {
            test();
        }
        finally
        {
            BeamTool.FORCE = true;
        }
    }

    [Fact]
    public void CreateTJinSLaysEachRowEvenly()
    {
        var rows = Lay(0, 6000, Row(3, 25), Row(2, 22));
        Assert.Equal(new double[] { 100, 300, 500 }, rows[0].Select(j => j.SY));
        Assert.All(rows[0], j => { Assert.Equal(1, j.Pai); Assert.Equal(0, j.SZ); Assert.Equal(6000, j.EX); });
        Assert.Equal(new double[] { 100, 500 }, rows[1].Select(j => j.EY));
        // The second row gets Pai 2 and a Z end of -50, while the first row stays at Z 0.
        Assert.All(rows[1], j => { Assert.Equal(2, j.Pai); Assert.Equal(-50, j.EZ); Assert.Equal(0, j.SX); });
    }

    [Fact]
    public void CreateTJinSOneBarNarrowBandAndLengthening()
    {
        var one = BeamTool.CreateTJinS(new List<List<E_JB_ZJ>> { Row(1, 25) }, 100, 500, 0, 0, 6000,
            j => 200, j => 300, true);
        Assert.Equal(100, one[0][0].SY);
        // With the two lengthening functions and the final true, the bar starts 200 before 0 and
        // ends 300 past 6000.
        Assert.Equal(-200, one[0][0].SX);
        Assert.Equal(6300, one[0][0].EX);
        // Two bars in a band only 0.5 high give null instead of a layout.
        Assert.Null(BeamTool.CreateTJinS(new List<List<E_JB_ZJ>> { Row(2, 25) }, 100, 100.5, 0, 0, 6000));
    }

    [Fact]
    public void ConnectSupportJoinsLikeBarsAndAnchorsTheRest()
    {
        var ls = Lay(0, 6000, Row(3, 25), Row(2, 22));
        var rs = Lay(6400, 12000, Row(3, 25), Row(2, 20));
        BeamTool.ConnectSupport(ls, rs, 100, 500, 100, 500, j => 500, j => 600);
        // The top rows match, three C25 on each side, so each pair becomes one bar from 0 to 12000
        // with Tg 1. The second rows differ, C22 against C20, so those bars are anchored instead.
        Assert.All(ls[0], j => { Assert.Equal(0, j.SX); Assert.Equal(12000, j.EX); Assert.Equal(1, j.Tg); });
        Assert.All(ls[1], j => Assert.Equal(6500, j.EX));
        Assert.All(rs[1], j => Assert.Equal(5800, j.SX));
    }

    [Fact]
    public void ConnectCentralJoinsThroughTheCentrePart()
    {
        var ls = Lay(0, 2000, Row(2, 25));
        BeamTool.ConnectCentral(ls, Lay(2000, 4000, Row(2, 25)), Lay(4000, 6000, Row(2, 25)), 100, 500, (j, b) => 999);
        // Joining through the centre part keeps two bars, each running from 0 to 6000 across all
        // three parts, so the 999 anchorage does not show on them.
        Assert.Equal(2, ls[0].Count);
        Assert.All(ls[0], j => { Assert.Equal(0, j.SX); Assert.Equal(6000, j.EX); });
    }

    [Fact]
    public void ALeftBarJoinedToTheCentreIsNotJoinedAgain()
    {
        var ls = Lay(0, 2000, Row(2, 25));
        BeamTool.ConnectCentral(ls, Lay(2000, 4000, Row(2, 25)), null, 100, 500, (j, b) => 0);
        BeamTool.ConnectCentral(ls, null, Lay(4000, 6000, Row(3, 25)), 100, 500, (j, b) => 0);
        // The first call joins the left bars through the centre to 4000, and the second call,
        // given only a right part, leaves them at 4000.
        Assert.All(ls[0], j => Assert.Equal(4000, j.EX));
    }

    [Fact]
    public void ConnectCrossDoesNotJoinAcrossABend()
    {
        var ls = Lay(0, 6000, Row(2, 25));
        var rs = Lay(6400, 12000, Row(2, 25));
        ls[0][0].EB = true;
        BeamTool.ConnectCross(ls, rs, 100, 500, 100, 500, j => 500, j => 600);
        // The bent end takes no anchorage.
        Assert.Equal(6000, ls[0][0].EX);
        // The right bar facing the bent end still gets its 600 anchorage: 6400 - 600 = 5800.
        Assert.Equal(5800, rs[0][0].SX);
        Assert.Equal(12000, ls[0][1].EX);
    }

    [Fact]
    public void BarOrders()
    {
        // The expected orders are fixed as given: GetIntS(5) alternates between the first and last
        // remaining index, working inward.
        Assert.Equal(new[] { 0, 4, 1, 3, 2 }, BeamTool.GetIntS(5));
        Assert.Equal(new[] { 0, 5, 2 }, BeamTool.GetIntS2(6));
        Assert.Equal(new[] { 0, 0, 2, 3, 4, 0, 6 }, BeamTool.GetIntS2(7, 5));
    }

    [Fact]
    public void WithoutForceBarsJoinByHeight()
    {
        WithoutForce(() =>
        {
            // Gap 10 joins in the first pass (SupportVal_1), gap 40 in the second (SupportVal_3).
            var ls = Bars(0, 6000, (25, 100), (25, 300), (25, 500));
            Support(ls, Bars(6400, 12000, (25, 110), (25, 340), (25, 570)), 100, 500, 110, 570);
            // Joined bars take the right bar's height as EY, here 110 and 340. The third bar is 70
            // away, so it keeps 500 and is anchored to 6500.
            Assert.Equal(new double[] { 110, 340, 500 }, ls.Select(j => j.EY));
            Assert.Equal(new double[] { 12000, 12000, 6500 }, ls.Select(j => j.EX));

            // A gap of 60 is over SupportVal_3.
            ls = Bars(0, 6000, (25, 100), (25, 300), (25, 500));
            Support(ls, Bars(6400, 12000, (25, 110), (25, 360), (25, 570)), 100, 500, 110, 570);
            // Only the first bar, with a gap of 10, joins. The pairs 300 against 360 and 500
            // against 570 are both anchored.
            Assert.Equal(new double[] { 12000, 6500, 6500 }, ls.Select(j => j.EX));
        });
    }

    [Fact]
    public void BarsOfAnotherDiameterAreNeverJoined()
    {
        WithoutForce(() =>
        {
            var ls = Bars(0, 6000, (25, 100), (25, 300), (25, 500));
            Support(ls, Bars(6400, 12000, (22, 110), (25, 340), (25, 570)), 100, 500, 110, 570);
            // The first right bar is C22, so the left C25 at 100 is anchored even though the gap
            // is only 10.
            Assert.Equal(new double[] { 6500, 12000, 6500 }, ls.Select(j => j.EX));
        });
    }

    [Fact]
    public void ARightBarIsTakenOnce()
    {
        // The second left bar passes over the right bar the first one took.
        var ls = Bars(0, 6000, (25, 100), (25, 500));
        var rs = Bars(6400, 12000, (25, 100), (20, 300), (25, 500));
        Support(ls, rs, 100, 500, 100, 500);
        // A joined left bar takes the right bar's place in rs, so rs[2] is the same object as
        // ls[1].
        Assert.Same(ls[1], rs[2]);
        Assert.Equal(new double[] { 12000, 12000 }, ls.Select(j => j.EX));
        // The C20 at 300 matches neither left bar, so it is anchored from 6400 back to 5800.
        Assert.Equal(5800, rs[1].SX);
    }
}
