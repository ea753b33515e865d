/*
 * Builds a beam as a chain that alternates Bearing and Bridge objects, each new one linked to the
 * previous end and placed at the previous object's X plus its length. Bridge data parsed from text
 * falls back, part by part, to the defaults in JiZhu, which the constructor parses from the string
 * it is given. Computing starts the layout from the first object added. The two delegate fields
 * hold length rules that can be replaced and start as the static defaults at the end.
 */
using System;
using Jiemian = Seltetix.Beam.BeamSection;
using Gujing = Seltetix.Beam.E_Gujin;
using YaoJin = Seltetix.Beam.E_Yao;

namespace Seltetix
{
    public class EBeam
    {
        /// <summary>
        /// First and last objects of the chain. Both are null until the first Add call, and each
        /// later Add links to endObj.
        /// </summary>
        private object startObj;
        private object endObj;
      
        public L_JiZhu JiZhu;
        public uint BaoFu_1 = 25;
        public Func<int, uint, uint, bool, Jiemian, int> ComFunc_1;
        public Func<int, uint, Jiemian, uint> ComFunc_2;
        public EBeam(string jizu)
        {

            ComFunc_1 = ComFunc_1_F;
            ComFunc_2 = ComFunc_2_F;
            JiZhu = new L_JiZhu(ref jizu, false);
        }
        public void AddBearing(uint len, string ltext,string rtext)
        {
            // A second bearing in a row is ignored, so the chain keeps alternating. This is also
            // why endObj can be cast to Bridge below.
            if (endObj is Bearing)
            {
                return;
            }
            Bearing nb = new Bearing(len,ltext,rtext);
            nb.beam = this;
            if (startObj == null)
            {
                startObj = nb;
            } else
            {
                Bridge lBr = (Bridge)endObj;
                lBr.Robj = nb;
                nb.Lobj = lBr;
                nb.X = lBr.X + lBr.Length;
            }
            endObj = nb;
        }
        // 橋脚作成。
        public void AddBridge(uint len, string ttext,string btext, int move)
        {
            if (endObj is Bridge)
            {
                return;
            }
            Bridge nb = new Bridge(len, move);

            if (!string.IsNullOrWhiteSpace(ttext))
            {
                var sB = (string)Steel.Extract(15, ref ttext, true);
                var dB = 0.0;
                double.TryParse(sB, out dB);
                // The extracted text is read as a number and stored times 1000, truncated, so 0.05
                // becomes 50. Text that does not parse leaves 0.
                nb.BaoGao = (int)(dB * 1000);
                nb.TJing = ttext.Trim();
            }
            var LAG = new LAGOU();
            var YaoJ = new YaoJin();
            var guji = new Gujing();
            var Jmake = new Jiemian();
            string jing = "";
            if (!string.IsNullOrWhiteSpace(btext))
            {

                // 捕強切り出し
                LAG = new LAGOU(ref btext, true);
                YaoJ = (YaoJin)Steel.Extract(10, ref btext, true);
                guji = (Gujing)Steel.Extract(11, ref btext, true);
                jing = L_JiZhu.GetJing(ref btext, true);
                Jmake = (Jiemian)Steel.Extract(9, ref btext, true);
             }


            // Each part not found in btext, or not parsed because btext is blank, is taken from
            // JiZhu. A Gujing whose JB.ZJ is 0 and a section whose Width is 0 count as not set.
            if (!LAG.IsSet)
            {
                LAG = this.JiZhu.Lagou;
            }

            if (!YaoJ.IsSet)
            {
                YaoJ = this.JiZhu.YaoJin;
            }
            if (guji.JB.ZJ==0)
            {
                guji = this.JiZhu.Gujing;
            }
            if (Jmake.Width == 0)
            {
                Jmake = this.JiZhu.Jiemian;
            }
            if (jing == "")
            {
                jing = this.JiZhu.BJing;
            }
            nb.Lagou = LAG;
            nb.YaoJin = YaoJ;
            nb.Gujing = guji;
            nb.Jiemian = Jmake;
            nb.BJing = jing;
            nb.beam = this;
            if (startObj == null)
            {
                startObj = nb;
            }
            else
            {


                Bearing lBr = (Bearing)endObj;
                lBr.Robj = nb;
                nb.Lobj = lBr;
                // Positions add up along the chain: a bearing at X 0 with length 500 puts this
                // bridge at X 500.
                nb.X = lBr.X + lBr.Length;
            }
            endObj = nb;

        }

        // Lays the bar rows, walking the chain from the first object added.
        public void Computing()
        {
            (startObj as Bearing)?.SetData();
            (startObj as Bridge)?.SetData();
        }



        // default
        private static int ComFunc_1_F (int pai,  uint Ln, uint maxLn, bool isDan , Jiemian siz)
        {
            // Default: with pai 1 the result is a third of maxLn, otherwise a quarter, so maxLn
            // 6000 gives 2000 or 1500.
            if (pai == 1)
            {
                return (int)(maxLn / 3);
            }
            return (int)(maxLn / 4);
        }
        // default
        private static uint ComFunc_2_F(int pai, uint Ln, Jiemian siz)
        {
            // Default: three quarters of Ln, truncated, so 4000 gives 3000.
            return (uint)(Ln * 0.75);
        }
    }
}
