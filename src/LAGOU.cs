using System.Text.RegularExpressions;
using Seltetix.Beam;

namespace Seltetix
{
    /// <summary>
    /// Ties, written "拉钩C6@400": grade and diameter, then the spacing.
    /// </summary>
    public struct LAGOU
    {
        public E_JB_ZJ JB;
        public int JJ;

        /// <summary>
        /// Reads the first ties text in s; with del it leaves s.
        /// </summary>
        public LAGOU(ref string s, bool del)
        {
            Match m = Steel.Take(@"拉钩([DCB]\d+(?:\.\d+)?)@(\d+)", ref s, del);
            string jz = m.Groups[1].Value;
            JB = E_JB_ZJ.Creator(ref jz) ?? new E_JB_ZJ();
            JJ = EString.ToInt(m.Groups[2].Value);
        }

        /// <summary>
        /// True when it holds ties.
        /// </summary>
        public bool IsSet
        {
            get { return !JB.ZJ.IsZero; }
        }

        public override string ToString()
        {
            if (!IsSet) return "";
            return "拉钩" + JB + "@" + JJ;
        }
    }
}
