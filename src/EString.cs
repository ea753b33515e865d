using System;
using System.Linq;

namespace Seltetix
{
    /// <summary>
    /// Number reading for annotation and drawing texts.
    /// </summary>
    public static class EString
    {
        /// <summary>
        /// The integer the text holds; 0 for null, blank or text that is not an integer.
        /// </summary>
        public static int ToInt(string s)
        {
            int v;
            return int.TryParse(s, out v) ? v : 0;
        }

        /// <summary>
        /// The double the text holds; 0 for null, blank or text that is not a number.
        /// </summary>
        public static double ToDouble(string s)
        {
            double v;
            return double.TryParse(s, out v) ? v : 0;
        }

        /// <summary>
        /// The number of a text that Formula's patterns matched; the True that 比较 writes is 1.
        /// </summary>
        public static double Val(string s)
        {
            if (string.Equals(s, "True", StringComparison.OrdinalIgnoreCase)) return 1;
            return ToDouble(s);
        }

        /// <summary>
        /// The comma-separated values of s converted to T; empty for null or blank text.
        /// </summary>
        public static T[] StrToArr<T>(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return new T[0];
            return s.Split(',').Select(v => (T)Convert.ChangeType(v.Trim(), typeof(T))).ToArray();
        }
    }
}
