using Seltetix.Beam;

namespace eBeam
{
    /// <summary>
    /// One bar of a span's row: start and end along the beam, and heights.
    /// </summary>
    public class GangLine
    {
        public E_JB_ZJ ZJ;
        public double SX, EX, SY, EY;

        public GangLine(E_JB_ZJ zj, double sx, double ex, double sy, double ey)
        {
            ZJ = zj;
            SX = sx;
            EX = ex;
            SY = sy;
            EY = ey;
        }
    }
}
