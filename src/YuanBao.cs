using System;
using System.Text.RegularExpressions;
using SL_JB_ZJ = Seltetix.Beam.E_SL_JB_ZJ;

namespace Seltetix
{
    /// <summary>
    /// One round opening on a span: its parameters (SJZ), its width, and its distance along the
    /// span.
    /// </summary>
    public struct YuanBao
    {
        public SL_JB_ZJ SJZ;
        public int Width;
        public int Dist;
        public YuanBao(SL_JB_ZJ j, int w, int d)
        {
            SJZ = j;
            Width = w;
            Dist = d;
        }
        public YuanBao(SL_JB_ZJ j, int w)
        {
            SJZ = j;
            Width = w;
            Dist = 0;
        }
        /// <summary>
        /// Parses the first "圆宝(...)" group in s. With del set, s is passed by ref so the matched
        /// group can be removed from the caller's text.
        /// </summary>
        public YuanBao(ref string s,bool del = false)
        {
            // Group 2 is the inner text up to an optional "-digits" tail, and group 3 holds those
            // digits. Group 4 is the distance, the digits right after the closing parenthesis,
            // and group 5 the rest. The parentheses are required.
            string Pat = "^(.*)圆宝(?:\\(" + "(.+?)"
                + "\\s*(?:\\-\\s*(\\d+))"
                + "?\\))"
                + "(\\d*)(.*)$";
            if (Regex.IsMatch(s, Pat))
            {
                Match m = Regex.Match(s, Pat);
                string sjz = m.Groups[2].Value;
                SJZ = SL_JB_ZJ.Creator(ref sjz) ?? new SL_JB_ZJ();
                Width = EString.ToInt(m.Groups[3].Value);
                Dist = EString.ToInt(m.Groups[4].Value);
                if (del)
                {
                    s = new Regex(Pat).Replace(s,"$1$5", 1);
                }
            }
            else
            {
                // Text without a "圆宝(" group yields zero width and zero distance.
                SJZ = new SL_JB_ZJ();
                Width = 0;
                Dist = 0;
            }
        }
        public bool IsSet
        {
            get
            {
                return Width>0;
            }
        }
    }
}
