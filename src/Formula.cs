/*
 * Evaluates arithmetic, comparison and logical expressions held as text by rewriting the string:
 * each step finds the leftmost match of one operator kind, computes it and splices the result text
 * back, so operators of one kind run left to right. Callers set precedence by call order:
 * innermost brackets, then 乘除, then 加减, then 比较, 比较2 and 比较3. Eval returns whatever text remains,
 * while FormatA uses the reduced condition to decide whether to return the text after its TT mark.
 */
using System.Text.RegularExpressions;

#pragma warning disable 612,618
#pragma warning disable 1591
#pragma warning disable 1572
#pragma warning disable 1573
namespace Seltetix
{
    public static class Formula
    {
        /// <summary>
        /// Signs stay on the operands, so 1-2+3 becomes -1+3 and then 2, and in 1--2 the right
        /// operand is -2, giving 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 加减(ref string Txt)
        {
            string num = "[\\-|\\+]?\\d+\\.?\\d*";
            string expr = "(" + num + ")([\\+|\\-])(" + num + ")";
            while (Regex.IsMatch(Txt, expr))
            {
                var m = Regex.Match(Txt, expr);
                double A = EString.Val(m.Groups[1].Value);
                string Op = m.Groups[2].Value;
                double B = EString.Val(m.Groups[3].Value);
                string C = "";

                switch (Op)
                {
                    case "+":
                        C = (A + B).ToString();
                        break;
                    case "-":
                        C = (A - B).ToString();
                        break;
                }

                // Replacing only the first match hits the pair just computed, since both searches
                // start at the beginning of the text.
                Txt = new Regex(expr).Replace(Txt, C, 1);
            }
        }
        /// <summary>
        /// Runs before 加减 in every caller, which gives * and / precedence over + and -.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 乘除(ref string Txt)
        {
            string num = "[\\-|\\+]?\\d+\\.?\\d*";
            // The lookbehind stops the left operand from starting right after a digit or dot, so
            // after a number a minus is read as an operator, not a sign: 2-3*-4 becomes 2--12, not
            // 212, and 加减 then gives 14.
            string expr = "((?<![\\d.])" + num + ")([\\*|\\/])(" + num + ")";
            while (Regex.IsMatch(Txt, expr))
            {
                var m = Regex.Match(Txt, expr);
                double A = EString.Val(m.Groups[1].Value);
                string Op = m.Groups[2].Value;
                double B = EString.Val(m.Groups[3].Value);
                // A zero factor, or a division by zero, gives 0.
                string C = "0";

                if (A != 0 && B != 0)
                {
                    switch (Op)
                    {
                        case "*":
                            C = (A * B).ToString();
                            break;
                        case "/":
                            C = (A / B).ToString();
                            break;
                    }
                }
                Txt = new Regex(expr).Replace(Txt, C, 1);
            }
        }
        /// <summary>
        /// Turns each comparison into True or False; the operator pattern tries the two-character
        /// forms first, so 3&gt;=2 is read as &gt;= and gives True.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void 比较(ref string Txt)
        {
            string num = "[\\-|\\+]?\\d+\\.?\\d*";
            string expr = "(" + num + ")([\\<|\\>]{1}\\=?|\\=)(" + num + ")";
            while (Regex.IsMatch(Txt, expr))
            {
                var m = Regex.Match(Txt, expr);
                double A = EString.Val(m.Groups[1].Value);
                string Op = m.Groups[2].Value;
                double B = EString.Val(m.Groups[3].Value);
                string C = "False";

                switch (Op)
                {
                    case ">":
                        if (A > B) C = "True";
                        break;
                    case "<":
                        if (A < B) C = "True";
                        break;
                    case ">=":
                        if (A >= B) C = "True";
                        break;
                    case "<=":
                        if (A <= B) C = "True";
                        break;
                    case "=":
                        if (A == B) C = "True";
                        break;
                }

                Txt = new Regex(expr).Replace(Txt, C, 1);
            }
        }
        /// <summary>
        /// Operators match in any letter case. An operand counts as true only when EString.Val
        /// gives it a value above zero: 2or0 gives True and 2and-1 gives False.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void 比较2(ref string Txt)
        {
            // Operands are numbers or the True and False that 比较 writes.
            string operand = "([\\-|\\+]?\\d+\\.?\\d*|True|False)";
            string expr = operand + "(or|and|\\||&)" + operand;
            while (Regex.IsMatch(Txt, expr, RegexOptions.IgnoreCase))
            {
                var m = Regex.Match(Txt, expr, RegexOptions.IgnoreCase);
                double A = EString.Val(m.Groups[1].Value);
                string Op = m.Groups[2].Value.ToLower();
                double B = EString.Val(m.Groups[3].Value);
                string C = "False";

                switch (Op)
                {
                    case "or":
                        if (A > 0 || B > 0) C = "True";
                        break;
                    case "|":
                        if (A > 0 || B > 0) C = "True";
                        break;
                    case "and":
                        if (A > 0 && B > 0) C = "True";
                        break;
                    case "&":
                        if (A > 0 & B > 0) C = "True";
                        break;
                }

                Txt = new Regex(expr, RegexOptions.IgnoreCase).Replace(Txt, C, 1);
            }
        }

