using Seltetix.Beam;

namespace eBeam
{
    /// <summary>
    /// One bar laid along a beam part: X runs along the beam, Y is the height and Z the depth.
    /// </summary>
    public class BeamJin
    {
        public E_JB_ZJ ZJ;
        public double SX, EX, SY, EY, SZ, EZ;
        /// <summary>
        /// Row number, from 1.
        /// </summary>
        public int Pai;
        /// <summary>
        /// Join marks; 0 means free.
        /// </summary>
        public int Tg, Tg2;
        /// <summary>
        /// A bend at the start or at the end.
        /// </summary>
        public bool SB, EB;

        public BeamJin(E_JB_ZJ zj, double sx, double ex, double sy, double ey, double sz, double ez)
        {
            ZJ = zj;
            SX = sx;
            EX = ex;
            SY = sy;
            EY = ey;
            SZ = sz;
            EZ = ez;
        }

        /// <summary>
        /// This bar takes over the end of r.
        /// </summary>
        public void Rjoin(BeamJin r)
        {
            EX = r.EX;
            EY = r.EY;
            EZ = r.EZ;
            EB = r.EB;
        }
    }
}
