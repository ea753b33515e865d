/*
 * Holds beam pieces as a doubly linked chain: LiangObj keeps a length and left and right
 * neighbours, which are set from outside. LiangZhi adds left and right texts whose getters depend
 * on which neighbours exist. LiangKua parses one description string into section, bar texts, an
 * offset, a move value and YuanBao items spread along its length, and formats those parts back
 * into display strings. Because the getters read the neighbour links, their output changes with
 * where the object sits in the chain.
 */
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;
using System;
using Jiemian = Seltetix.Beam.BeamSection;
using Gujing = Seltetix.Beam.E_Gujin;
using YaoJin = Seltetix.Beam.E_Yao;

namespace Seltetix
{
    public class LiangObj
    {
        private int length;
        public LiangObj Lobj;
        public LiangObj Robj;
        public LiangObj(int w)
        {
            length = w;
        }
        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }
    }
    public class LiangZhi : LiangObj
    {
        private string ljing;
        private string rjing;
        public LiangZhi(int w) : base(w)
        {
            ljing = "";
            rjing = "";
        }

        public string Ljing
        {
            get
            {
                // Ljing is empty when there is no left neighbour. At the right end, if only the
                // right text is set, it is shown on the left too: with ljing "" and rjing "A" and
                // no Robj, Ljing gives "A".
                if (Lobj == null)
                {
                    return "";
                }
                else if (ljing == "" && rjing != "" && Robj == null)
                {
                    return rjing;
                }
                return ljing;
            }
            set
            {
                ljing = value;
            }
        }
        public string Rjing
        {
            get
            {
                // Mirror of Ljing: empty without a right neighbour, and at the left end an empty
                // right text borrows the left one.
                if (Robj == null)
                {
                    return "";
                }
                else if (rjing == "" && ljing != "" && Lobj == null)
                {
                    return ljing;
                }
                return rjing;
            }
            set
            {
                rjing = value;
            }
        }
    }
    public class LiangKua : LiangObj
    {
        private string tjing;
        public string Bjing;
        public Jiemian Jiemian;
        public Gujing Gujing;
        public YaoJin YaoJin;
        public LAGOU Lagou;
        private int BaoGao;
        private List<YuanBao> YuanBaoS;
        private int move;
        public LiangKua(int w) : base(w)
        {
            tjing = "";
            Bjing = "";
            YuanBaoS = new List<YuanBao>();
        }
        public LiangKua(int w, string s) : base(w)
        {
            tjing = "";
            Bjing = "";
            YuanBaoS = new List<YuanBao>();
            SetValue(s);
        }
        // 表示用。
        public string BaoGaoString
        {
            get
            {
                // BaoGao is stored in thousandths and shown rounded to two decimals, with ".0"
                // added to whole numbers and a full-width plus for positive values. Where the
                // decimal separator is a point, 50 gives "＋0.05", 0 gives "0.0" and -1200 gives
                // "-1.2".
                double dBG = Math.Round(BaoGao / 1000.0, 2);
                string rs = dBG.ToString();
                if (!rs.Contains('.'))
                {
                    rs += ".0";
                }
                if (dBG > 0)
                {
                    rs = "＋" + rs;
                }

                return rs;
            }
        }
        public void SetValue(string s)
        {
            //圆宝処理。
            while (true)
            {
                // Each pass cuts one YuanBao entry out of s and adds it. An entry with no width is
                // also cut but ends the loop, as does text with no entry left.
                YuanBao rd = new YuanBao(ref s, true);
                if (!rd.IsSet)
                {
                    break;
                }
                AddYuanBao(rd);
            }
            // 移動寸法取り込み
            string PtnMove = "移\\s*(\\d+)";
            // Only the first 移 number is read and removed, so it cannot reach the parsing below.
            // With no match, move keeps its value, 0 after construction.
            if (Regex.IsMatch(s, PtnMove))
            {
                var m1 = Regex.Match(s, PtnMove);
                move = EString.ToInt(m1.Groups[1].Value);
                s = new Regex(PtnMove).Replace(s, "", 1);

            }
            var JZ = new L_JiZhu(ref s,true);
            
            // If only a top text was found and it does not start with 切, it is taken as the bottom
            // text, and tjing keeps its previous value.
            if (JZ.BJing=="" && JZ.TJing!="" && !JZ.TJing.StartsWith("切")  )
            {
                Bjing = JZ.TJing;
            }
            else {
                tjing = JZ.TJing;
                Bjing = JZ.BJing;
            }
            // The 切 test above sees this prefix. After it runs, 切割 and one optional space are
            // stripped from the top text, and 下： from the bottom text.
            tjing = new Regex("^切割\\s?").Replace(tjing, "",1);
            Bjing = new Regex("^下：").Replace(Bjing, "", 1);
            Jiemian = JZ.Jiemian;
            Gujing = JZ.Gujing;
            YaoJin = JZ.YaoJin;
            Lagou = JZ.Lagou;
            // The offset is read from s as the earlier steps leave it and scaled like the bridge
            // offset in EBeam, so 0.05 becomes 50.
            BaoGao = (int)(EString.ToDouble((string)Steel.Extract(15, ref s, false)) * 1000.0);
         }
        public string Tjing
        {
            get
            {
                // Like LiangZhi.Ljing, the top text is hidden when there is no left neighbour.
                if (Lobj==null)
                {
                    return "";
                }
                return tjing;
            }
            set
            {
                tjing = value;
            }

        }
        public string TString
        {
            get
            {
                // BaoGaoString is never empty, so a shown top text always follows one space, as in
                // "＋0.05 A".
                string st = BaoGaoString;
                if (Tjing != "")
                {
                    if (st != "")
                    {
                        st += " ";
                    }
                    st += tjing;
                }
                return st;
            }
        }
        /// <summary>
        /// Joins the non-empty parts with single spaces. Stirrups are shown only when JJ1 is above
        /// 0.
        /// </summary>
        public string BString
        {
            get
            {
                // Parts appear in a fixed order: section, Gujing, bottom text, YaoJin, then Lagou.
                // The last two appear only when IsSet.
                string st = Jiemian.ToString();
                if (Gujing.JJ1 > 0)
                {
                    if (st != "")
                    {
                        st += " ";
                    }
                    st += Gujing.ToString();
                }
                if (Bjing != "")
                {
                    if (st != "")
                    {
                        st += " ";
                    }
                    st += Bjing;
                }
                if (YaoJin.IsSet)
                {
                    if (st != "")
                    {
                        st += " ";
                    }
                    st += YaoJin.ToString();
                }

                if (Lagou.IsSet)
                {
                    if (st != "")
                    {
                        st += " ";
                    }
                    st += Lagou.ToString();
                }

                return st;
            }
        }

        public void AddYuanBao(YuanBao ya)
        {
            // Items without a width, or wider than the whole length, are dropped silently.
            if (!ya.IsSet || this.Length < ya.Width)
            {
                return;
            }
            if (ya.Dist == 0)
            {
                // 配置する
                double dt = (double)Length / (YuanBaoS.Count + 2);
                double cur = dt;
                // 以前の圆宝を訂正
                for (int i = 0; i < YuanBaoS.Count; i++)
                {
                    YuanBao ssjz = YuanBaoS[i];
                    ssjz.Dist = (int)cur;
                    cur += dt;
                    // YuanBao is a struct, so the indexer returns a copy. Writing it back is what
                    // keeps the new Dist.
                    YuanBaoS[i] = ssjz;
                }
                ya.Dist = (int)cur;
            }
            YuanBaoS.Add(ya);
        }

        public int YuanBaoCount
        {
            get
            {
                return YuanBaoS.Count;
            }
        }
        public YuanBao GetYuanBao(int i)
        {
            // Items come in insertion order, and an index outside 0 to YuanBaoCount-1 throws.
            return YuanBaoS[i];
        }
        public int Move
        {
            get
            {
                return move;
            }
        }



    }



}
