// Stand-in for the CAD program that loads Seltetix, not the program itself: the entity types that
// ReceiveCAD builds by reflection, and a drawing that keeps what it is given.
using System.Collections.Generic;
using System.Drawing;

namespace VEntity
{
    public class IPoint
    {
        public double X, Y, Z;

        public IPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString()
        {
            return X + "," + Y + "," + Z;
        }
    }

    public abstract class Entity
    {
        public Color Color;
        public string Layer;
    }

    public class Line : Entity
    {
        public IPoint SP, EP;

        public Line(IPoint sp, IPoint ep)
        {
            SP = sp;
            EP = ep;
        }
    }

    public class Polyline : Entity
    {
        public double[] XY;
        public double Bulge;
        public bool Fa1;

        public Polyline(double[] xy, double bulge, bool fa1)
        {
            XY = xy;
            Bulge = bulge;
            Fa1 = fa1;
        }
    }

    public class Text : Entity
    {
        public IPoint Point;
        public string Value;
        public double ADir;
        public int Mode;
        public double Height, WidthFactor;

        public Text(IPoint point, string text, double aDir, int mode, double height, double widthFactor)
        {
            Point = point;
            Value = text;
            ADir = aDir;
            Mode = mode;
            Height = height;
            WidthFactor = widthFactor;
        }
    }

    /// <summary>
    /// The drawing the CAD program hands to ReceiveCAD.Start.
    /// </summary>
    public class Drawing
    {
        public readonly List<object> Entities = new List<object>();

        public void AddEntityS(object e)
        {
            lock (Entities) Entities.Add(e);
        }
    }
}
