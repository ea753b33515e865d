using System;
using System.Collections.Generic;

namespace eBeam
{
    /// <summary>
    /// The candidates for joining the left bar I: tI and bI are right bars (-1 for none), tL and bL
    /// their vertical gaps.
    /// </summary>
    public struct BeamPai
    {
        public int I;
        public int tI;
        public int bI;
        public double tL;
        public double bL;

        public BeamPai(int i, int tI, int bI, double tL, double bL)
        {
            I = i;
            this.tI = tI;
            this.bI = bI;
            this.tL = tL;
            this.bL = bL;
        }

        public int Count
        {
            get { return (tI != -1 ? 1 : 0) + (bI != -1 ? 1 : 0); }
        }

        public bool isZero
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// The smaller gap among the candidates present; 0 with none.
        /// </summary>
        public double MinLength
        {
            get
            {
                if (tI == -1) return bI == -1 ? 0 : bL;
                if (bI == -1) return tL;
                return Math.Min(tL, bL);
            }
        }

        public bool EqualLength
        {
            get { return Count == 2 && tL == bL; }
        }

        /// <summary>
        /// The candidate with the smaller gap, bI on a tie; -1 with none.
        /// </summary>
        public int MinIndex()
        {
            if (tI == -1) return bI;
            if (bI == -1) return tI;
            return tL < bL ? tI : bI;
        }

        /// <summary>
        /// Between two candidates: the only one whose ZJ equals the left bar's, else tI when the
        /// gaps differ by under 10 and the left end is nearer ty than by, else MinIndex().
        /// </summary>
        public int MinIndex(List<BeamJin> ls, List<BeamJin> rs, double by, double ty)
        {
            BeamJin j = ls[I];
            bool t = rs[tI].ZJ == j.ZJ;
            bool b = rs[bI].ZJ == j.ZJ;
            if (t != b)
            {
                return t ? tI : bI;
            }
            if (Math.Abs(bL - tL) < 10 && Math.Abs(by - j.EY) > Math.Abs(ty - j.EY))
            {
                return tI;
            }
            return MinIndex();
        }
    }
}
