using Newtonsoft.Json;

namespace FenreLin.XMath
{
    public class XDTriangle
    {
        public XDPoint A;
        public XDPoint B;
        public XDPoint C;

        public XDTriangle(XDPoint a, XDPoint b, XDPoint c)
        {
            this.A = a;
            this.B = b;
            this.C = c;
        }

        /// <summary>
        /// This is a side note on how to construct triangles correctly:
        /// The points must in order, that when right hand rule is applied to the normal vector calculation, and to ensure clockwise / counter clockwise order of points for back face culling.
        /// https://stackoverflow.com/questions/19350792/calculate-normal-of-a-single-triangle-in-3d-space#19353089
        /// The points follow the right handed rule for rotation: https://en.wikipedia.org/wiki/Counterclockwise#cite_note-7
        /// </summary>
        public XDPoint NormalVector()
        {
            XDVector<double> v1 = XDVector<double>.FromPoint(A);
            XDVector<double> v2 = XDVector<double>.FromPoint(B);
            XDVector<double> v3 = XDVector<double>.FromPoint(C);

            // U = B - A and V = C - B. Their cross product follows the right-hand rule over A, B,
            // C and is not normalised. For example (0,0,0), (1,0,0), (0,1,0) gives (0,0,1).
            var U = v2 - v1;
            var V = v3 - v2;

            return XDVector<double>.CrossProduct(U, V).ToPoint();
        }
    }
}
