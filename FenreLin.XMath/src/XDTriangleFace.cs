/*
 * Adds a stored normal N to a triangle, either supplied or computed from the corners when omitted;
 * Clone copies all three corners and the normal.
 */
using System;

namespace FenreLin.XMath
{
    public class XDTriangleFace : XDTriangle, ICloneable
    {
        public XDPoint N { get; set; }

        public XDTriangleFace(XDPoint a, XDPoint b, XDPoint c, XDPoint n) : base(a, b, c)
        {
            this.N = n;
        }

        public XDTriangleFace(XDPoint a, XDPoint b, XDPoint c) : base(a, b, c)
        {
            this.N = this.NormalVector();
        }

        public object Clone()
        {
            return new XDTriangleFace((XDPoint)this.A.Clone(), (XDPoint)this.B.Clone(), (XDPoint)this.C.Clone(), (XDPoint)this.N.Clone());
        }
    }
}
