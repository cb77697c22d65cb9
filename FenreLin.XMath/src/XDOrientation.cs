using System;

namespace FenreLin.XMath
{
    /// <summary>
    /// Turns about the X, Y and Z axes.
    /// </summary>
    public class XDOrientation
    {
        public Rotation RotateAroundX { get; set; }
        public Rotation RotateAroundY { get; set; }
        public Rotation RotateAroundZ { get; set; }

        public XDOrientation(Rotation x, Rotation y, Rotation z)
        {
            this.RotateAroundX = x;
            this.RotateAroundY = y;
            this.RotateAroundZ = z;
        }

        /// <summary>Angles in degrees.</summary>
        public XDOrientation(double x, double y, double z) : this(Rotation.Degrees(x), Rotation.Degrees(y), Rotation.Degrees(z)) { }

        public bool IsNull
        {
            get { return RotateAroundX.IsNull && RotateAroundY.IsNull && RotateAroundZ.IsNull; }
        }

        public override string ToString()
        {
            return "X: " + RotateAroundX.ToString() + " Y: " + RotateAroundY.ToString() + " Z: " + RotateAroundZ.ToString();
        }
    }
}
