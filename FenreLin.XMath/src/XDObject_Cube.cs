using System.Collections.Generic;
namespace FenreLin.XMath {
    /// <summary>
    /// Represents a 3-dimensional cube. Points loosely following the convention of the Ansys visualiser.
    /// </summary>
    public class XDObject_Cube : XDObject {
        XDPoint A;
        XDPoint B;
        XDPoint C;
        XDPoint D;
        XDPoint E;
        XDPoint F;
        XDPoint G;
        XDPoint H;

        /// <summary>
        /// A is at the origin, and A–D form the bottom square at z=0. E–H lie above them in the
        /// same order, so E is above A and G is (1,1,1).
        /// </summary>
        public static XDObject_Cube UnitCube { get { return new XDObject_Cube(XDPoint.Origo, XDPoint.X1, XDPoint._(1, 1, 0), XDPoint.Y1, XDPoint.Z1, XDPoint._(1, 0, 1), XDPoint._(1, 1, 1), XDPoint._(0, 1, 1)); } }

        /// <summary>
        /// Construct a cube with 4 points.
        /// C = APoint1 mirrored through Line(Point2,Point3)
        /// G = EPoint3 mirrored through Line(FPoint1, Point4)
        /// FPoint1 = Point1 mirrored through Line(Point2, Point5)
        /// Point4 = Point1 mirrored through Line(Point5,Point3)
        /// </summary>
        /// <param name="a">Point1.</param>
        /// <param name="b">Point2.</param>
        /// <param name="d">Point3.</param>
        /// <param name="e">Point4</param>
        public XDObject_Cube(XDPoint a, XDPoint b, XDPoint d, XDPoint e) {
            // If edges AB, AD and AE are equal and at right angles, the mirrored points complete a
            // cube. Example: A at the origin, B (1,0,0), D (0,1,0) and E (0,0,1) give C (1,1,0), F
            // (1,0,1), H (0,1,1) and G (1,1,1), the same as UnitCube.
            A = a;
            B = b;
            C = a.Mirror(XDLine._(b, d));
            D = d;
            E = e;
            F = a.Mirror(XDLine._(b, e));
            H = a.Mirror(XDLine._(e, d));
            // G is mirrored through the line F–H, so it must be computed after F and H.
            G = e.Mirror(XDLine._(F, H));
            init();
        }

        /// <summary>
        /// Construct a cube with 8 point.
        /// </summary>
        /// <param name="a">Point 1.</param>
        /// <param name="b">Point 2.</param>
        /// <param name="c">Point 3.</param>
        /// <param name="d">Point 4.</param>
        /// <param name="e">Point 5.</param>
        /// <param name="f">Point 6.</param>
        /// <param name="g">Point 7.</param>
        /// <param name="h">Point 8.</param>
        public XDObject_Cube(XDPoint a, XDPoint b, XDPoint c, XDPoint d, XDPoint e, XDPoint f, XDPoint g, XDPoint h) {
            A = a;
            B = b;
            C = c;
            D = d;
            E = e;
            F = f;
            G = g;
            H = h;
            init();

        }
        /// <summary>
        /// Create points and faces from the given points.
        /// Calculate normals.
        /// </summary>
        private void init() {
            // The base constructor has already created the lists. Points must be filled before
            // faces, because each face looks its corners up in Points.
            AddPoints(Vertices);

            // Each side is split into triangles that refer to the eight shared points by index.
            foreach(XDSquare sq in Sides) {
                foreach(XDTriangle t in sq.ToTriangles()) {
                    Faces.Add(new XDTriangleFaceIndexed(t, Points));
                }
            }
        }
        #region Faces
        /// <summary>
        /// Get the sides of the cube.
        /// </summary>
        public List<XDSquare> Sides { get { return new List<XDSquare> {Oldal_Lent, Oldal_Elol, Oldal_Jobb, Oldal_Hatul, Oldal_Bal, Oldal_Fent}; } }

        /// <summary>
        /// Get the points of the cube. Clockwise order, beginning with the point given/[1,1,1]
        /// </summary>
        public List<XDPoint> Vertices { get { return new List<XDPoint> { A, B, C, D, E, F, G, H }; } }

        /// <summary>
        /// Get south side of the cube.
        /// </summary>
        public XDSquare Oldal_Lent { get { return new XDSquare(A, D, C, B); } }

        /// <summary>
        /// Get north side of the cube.
        /// </summary>
        public XDSquare Oldal_Fent { get { return new XDSquare(E, F, G, H); } }

        /// <summary>
        /// Get east side of the cube.
        /// </summary>
        public XDSquare Oldal_Elol { get { return new XDSquare(A, B, F, E); } }

        /// <summary>
        /// Get west side of the cube.
        /// </summary>
        public XDSquare Oldal_Hatul { get { return new XDSquare(D, H, G, C); } }

        /// <summary>
        /// Get side of the cube starting with the given point. 
        /// </summary>
        public XDSquare Oldal_Bal { get { return new XDSquare(A, E, H, D); } }


        /// <summary>
        /// Get the side opposite to given side of the cube.
        /// </summary>
        public XDSquare Oldal_Jobb { get { return new XDSquare(B, C, G, F); } }
        #endregion
    }
}
