/*
 * Holds one span of the beam and turns its spec text into rows of GangLine bars in TJIN. SetData
 * parses TJing, or the beam default when TJing is blank. Each row is placed either as an end span,
 * when a neighbouring support is missing, or as an inner span between X and X + Length, trimmed at
 * both ends. SetData then calls SetData on the right support, continuing the left-to-right chain
 * started on the leftmost object.
 */
using System.Collections.Generic;

using eBeam;
using JB_ZJ_B = Seltetix.Beam.E_JB_ZJ;
using Jiemian = Seltetix.Beam.BeamSection;
using Gujing = Seltetix.Beam.E_Gujin;
using YaoJin = Seltetix.Beam.E_Yao;
using System.Runtime.CompilerServices;
namespace Seltetix
{
    #region 数据接口
    /// <summary>
    /// 托筋数据
    /// </summary>
    class Bridge
    {
        public EBeam beam;
        public Bearing Lobj;
        public Bearing Robj;
        public uint Length;
        public string Ttext;
        public string Btext;
        public int BaoGao;
        public int Move;
        public Jiemian Jiemian;
        public Gujing Gujing;
        public YaoJin YaoJin;
        public string TJing;
        public string BJing;
        public LAGOU Lagou;
        public double X;

        public List<List<GangLine>> TJIN;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bridge(
            uint l,
            int move
            )
        {
            Ttext = "";
            Btext = "";
            TJing = "";
            BJing = "";
            Length = l;
            Move = move;
        }

        private bool isTao
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A span missing a support on either side counts as an end span; the inner branch
                // below needs both Lobj and Robj.
                return Lobj == null || Robj == null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData()
        {
            TJIN = new List<List<GangLine>>();
            string Tjin = TJing;
            // A blank TJing falls back to the beam default.
            if (string.IsNullOrWhiteSpace(Tjin))
            {
                Tjin = beam.JiZhu.TJing;
            }
            List<List<JB_ZJ_B>> zj_s =
                 (List<List<JB_ZJ_B>>)Steel.Extract(8, ref Tjin, false);
            if (isTao)//中心托角
            {
                for (int i = 0; i < zj_s.Count; i++)
                {
                    List<GangLine> list = new List<GangLine>();
                    List<JB_ZJ_B> ls = zj_s[i];

                    for (int j = 0; j < ls.Count; j++)
                    {
                        // End-span bars are built from X with the remaining constructor values set
                        // to 0. Each bar after the first in a row has its SX lowered by ComFunc_2
                        // of the 1-based row number.
                        GangLine gz_l = new GangLine(ls[j], X, 0, 0, 0);

                        if (j > 0)
                        {
                            gz_l.SX = gz_l.SX - beam.ComFunc_2(i + 1, Length, Jiemian);
                        }

                        list.Add(gz_l);
                    }
                    TJIN.Add(list);
                }
            }
            else
            {
                for (int i = 0; i < zj_s.Count; i++)
                {
                    double x = X;
                    double ex = X + Length;
                    // Inner-span rows run from X to X + Length. Each end is trimmed by ComFunc_1,
                    // using the row number, the span length, the neighbouring support's maxLength
                    // and whether that support sits at the outer end of the chain.
                    x = x + beam.ComFunc_1(i + 1, Length, Lobj.maxLength, Lobj.Lobj == null, Jiemian);
                    ex = ex - beam.ComFunc_1(i + 1, Length, Robj.maxLength, Robj.Robj == null, Jiemian);

                    List<GangLine> list = new List<GangLine>();
                    List<JB_ZJ_B> ls = zj_s[i];

                    for (int j = 0; j < ls.Count; j++)
                    {
                        GangLine gz_l = new GangLine(ls[j], x, ex, 0, 0);
                        list.Add(gz_l);
                    }
                    TJIN.Add(list);
                }
            }
            // Continues the chain into the right support, which in turn continues into the next
            // span.
            if (Robj != null) { Robj.SetData(); }
        }
    }
    #endregion


}
