/*
 * Runs EBeam.Computing on a beam built from bearings and bridges added in order. The tests record
 * the ComFunc_1 calls and read the laid-out rows back by following Robj links from the first
 * object added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seltetix;
using Xunit;

public class EBeamTests
{
    // The first object added, where Computing starts.
    static T First<T>(EBeam beam)
    {
        // Reads the private startObj field by reflection, and the cast throws if T is not the type
        // of the object added first.
        return (T)typeof(EBeam).GetField("startObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(beam);
    }

    [Fact]
    public void ComputingLaysEachSpanFromItsOwnTextOrTheDefault()
    {
        var calls = new List<string>();
        var beam = new EBeam("300x600 C10@100/200@2c 2C25;4C25 N4-C12GN");
        beam.ComFunc_1 = (pai, ln, maxLn, isDan, siz) => { calls.Add(pai + " " + ln + " " + maxLn + " " + isDan); return 0; };
        beam.AddBearing(500, "", "");
        beam.AddBridge(6000, "", "4C25", 0);
        beam.AddBearing(500, "", "");
        beam.AddBearing(800, "", "");
        beam.AddBridge(4000, "(0.15) 4C22/2C22", "", 0);
        beam.AddBearing(500, "", "");
        // Each recorded call holds pai, ln, maxLn and isDan. Both spans of the 4000 bridge show
        // maxLn 6000 in one call and 4000 in the other.
        beam.Computing();
        Assert.Equal(new[]
        {
            "1 6000 6000 True", "1 6000 6000 False",
            "1 4000 6000 False", "1 4000 4000 True", "2 4000 6000 False", "2 4000 4000 True"
        }, calls);

        var support = First<Bearing>(beam).Robj.Robj;
        Assert.Equal(new[] { 1, 2 }, new[] { support.LJIN.Count, support.RJIN.Count });
        var second = support.Robj;
        // The span text "(0.15)" gives BaoGao 150, and "4C22/2C22" gives two top rows of four and
        // two bars.
        Assert.Equal(150, second.BaoGao);
        Assert.Equal(new[] { 4, 2 }, second.TJIN.Select(r => r.Count));
        Assert.Equal(7000, second.X);
        Assert.Equal("C22", second.TJIN[1][0].ZJ.ToString());
    }

    [Fact]
    public void TheDefaultCutBackAndAFreeEnd()
    {
        var beam = new EBeam("300x600 2C25;4C25");
        beam.AddBridge(3000, "", "", 0);
        beam.AddBearing(500, "", "");
        beam.AddBridge(6000, "", "", 0);
        beam.AddBearing(500, "", "");
        beam.Computing();
        var free = First<Bridge>(beam);
        // A free end: every bar after the first moves back by ComFunc_2, 3000 * 0.75.
        Assert.Equal(new double[] { 0, -2250 }, free.TJIN[0].Select(g => g.SX));
        Assert.Equal(new[] { "C25", "C25" }, free.TJIN[0].Select(g => g.ZJ.ToString()));
        // Between two supports the row is cut back by a third of the longer span at each end.
        var row = free.Robj.Robj.TJIN[0][0];
        // The second bridge runs from 3500 to 9500, so cutting back 6000 / 3 = 2000 at each end
        // leaves 5500 to 7500.
        Assert.Equal(new double[] { 5500, 7500 }, new[] { row.SX, row.EX });
    }
}
