/*
 * Numeric helpers: splitting a double, rounding up past a chosen fraction, and the maximum or
 * minimum of several values.
 */
using System;
using System.Linq;


#pragma warning disable 612,618
#pragma warning disable 0219
#pragma warning disable 1591
#pragma warning disable 1572
#pragma warning disable 1573
namespace Seltetix
{
    public static class InData
    {
        /// <summary>
        /// v1 is d truncated toward zero and v2 the rest with d's sign: -2.7 gives -2 and about
        /// -0.7.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Fenlr(this double d, ref double v1, ref double v2)
        {
            v1 = Math.Truncate(d);
            v2 = (d - v1);
        }
        /// <summary>
        /// Adds one only when the fraction reaches v: with v 0.5, 2.6 gives 3, 2.4 gives 2 and -2.7
        /// gives -2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Seru(this double d, double v)
        {
            double v1 = 0, v2 = 0;
            d.Fenlr(ref v1, ref v2);
            if (v2 >= v) v1++;
            return v1;
        }
        /// <summary>
        /// Enumerable.Max, here and Min below, throws on an empty list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Max(params double[] m)
        {
            return m.Max();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double Min(params double[] m)
        {
            return m.Min();
        }
    }
}
