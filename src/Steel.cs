using System.Collections.Generic;
using System.Text.RegularExpressions;
using Seltetix.Beam;

namespace Seltetix
{
    /// <summary>
    /// Reads one kind of annotation out of a text: 8 bar rows, 9 section, 10 side bars, 11
    /// stirrups, 15 elevation. With del the text read leaves s.
    /// </summary>
    public static class Steel
    {
        // One bar group: count, grade and diameter, e.g. "4C25".
        const string Group = @"\d+[DCB]\d+(?:\.\d+)?";
        /// <summary>
        /// A bar text, with the optional top or bottom mark: groups joined by "+" into a row and by
        /// "/" into rows, or one group followed by a space and its split into rows ("6C25 4/2").
        /// </summary>
        internal const string Jing = "(?:切割 ?|下：)?(" + Group + ")(?:((?:[+/]" + Group + @")+)| (\d+(?:/\d+)+))?";

        public static object Extract(int kind, ref string s, bool del)
        {
            switch (kind)
            {
                case 8:
                    return Rows(Take(Jing, ref s, del));
                case 9:
                    return BeamSection.Creator(ref s, del) ?? default(BeamSection);
                case 10:
                    return E_Yao.Creator(ref s, del) ?? default(E_Yao);
                case 11:
                    return E_Gujin.Creator(ref s, del) ?? default(E_Gujin);
                case 15:
                    // Only a signed decimal in parentheses is an elevation, not a plain "(2)".
                    return Take(@"\(([+-]?\d+\.\d+)\)", ref s, del).Groups[1].Value;
            }
            return null;
        }

        /// <summary>
        /// The first match of pattern in s; with del it is replaced by a space.
        /// </summary>
        internal static Match Take(string pattern, ref string s, bool del)
        {
            Match m = Regex.Match(s, pattern);
            if (del && m.Success)
            {
                s = s.Substring(0, m.Index) + " " + s.Substring(m.Index + m.Length);
            }
            return m;
        }

        // One list a row, one entry a bar.
        static List<List<E_JB_ZJ>> Rows(Match m)
        {
            var rows = new List<List<E_JB_ZJ>>();
            if (!m.Success) return rows;
            string[] texts = (m.Groups[1].Value + m.Groups[2].Value).Split('/');
            if (m.Groups[3].Success)
            {
                // "6C25 4/2": each count of the split takes the group's grade and diameter.
                string jz = Regex.Match(texts[0], "[DCB].*").Value;
                texts = m.Groups[3].Value.Split('/');
                for (int i = 0; i < texts.Length; i++) texts[i] += jz;
            }
            foreach (string row in texts)
            {
                var list = new List<E_JB_ZJ>();
                foreach (string g in row.Split('+'))
                {
                    var p = Regex.Match(g, @"^(\d+)(.+)$");
                    string jz = p.Groups[2].Value;
                    E_JB_ZJ zj = (E_JB_ZJ)E_JB_ZJ.Creator(ref jz);
                    for (int n = EString.ToInt(p.Groups[1].Value); n > 0; n--) list.Add(zj);
                }
                rows.Add(list);
            }
            return rows;
        }
    }
}
