/*
 * Parses a text description of a beam into compact value types that can also print themselves back
 * to text. The parts are the cross-section, stirrups, side bars and up to two longitudinal bar
 * groups. BeamFocus runs each part's Creator on the same string in a fixed order, and each Creator
 * cuts its match out, so later patterns only see what is left. Extract then takes the remaining
 * bar tokens. Spacings, counts, grades and diameters are packed into bit fields of bytes and
 * ushorts, so out-of-range numbers are masked rather than rejected. Several Creators also return
 * null when the parsed values are zero or too small.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Seltetix.Beam
{
    /// <summary>
    /// Holds one parsed beam; any part the text lacks keeps its default, meaning a zeroed struct or
    /// a null bar group.
    /// </summary>
    public class BeamFocus
    {
        public string Name;
        public ushort Number;
        public BeamSection Section = default(BeamSection);
        public E_Gujin Gujin = default(E_Gujin);
        public E_Yao Yao = default(E_Yao);
        public UpperJin UpperJin = null;
        public BottomJin BottomJin = null;

        /// <summary>
        /// Every Creator runs with del true, so its match leaves txt before the next parser runs.
        /// The section match is removed with nothing in its place, while the stirrup and side-bar
        /// matches are replaced by a space so neighbouring tokens stay apart.
        /// </summary>
        public BeamFocus(string txt)
        {
            // 断面
            BeamSection? _Section = BeamSection.Creator(ref txt, true);
            if (_Section != null) Section = (BeamSection)_Section;
            // 箍筋
            E_Gujin? _Gujin = E_Gujin.Creator(ref txt, true);
            if (_Gujin != null) Gujin = (E_Gujin)_Gujin;
            // 腰筋
            E_Yao? _Yao = E_Yao.Creator(ref txt, true);
            if (_Yao != null) Yao = (E_Yao)_Yao;
            // The first leftover token is the upper group unless its letter is B; then the two
            // swap, so a lone B token becomes BottomJin and UpperJin stays null. With no token at
            // all, both stay null.
            BeamJinFormat? J1 = Extract(ref txt, true);
            if (J1 != null)
            {
                BeamJinFormat? J2 = Extract(ref txt, true);
                if (J1.Value.BT == 'B')
                {
                    var A = J1;
                    J1 = J2;
                    J2 = A;
                }
                UpperJin = J1 == null ? null : new UpperJin((BeamJinFormat)J1);
                BottomJin = J2 == null ? null : new BottomJin((BeamJinFormat)J2);
            }
        }

        /// <summary>
        /// Finds the first space-delimited bar token and returns its letter, L part and separator,
        /// or null when nothing matches. With del, the token and its leading spaces are replaced by
        /// one space.
        /// </summary>
        public static BeamJinFormat? Extract(ref string in_str, bool del)
        {
            const string m = @"\d{1,2}";
            // one is an optional separator S ('/' or '-') and an optional 1–2 digit count with C
            // or B. Then comes an optional L part: '4/2' or '4/2/', '@:' followed by a run up to a
            // space, slash, plus or minus, '@ ', or a lone '/'.
            const string one = @" *(?<S>\/ *|-)?(" + m + @"[CBcb])?(?<L>" + m + @"\/" + m + @"\/?|@:[^ \/+-]*\/?|@ |\/)? *";
            // mm is a one-part led by a captured BT letter, or digits followed by BT alone, or a
            // bare one-part, so a token can match with BT empty.
            const string mm = @"((?:" + m + ")?(?<BT>[CBcb])" + one + "|(?:" + m + ")(?<BT>[CBcb])|" + one + ")";
            // A match must start after spaces or at the string start, hold at least one character
            // that is not a space, and be followed by spaces or the string end. The lookahead
            // leaves the trailing space in place.
            const string format =
                @"(?: +|^)(?=\S)(?:" + one + mm + "|" + mm + one + "|" + mm + ")(?= +|$)";

            BeamJinFormat rtn = new BeamJinFormat();

            if (Regex.IsMatch(in_str, format))
            {
                var MATCH = Regex.Match(in_str, format);
                // Replace with count 1 removes the same first match that MATCH holds.
                if (del) in_str = new Regex(format).Replace(in_str, " ", 1);
                // With no letter, BT keeps the struct's default char, so the constructor's swap
                // test treats that token as upper.
                if (MATCH.Groups["BT"].Value != "")
                {
                    // Upper-casing lets a lowercase 'b' trigger the swap as well.
                    rtn.BT = char.ToUpper(MATCH.Groups["BT"].Value[0]);
                }
                rtn.Data = MATCH.Groups["L"].Value;
                rtn.Sep = MATCH.Groups["S"].Value;
            }
            else
            {
                return null;
            }
            return rtn;
        }
    }

    /// <summary>
    /// Cross-section values stored as ushorts, with an optional third value after a slash that is 0
    /// when absent.
    /// </summary>
    public struct BeamSection
    {
        private ushort _Width;
        private ushort _Height;
        private ushort _Height2;
        /// <summary>
        /// Casting to ushort wraps values above 65535 or below zero.
        /// </summary>
        public BeamSection(int w, int h, int h2 = 0)
        {
            _Width = (ushort)w;
            _Height = (ushort)h;
            _Height2 = (ushort)h2;
        }

        public override string ToString()
        {
            // A ushort cannot be negative, so this is a zero test; for example 300, 600, 500
            // prints 300×600/500, and a third value of 0 prints 300×600.
            if (_Width <= 0 || _Height <= 0) return "";
            return _Width + "×" + _Height + (_Height2 > 0 ? "/" + _Height2 : "");
        }

        /// <summary>
        /// Reads the first 'W x H' or 'W×H', with an optional '/H2', from txt.
        /// </summary>
        public static BeamSection? Creator(ref string txt, bool del = false)
        {
            if (txt == null) return null;
            int w = 0, h = 0, h2 = 0;
            const string Pattern = @"(\d+)[x×](\d+)(?:\/(\d+))?";
            if (Regex.IsMatch(txt, Pattern))
            {
                var mc = Regex.Match(txt, Pattern);
                w = int.Parse(mc.Groups[1].Value); // MxN & M×N
                h = int.Parse(mc.Groups[2].Value);
                if (mc.Groups[3].Value != "") h2 = int.Parse(mc.Groups[3].Value); // / Y
                // The match is removed even if the values are then rejected below.
                if (del) txt = new Regex(Pattern).Replace(txt, "", 1);
            }
            // Values under 50 are rejected, so '30x600' gives null. With no match, w and h stay 0,
            // so that path returns null too.
            if (w < 50 || h < 50) return null;
            return new BeamSection(w, h, h2);
        }

        /// <summary>
        /// Setters truncate through ushort in the same way as the constructor.
        /// </summary>
        public int Width { get { return _Width; } set { _Width = (ushort)value; } }
        public int Height { get { return _Height; } set { _Height = (ushort)value; } }
        public int Height2 { get { return _Height2; } set { _Height2 = (ushort)value; } }
    }

    /// <summary>
    /// Stirrup spec: a grade and diameter plus JJ1, JJ2 and ZI packed into one ushort and one byte.
    /// </summary>
    public struct E_Gujin
    {
        public E_JB_ZJ JB;

        /// <summary>
        /// m_data1 bits 0–8 hold JJ1 and bits 9–15 the low 7 bits of JJ2. m_data2 bits 0–4 hold ZI
        /// and bits 5–6 the top 2 bits of JJ2.
        /// </summary>
        private ushort m_data1;
        private byte m_data2;
        public E_Gujin(E_JB_ZJ jb, int jj1, int jj2, int zi)
        {
            JB = jb;
            // C# requires every struct field to be assigned before property setters can run. Each
            // setter keeps the other values' bits, so the order of the three assignments does not
            // matter.
            m_data1 = m_data2 = 0;
            JJ1 = jj1;
            JJ2 = jj2;
            ZI = zi;
        }

        public static E_Gujin? Creator(ref string txt, bool del = false)
        {
            if (txt == null) return null;
            // 'C10@100/200@4c' gives jb C, zj 10, jj1 100, jj2 200 and zi 4. '@' may also be the
            // full-width '＠' or 'lg', and a spacing written as 0 leaves its group empty.
            const string pt = @"(?<jb>[DCB])(?<zj>\d+)(?:lg|＠|@)(?:0|(?<jj1>\d+)[cC]?)(?:/(?:0|(?<jj2>\d+)[cC]?)?)? *(?:lg|＠|@)(?<zi>\d+)[cC]?";
            if (Regex.IsMatch(txt, pt))
            {
                var MAT = Regex.Match(txt, pt);
                E_JB_ZJ jb = new E_JB_ZJ();
                jb.JB = MAT.Groups["jb"].Value;
                jb.ZJ = double.Parse(MAT.Groups["zj"].Value);
                int jj1 = EString.ToInt(MAT.Groups["jj1"].Value);
                int jj2 = EString.ToInt(MAT.Groups["jj2"].Value);
                int zi = int.Parse(MAT.Groups["zi"].Value);
                if (del) txt = new Regex(pt).Replace(txt, " ", 1);
                return new E_Gujin(jb, jj1, jj2, zi);
            }
            else
            {
                return null;
            }
        }

        public int JJ1
        {
            // JJ1 holds 0–511, so storing 600 reads back 88.
            get { return m_data1 & 0x1ff; }
            set
            {
                value &= 0x1ff;
                m_data1 &= 0xfe00;
                m_data1 |= (ushort)value;
            }
        }
        public int JJ2
        {
            get
            {
                // Rebuilds 9 bits: for example, storing 300 puts 44 in m_data1's top 7 bits and 2
                // in m_data2 bits 5–6, and 44 | 2<<7 gives back 300.
                int n = m_data1 >> 9;
                int f2 = (m_data2 >> 5) & 0x3;
                n |= f2 << 7;
                return n;
            }
            set
            {
                value &= 0x1ff;
                m_data1 &= 0x1ff;
                m_data1 |= (ushort)(value << 9);
                // 159 is 0x9F, which clears bits 5–6. (value >> 2) & 0x60 moves value bits 7–8
                // into exactly those bits.
                m_data2 &= 159;
                m_data2 |= (byte)((value >> 2) & 0x60);
            }
        }
        public int ZI
        {
            get
            {
                int z = m_data2 & 0x1f;
                // ZI reads as at least 2, so a stored 0 or 1 comes back as 2.
                if (z < 2) z = 2;
                return z;
            }
            set
            {
                // ZI holds 0–31; storing 32 keeps 0, which then reads as 2.
                value &= 0x1f;
                m_data2 &= 224;
                m_data2 |= (byte)value;
            }
        }

        public override string ToString()
        {
            // Prints nothing without a first spacing or diameter; otherwise, for example,
            // C10@100/200@4c, dropping '/JJ2' when it is 0.
            if (JJ1 == 0 || JB.ZJ.IsZero) return "";
            string rtn = JB + "@" + JJ1;
            if (JJ2 > 0) rtn += "/" + JJ2;
            rtn += "@" + ZI + "c";
            return rtn;
        }
    }

    /// <summary>
    /// Pairs a grade code with a diameter.
    /// </summary>
    public struct E_JB_ZJ
    {
        public E_JB JB;
        public E_ZJ ZJ;
        public E_JB_ZJ(int jb, int zj) { JB = new E_JB(jb); ZJ = new E_ZJ(zj); }
        public E_JB_ZJ(int jb, double zj) { JB = new E_JB(jb); ZJ = new E_ZJ(zj); }

        /// <summary>
        /// Reads the first letter-and-number such as C12 or C12.5.
        /// </summary>
        public static E_JB_ZJ? Creator(ref string txt, bool del = false)
        {
            if (txt == null) return null;
            E_JB jb = (E_JB)0; double zj = 0;
            const string pt = @"(?<jb>[DCB])(?<zj>\d+[.]?\d*)";
            if (Regex.IsMatch(txt, pt))
            {
                var MAT = Regex.Match(txt, pt);
                jb = new E_JB(MAT.Groups["jb"].Value);
                zj = double.Parse(MAT.Groups["zj"].Value);
                if (del) txt = new Regex(pt).Replace(txt, " ", 1);
            }
            // zj is tested as the parsed double, so 'C0.5' passes here, yet E_ZJ stores a zero
            // whole part and ToString prints ''.
            if ((int)jb == 0 || zj == 0) return null;
            return new E_JB_ZJ((int)jb, zj);
        }

        public override string ToString()
        {
            if (ZJ.IsZero) return "";
            return JB.ToString() + ZJ.ToString();
        }

        /// <summary>
        /// Compares the grade code and the raw diameter byte, so 12 and 12.5 are unequal.
        /// </summary>
        public static bool operator ==(E_JB_ZJ a, E_JB_ZJ b) { return a.JB == b.JB && a.ZJ == b.ZJ; }
        public static bool operator !=(E_JB_ZJ a, E_JB_ZJ b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is E_JB_ZJ && this == (E_JB_ZJ)obj; }
        public override int GetHashCode() { return JB.GetHashCode() * 256 + ZJ.GetHashCode(); }
    }
    /// <summary>
    /// Grade code in one byte: 0 only comes from an int, 1 from blank or unrecognised text, and 2–4
    /// from B, C and D.
    /// </summary>
    public struct E_JB
    {
        private byte m_value;

        /// <summary>
        /// Casting to byte wraps values above 255.
        /// </summary>
        public E_JB(int jb) { m_value = (byte)jb; }

        public E_JB(string txt) // txt=# or "" or NULL
        {
            m_value = 1;
            // Blank text keeps code 1, and so does a first character other than B, C or D.
            if (string.IsNullOrWhiteSpace(txt)) return;
            char jb = char.ToUpper(txt[0]);
            switch (jb)
            {
                case 'B': m_value = 2; break; // 公差
                case 'C': m_value = 3; break; // 互性
                case 'D': m_value = 4; break; // 異形
            }
        }

        public static explicit operator int(E_JB p) { return p.m_value; }
        public static implicit operator E_JB(int v) { return new E_JB(v); }

        public static implicit operator E_JB(string v) { return new E_JB(v); }

        /// <summary>
        /// Codes 0 and 1 print as '', so a blank grade disappears from any string built from it.
        /// </summary>
        public override string ToString()
        {
            switch (m_value)
            {
                case 2: return "B";
                case 3: return "C";
                case 4: return "D";
            }
            return "";
        }

        public static bool operator ==(E_JB a, E_JB b) { return a.m_value == b.m_value; }
        public static bool operator !=(E_JB a, E_JB b) { return a.m_value != b.m_value; }
        public override bool Equals(object obj) { return obj is E_JB && this == (E_JB)obj; }
        public override int GetHashCode() { return m_value; }
    }
    /// <summary>
    /// Count, grade and diameter together, as in 4C25.
    /// </summary>
    public struct E_SL_JB_ZJ
    {
        private ushort _SL;
        public E_JB JB;
        public E_ZJ ZJ;
        public E_SL_JB_ZJ(int sl, int jb, int zj) { _SL = (ushort)sl; JB = new E_JB(jb); ZJ = new E_ZJ(zj); }
        public E_SL_JB_ZJ(int sl, int jb, double zj) { _SL = (ushort)sl; JB = new E_JB(jb); ZJ = new E_ZJ(zj); }

        public static E_SL_JB_ZJ? Creator(ref string txt, bool del = false)
        {
            if (txt == null) return null;
            int sl = 0; E_JB jb = (E_JB)0; double zj = 0;
            // The lookahead ends the count right before a grade letter that is followed by a
            // digit.
            const string pt = @"(?<sl>\d+)(?=[DCB]\d)(?<jb>[DCB])(?<zj>\d+[.]?\d*)";
            if (Regex.IsMatch(txt, pt))
            {
                var MAT = Regex.Match(txt, pt);
                sl = int.Parse(MAT.Groups["sl"].Value);
                jb = new E_JB(MAT.Groups["jb"].Value);
                zj = double.Parse(MAT.Groups["zj"].Value);
                if (del) txt = new Regex(pt).Replace(txt, " ", 1);
            }
            // Null when nothing matched or when the count, grade or diameter is zero.
            if (sl == 0 || (int)jb == 0 || zj == 0) return null;
            return new E_SL_JB_ZJ(sl, (int)jb, zj);
        }

        public override string ToString()
        {
            if (_SL == 0 || ZJ.IsZero) return "";
            return _SL + JB.ToString() + ZJ.ToString();
        }
    }
    /// <summary>
    /// Side-bar spec: a grade and diameter, plus SL and IsG packed into one byte.
    /// </summary>
    public struct E_Yao
    {
        public E_JB_ZJ JB;
        /// <summary>
        /// Bits 0–6 hold SL (0–127); bit 7 is set when IsG is false, so an all-zero struct reads
        /// IsG true.
        /// </summary>
        private byte m_data;

        public E_Yao(E_JB_ZJ jb, int sl, bool isg)
        {
            JB = jb;
            m_data = 0;
            SL = sl;
            IsG = isg;
        }

        public static E_Yao? Creator(ref string txt, bool del = false)
        {
            // Matches, for example, 'N4-C12G' with one optional trailing G or N and the spaces
            // around it. isg comes only from the G directly after the diameter.
            const string pt1 = @"(?:N(?<sl>\d+)(?:-(?<jb>[DCB])(?<zj>\d+))(?<isg>G)?)";
            const string pt2 = @"([GN]?)";
            const string pt = @" *" + pt1 + pt2 + @" *";
            if (txt == null) return null;
            if (Regex.IsMatch(txt, pt))
            {
                var MAT = Regex.Match(txt, pt);
                E_JB_ZJ jb = new E_JB_ZJ();
                jb.JB = MAT.Groups["jb"].Value;
                jb.ZJ = int.Parse(MAT.Groups["zj"].Value);
                int sl = int.Parse(MAT.Groups["sl"].Value);
                bool isg = MAT.Groups["isg"].Value == "G";
                // Matched text, including surrounding spaces, becomes a single space.
                if (del) txt = new Regex(pt).Replace(txt, " ", 1);
                return new E_Yao(jb, sl, isg);
            }
            return null;
        }

        public int SL
        {
            get { return m_data & 0x7f; }
            set
            {
                // SL keeps its low 7 bits, so 130 is stored as 2. For example, SL 4 with IsG false
                // gives m_data 0x84.
                value &= 0x7f;
                m_data &= 0x80;
                m_data |= (byte)value;
            }
        }
        public bool IsG
        {
            get { return (m_data & 0x80) == 0; }
            set
            {
                m_data &= 0x7f;
                if (!value) m_data |= 0x80;
            }
        }
        /// <summary>
        /// True when it holds side bars.
        /// </summary>
        public bool IsSet
        {
            get { return SL > 0; }
        }

        /// <summary>
        /// The text Creator reads back, e.g. "N4-C12GN"; "" without side bars.
        /// </summary>
        public override string ToString()
        {
            if (SL == 0) return "";
            return "N" + SL + "-" + JB + (IsG ? "G" : "") + "N";
        }
    }
    /// <summary>
    /// Diameter in one byte: bits 0–6 hold the whole part and bit 7 a half flag.
    /// </summary>
    public struct E_ZJ
    {
        private byte m_value;
        /// <summary>
        /// An int is masked to 7 bits, so 130 becomes 2.
        /// </summary>
        public E_ZJ(int zj) { m_value = (byte)(zj & 0x7f); }
        public E_ZJ(double zj)
        {
            double d = Math.Truncate(zj);
            zj -= d;
            int v = (int)d & 0x7f;
            // 12.7 stores 12 with the half flag and reads back 12.5; 12.3 reads back 12.
            if (zj >= 0.5) v |= 0x80;
            m_value = (byte)v;
        }

        public static explicit operator int(E_ZJ p) { return p.m_value & 0x7f; }
        public static implicit operator E_ZJ(int v) { return new E_ZJ(v); }
        public static explicit operator double(E_ZJ p)
        {
            double d = p.m_value & 0x7f;
            if ((p.m_value & 0x80) > 0) d += 0.5;
            return d;
        }
        public static implicit operator E_ZJ(double v) { return new E_ZJ(v); }

        public override string ToString()
        {
            int a = m_value & 0x7f;
            int d = m_value & 0x80;
            if (d == 0)
                return a.ToString();
            else
                return a + ".5";
        }

        /// <summary>
        /// Ignores the half flag, so 0.5 counts as zero.
        /// </summary>
        public bool IsZero
        {
            get { return (m_value & 0x7f) == 0; }
        }

        public static bool operator ==(E_ZJ a, E_ZJ b) { return a.m_value == b.m_value; }
        public static bool operator !=(E_ZJ a, E_ZJ b) { return a.m_value != b.m_value; }
        public override bool Equals(object obj) { return obj is E_ZJ && this == (E_ZJ)obj; }
        public override int GetHashCode() { return m_value; }
    }
    /// <summary>
    /// One bar with its grade and diameter and a span from SX to EX; the type is kept as a byte.
    /// </summary>
    public class BeamJin
    {
        public E_JB_ZJ JB;
        public int X, Y;
        public int SX, EX;
        private byte m_mod;
        public BeamJin(E_JB_ZJ jb, int sx, int ex, BeamJinType type) { JB = jb; SX = sx; EX = ex; m_mod = (byte)type; }
        public static BeamJin[] Creator(ref string txt, bool del = false)
        {
            return null;
        }
    }

    /// <summary>
    /// Expands text such as '4C25 2C20' into one BeamJin per bar, six entries in that case.
    /// </summary>
    public class Portrait
    {
        private BeamJin[] JinS;
        private int Pai;
        public Portrait(string txt, int pa, BeamJinType t)
        {
            const string JP = @"Φ?(\d+)-?([DCB]?)(\d+)";

            List<BeamJin> buf = new List<BeamJin>();
            // Each match is replaced by a space, which ends the loop once no count-and-diameter
            // group remains.
            while (Regex.IsMatch(txt, JP))
            {
                var MAT = Regex.Match(txt, JP);
                int sl = int.Parse(MAT.Groups[1].Value);
                E_JB_ZJ jb = new E_JB_ZJ();
                // A missing letter gives grade code 1, so '4-25' yields four bars of diameter 25
                // with that code.
                jb.JB = MAT.Groups[2].Value;
                jb.ZJ = int.Parse(MAT.Groups[3].Value);
                txt = new Regex(JP).Replace(txt, " ", 1);
                for (int i = 0; i < sl; i++)
                {
                    // SX=0：左、EX=100：右
                    buf.Add(new BeamJin(jb, 0, 100, t));
                }
            }
            JinS = buf.ToArray();
            Pai = pa;
        }
    }

    /// <summary>
    /// Keeps the bar token that Extract produced for one group.
    /// </summary>
    public class BeamJinBase
    {
        private BeamJinFormat m_text;
        private Portrait Portrait;

        public BeamJinBase(BeamJinFormat txt)
        {
            m_text = txt;
            SetPortrait();
        }

        private void SetPortrait()
        {
            this.Portrait = null;
            // A token without an L part has empty Data and gets no Portrait.
            if (m_text.Data == "") return;
            var data = m_text.Data.Split('/');
        }

    }
    /// <summary>
    /// The group BeamFocus builds from the first token unless that token carries B.
    /// </summary>
    public class UpperJin : BeamJinBase
    {
        public UpperJin(BeamJinFormat txt) : base(txt)
        {

        }
    }
    /// <summary>
    /// The group built from a B token, or from the second token when the first is not B.
    /// </summary>
    public class BottomJin : BeamJinBase
    {
        public BottomJin(BeamJinFormat txt) : base(txt)
        {

        }
    }
}