        /// <summary>
        /// C keeps the larger and X the smaller bracketed number, copied as written: [3]C[5] gives
        /// 5 and [3]X[5] gives 3. The result has no brackets, so it cannot feed a further C or X.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void 比较3(ref string Txt)
        {
            string num = "\\[([\\-|\\+]?\\d+\\.?\\d*)\\]";
            string expr = num + "([CX]{1})" + num;
            while (Regex.IsMatch(Txt, expr, RegexOptions.IgnoreCase))
            {
                var m = Regex.Match(Txt, expr, RegexOptions.IgnoreCase);
                double A = EString.Val(m.Groups[1].Value);
                string Op = m.Groups[2].Value.ToLower();
                double B = EString.Val(m.Groups[3].Value);
                string C = "True";

                switch (Op)
                {
                    case "c":
                        if (A > B) C = m.Groups[1].Value;
                        else C = m.Groups[3].Value;
                        break;
                    case "x":
                        if (A > B) C = m.Groups[3].Value;
                        else C = m.Groups[1].Value;
                        break;
                }

                Txt = new Regex(expr, RegexOptions.IgnoreCase).Replace(Txt, C, 1);
            }
        }

        /// <summary>
        /// The pattern forbids brackets inside a group, so the innermost group goes first and is
        /// replaced, brackets included, by its reduced content: (1+(2*3)) becomes (1+6), then 7.
        /// Only 乘除, 加减 and 比较3 run inside, so a comparison there stays as text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void 括号计算(ref string Txt)
        {
            // The character class also excludes ^, so a group containing it is never reduced.
            string pattern = "\\({1}([^\\(^\\)]+)\\){1}";
            while (Regex.IsMatch(Txt, pattern))
            {
                var m = Regex.Match(Txt, pattern);
                string H = m.Groups[1].Value;
                乘除(ref H);
                加减(ref H);
                比较3(ref H);

                Txt = new Regex(pattern).Replace(Txt, H, 1);
            }
        }
        /// <summary>
        /// Works like 括号计算 but on curly braces, and also runs 比较 and 比较2, so {1&gt;2} becomes False
        /// and {2or0} becomes True.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void 括号计算2(ref string Txt)
        {
            string pattern = "\\{{1}([^\\{^\\}]+)\\}{1}";
            while (Regex.IsMatch(Txt, pattern))
            {
                var m = Regex.Match(Txt, pattern);
                string H = m.Groups[1].Value;
                乘除(ref H);
                加减(ref H);
                比较(ref H);
                比较2(ref H);
                比较3(ref H);
                Txt = new Regex(pattern).Replace(Txt, H, 1);
            }
        }
        /// <summary>对表达式txt传参m计算，参数m成对出现：参数名，参数值</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Eval(string txt, params object[] m)
        {
            // Names are replaced by their values' text in argument order; then spaces are removed
            // and brackets, 乘除, 加减 and 比较3 run, leaving comparisons outside brackets as text. With
            // a*(b+1) and pairs a,2,b,3 the text becomes 2*(3+1), then 2*4, then 8.
            string 返回值 = "";
            if (m != null)
                if (m.Length > 1)
                {
                    // An odd count leaves the last name unused, and an earlier name that is part
                    // of a later one changes it first: pairs a,1,ab,2 turn ab into 1b.
                    for (int i = 1; i < m.Length; i += 2)
                    {
                        string b = m[i - 1].ToString();
                        // String.Replace rejects an empty search string, so empty names are
                        // skipped.
                        if (b != "")
                        {
                            var s = m[i].ToString();
                            txt = txt.Replace(b, s);
                        }
                    }
                }
            if (txt != null)
            {
                返回值 = txt.Replace(" ", "");
                括号计算(ref 返回值);
                乘除(ref 返回值);
                加减(ref 返回值);
                比较3(ref 返回值);
            }
            return 返回值;
        }
        /// <summary>对表达式txt传参m计算，参数m成对出现：参数名，参数值</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatA(string txt, params object[] m)
        {
            // Returns the text after the first TT mark unless the condition before it reduces to
            // exactly False; any other result, even an empty condition, keeps it: 3>2TTok gives
            // ok, 1>2tt ok gives empty, TTok gives ok.
            if (txt == null || txt.Trim() == "") return "";

            // Substitution runs over the whole text, so names after the mark are replaced there
            // too.
            if (m != null)
                if (m.Length > 1)
                {
                    for (int i = 1; i < m.Length; i += 2)
                    {
                        string b = m[i - 1].ToString();
                        if (b != "")
                        {
                            var s = m[i].ToString();
                            txt = txt.Replace(b, s);
                        }
                    }
                }

            string 公式前 = "";
            string 固定格式 = "";

            // The formula runs up to the first TT mark; text with no mark gives "".
            string regex = "^(.*?)[Tt]{2}";
            if (Regex.IsMatch(txt, regex))
            {
                var m2 = Regex.Match(txt, regex, RegexOptions.IgnoreCase);
                公式前 = m2.Groups[1].Value;
                // What follows the mark, trimmed; if nothing is left a fixed message is returned
                // instead.
                固定格式 = txt.Substring(m2.Index + m2.Length).Trim();
                if (固定格式 == "") return "输出格式后面没有内容";
            }
            else return "";

            string 返回值 = "";

            if (txt != null)
            {
                // Spaces are removed from the condition only.
                返回值 = 公式前.Replace(" ", "");
                括号计算2(ref 返回值);
                乘除(ref 返回值);
                加减(ref 返回值);
                比较(ref 返回值);
                比较2(ref 返回值);
                比较3(ref 返回值);
            }
            if (返回值 == "False") return "";
            return 固定格式;
        }
    }
}
