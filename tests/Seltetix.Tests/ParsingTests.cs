/*
 * Parses beam annotation text. LiangKua reads a whole span string, LiangZhi hands side texts to
 * the spans on each side, and BeamFocus and L_JiZhu split out the section, stirrup, side-bar and
 * bar groups. The E_ creators, LAGOU and Portrait each read one annotation, and most of them print
 * it back as their own text. The Extract and Creator calls take the text by ref, and with del true
 * the matched part is cut out of it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seltetix;
using Seltetix.Beam;
using Xunit;

public class ParsingTests
{
    /// <summary>
    /// Holds two YuanBao groups, a move, section, stirrups, top and bottom bar texts, side bars, a
    /// 拉钩 group and an elevation in one string.
    /// </summary>
    const string Span = "圆宝(2C25-300) 圆宝(2C25-300) 移 200 300x600 C10@100/200@2c 切割 2C25;下：4C25 N4-C12GN 拉钩C6@400 (-0.100)";

    static string Bars(string s, bool del = false)
    {
        // Kind 8 returns bar rows, joined here with "/" between rows and "," between bars, so
        // "2C25+2C22/2C20" reads "C25,C25,C22,C22/C20,C20".
        var rows = (List<List<E_JB_ZJ>>)Steel.Extract(8, ref s, del);
        return string.Join("/", rows.Select(r => string.Join(",", r)));
    }

    [Fact]
    public void ASpanIsReadWhole()
    {
        var k = new LiangKua(6000, Span) { Lobj = new LiangZhi(500) };
        Assert.Equal(2, k.YuanBaoCount);
        Assert.Equal(300, k.GetYuanBao(0).Width);
        Assert.Equal("2C25", k.GetYuanBao(0).SJZ.ToString());
        // With no distances given, the two YuanBao sit at 2000 and 4000, which splits the 6000
        // span into thirds.
        Assert.Equal(new[] { 2000, 4000 }, new[] { k.GetYuanBao(0).Dist, k.GetYuanBao(1).Dist });
        Assert.Equal(200, k.Move);
        Assert.Equal("2C25", k.Tjing);
        Assert.Equal("4C25", k.Bjing);
        Assert.Equal("-0.1", k.BaoGaoString);
        // Tjing comes out only once Lobj is set. The span alone below gives "" and a TString that
        // holds just the elevation.
        Assert.Equal("-0.1 2C25", k.TString);
        Assert.Equal("300×600 C10@100/200@2c 4C25 N4-C12GN 拉钩C6@400", k.BString);

        var alone = new LiangKua(6000, Span);
        Assert.Equal("", alone.Tjing);
        Assert.Equal("-0.1", alone.TString);
    }

    [Fact]
    public void OpeningsAndALoneBarText()
    {
        var k = new LiangKua(1000, "圆宝(2C25-1200) 圆宝(2C25-300)600 4C25");
        Assert.Equal(600, k.GetYuanBao(0).Dist);
        // The 1200-wide group is not kept in a 1000 span, and the other group takes its given
        // distance of 600.
        Assert.Equal(1, k.YuanBaoCount);
        Assert.Equal("4C25", k.Bjing);
        // A lone bar text counts as bottom bars.
        Assert.Equal("", k.Tjing);
    }

    [Fact]
    public void LiangZhiGivesItsSideTexts()
    {
        var z = new LiangZhi(500) { Rjing = "2C25" };
        Assert.Equal("", z.Ljing);
        Assert.Equal("", z.Rjing);
        z.Lobj = new LiangKua(6000);
        // Rjing was set while no span was attached, so it reads "". Once Lobj is set, the same
        // text comes back as Ljing.
        Assert.Equal("2C25", z.Ljing);
        z.Robj = new LiangKua(6000);
        z.Ljing = "4C22";
        Assert.Equal("4C22", z.Ljing);
        Assert.Equal("2C25", z.Rjing);
    }

    [Fact]
    public void BeamFocusReadsSectionStirrupsSideBarsAndBars()
    {
        var f = new BeamFocus("300x600 C10@100/200@2c N4-C12GN");
        Assert.Equal("300×600", f.Section.ToString());
        Assert.Equal("C10@100/200@2c", f.Gujin.ToString());
        Assert.Equal(new[] { 100, 200, 2 }, new[] { f.Gujin.JJ1, f.Gujin.JJ2, f.Gujin.ZI });
        Assert.Equal(4, f.Yao.SL);
        Assert.True(f.Yao.IsG);
        string y = "N4-C12G";
        Assert.True(E_Yao.Creator(ref y).Value.IsG);
        string b = "B4/2";
        var jin = BeamFocus.Extract(ref b, true).Value;
        Assert.Equal('B', jin.BT);
        Assert.Equal("4/2", jin.Data);
        // Only a group that holds some text is read.
        foreach (var txt in new[] { "300x600 C10@100/200@2c N4-C12GN", "300x600", "" })
        {
            var none = new BeamFocus(txt);
            // Section, stirrups and side bars alone leave both bar groups null, and so does empty
            // text.
            Assert.True(none.UpperJin == null && none.BottomJin == null, txt);
        }
        var bottom = new BeamFocus("300x600 B4/2");
        Assert.True(bottom.UpperJin == null && bottom.BottomJin != null);
        var both = new BeamFocus("300x600 C10@100/200@2c C2/2 B4/2");
        Assert.True(both.UpperJin != null && both.BottomJin != null);
        var upper = new BeamFocus("4/2");
        // A bare "4/2" counts as upper bars.
        Assert.True(upper.UpperJin != null && upper.BottomJin == null);
        string blank = "  ";
        Assert.Null(BeamFocus.Extract(ref blank, true));
        var p = new Portrait("2C25 1C22", 1, BeamJinType.MianJin);
        var bars = (BeamJin[])typeof(Portrait).GetField("JinS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
        // Portrait expands each count into single bars, so "2C25 1C22" gives three.
        Assert.Equal(new[] { "C25", "C25", "C22" }, bars.Select(j => j.JB.ToString()));
    }

    [Fact]
    public void BarRowsOfEachForm()
    {
        Assert.Equal("C25,C25,C25,C25", Bars("4C25"));
        Assert.Equal("C25,C25,C22,C22/C20,C20", Bars("2C25+2C22/2C20"));
        // "6C25 4/2" splits six bars into rows of four and two.
        Assert.Equal("C25,C25,C25,C25/C25,C25", Bars("6C25 4/2"));
        Assert.Equal("", Bars("300x700 C10@100/200@2c"));
        string s = "300x700 切割 2C25;4C25";
        Assert.Equal("切割 2C25", L_JiZhu.GetJing(ref s, true));
        // With del true, GetJing cuts out the top text and leaves the ";" and the bottom text in
        // place.
        Assert.Equal("300x700  ;4C25", s);
    }

    [Fact]
    public void TheElevationIsASignedDecimal()
    {
        string s = "(2) (-0.100) 4C25";
        Assert.Equal("-0.100", (string)Steel.Extract(15, ref s, true));
        // Only the signed decimal in brackets is taken, so "(2)" stays, and a second call finds
        // nothing.
        Assert.Equal("(2)   4C25", s);
        Assert.Equal("", (string)Steel.Extract(15, ref s, false));
    }

    [Fact]
    public void LJiZhuChangesTheTextOnlyWithDel()
    {
        string s = "300x600 C10@100/200@2c 2C25;4C25 N4-C12GN (0.15)";
        var j = new L_JiZhu(ref s, false);
        Assert.Equal("300x600 C10@100/200@2c 2C25;4C25 N4-C12GN (0.15)", s);
        Assert.Equal(new[] { "2C25", "4C25" }, new[] { j.TJing, j.BJing });
        Assert.Equal(300, j.Jiemian.Width);
        new L_JiZhu(ref s, true);
        // With del true, every group but the elevation is removed.
        Assert.Equal("(0.15)", s.Trim(' ', ';'));
    }

    [Fact]
    public void AnnotationsReadBackTheirOwnText()
    {
        foreach (string t in new[] { "C10@100/200@2c", "C8@150@4c" })
        {
            string s = t;
            Assert.Equal(t, E_Gujin.Creator(ref s).ToString());
        }
        string g = "C10@100/@2c";
        // An empty second spacing reads as JJ2 0.
        Assert.Equal(0, E_Gujin.Creator(ref g).Value.JJ2);
        foreach (string t in new[] { "N4-C12N", "N4-C12GN" })
        {
            string s = t;
            Assert.Equal(t, E_Yao.Creator(ref s).ToString());
        }
        string l = "拉钩C6@400";
        Assert.Equal("拉钩C6@400", new LAGOU(ref l, false).ToString());
        // A default LAGOU prints as empty text.
        Assert.Equal("", new LAGOU().ToString());
        string sl = "2C25";
        Assert.Equal("2C25", E_SL_JB_ZJ.Creator(ref sl).ToString());
    }
}
