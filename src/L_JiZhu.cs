using Seltetix.Beam;

namespace Seltetix
{
    /// <summary>
    /// The parts of an annotation: section, stirrups, side bars, ties and the top and bottom bar
    /// texts. The elevation stays in the text.
    /// </summary>
    public class L_JiZhu
    {
        public BeamSection Jiemian;
        public E_Gujin Gujing;
        public E_Yao YaoJin;
        public LAGOU Lagou;
        public string TJing;
        public string BJing;

        /// <summary>
        /// With del, s keeps only what was not read; without, s is unchanged.
        /// </summary>
        public L_JiZhu(ref string s, bool del)
        {
            string t = s;
            Jiemian = (BeamSection)Steel.Extract(9, ref t, true);
            Gujing = (E_Gujin)Steel.Extract(11, ref t, true);
            YaoJin = (E_Yao)Steel.Extract(10, ref t, true);
            Lagou = new LAGOU(ref t, true);
            TJing = GetJing(ref t, true);
            BJing = GetJing(ref t, true);
            if (del) s = t;
        }

        /// <summary>
        /// The first bar text in s, with its leading "切割" or "下：" kept; "" when none.
        /// </summary>
        public static string GetJing(ref string s, bool del)
        {
            return Steel.Take(Steel.Jing, ref s, del).Value;
        }
    }
}
