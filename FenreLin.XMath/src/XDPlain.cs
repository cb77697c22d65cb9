using System;

namespace FenreLin.XMath
{
    /// <summary>
    /// Plane through three points.
    /// </summary>
    public class XDPlain
    {
        public XDPoint A;
        public XDPoint B;
        public XDPoint C;

        public XDPlain(XDPoint a, XDPoint b, XDPoint c)
        {
            this.A = a;
            this.B = b;
            this.C = c;
        }

        /// <summary>Normal of the plane by the right-hand rule over A, B, C.</summary>
        public XDPoint NormalVector
        {
            get { return new XDTriangle(A, B, C).NormalVector(); }
        }
    }
}
