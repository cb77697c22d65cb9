using System;
using System.Collections.Generic;
using System.Linq;

namespace FenreLin.XMath
{
    /// <summary>
    /// This is a side note on how to construct triangles correctly:
    /// The points must in order, that when right hand rule is applied to the normal vector calculation, and to ensure clockwise / counter clockwise order of points for back face culling.
    /// https://stackoverflow.com/questions/19350792/calculate-normal-of-a-single-triangle-in-3d-space#19353089
    /// The points follow the right handed rule for rotation: https://en.wikipedia.org/wiki/Counterclockwise#cite_note-7
    /// </summary>
    public class XDTriangleFaceIndexed : ICloneable
    {
        /// <summary>
        /// A, B and C are indices into a point list owned by the caller, and N is the face normal.
        /// </summary>
        public int A { get;  private set; }
        public int B { get;  private set; }
        public int C { get;  private set; }

        public XDPoint N { get; private set; }

        public XDTriangleFaceIndexed(int A, int B, int C, XDPoint N)
        {
            this.A = A;
            this.B = B;
            this.C = C;
            this.N = N;
        }

        public XDTriangleFaceIndexed(int A, int B, int C, List<XDPoint> pointList)
        {
            this.A = A;
            this.B = B;
            this.C = C;

            // The indices must be valid for pointList. The normal follows the order A, B, C.
            XDPoint p1 = pointList[A];
            XDPoint p2 = pointList[B];
            XDPoint p3 = pointList[C];

            //Calculate normal now.
            this.N = new XDTriangle(p1, p2, p3).NormalVector();

        }

        public XDTriangleFaceIndexed(XDPoint A, XDPoint B, XDPoint C, List<XDPoint> pointList)
        {
            initFromPoints(A, B, C, pointList);
        }

        private void initFromPoints(XDPoint A, XDPoint B, XDPoint C, List<XDPoint> pointList)
        {
            // Contains and IndexOf use Equals, which XDPoint does not override, so points match by
            // instance. A separate point with equal values is appended, and every append changes
            // the caller's list.
            if(!pointList.Contains(A))
            {
                pointList.Add(A);
            }
            if (!pointList.Contains(B))
            {
                pointList.Add(B);
            }
            if (!pointList.Contains(C))
            {
                pointList.Add(C);
            }

            // IndexOf returns the first occurrence of each instance.
            this.A = pointList.IndexOf(A);
            this.B = pointList.IndexOf(B);
            this.C = pointList.IndexOf(C);

            this.N = new XDTriangle(A, B, C).NormalVector();

        }

        public XDTriangleFaceIndexed(XDTriangle t, List<XDPoint> pointList)
        {
            initFromPoints(t.A, t.B, t.C, pointList);
        }

        public object Clone()
        {
            // The clone shares the same N instance as this face.
            return new XDTriangleFaceIndexed(this.A, this.B, this.C, this.N);
        }
    }
}
