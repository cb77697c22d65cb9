using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;
using FenreLin.XMath;

namespace FenreLin.XMath {
    /// <summary>
    /// Represents a 3D or 2D Object. Can be drawn with a Drawer, and contains multiple points and lines.
    /// </summary>
	public class XDObject : ManagedItem, System.ICloneable, IShape  {

        #region Data Fields
        public string Name;
        public Color color;

        #endregion
        #region Autocalculated

        #region Dimensions
        /// <summary>
        /// WIDTH spans X, HEIGHT spans Z and DEPTH spans Y, so Z is the vertical axis here. With no
        /// points both extremes are 0, so each dimension is 0.
        /// </summary>
        public double WIDTH {
            get { return Math.Abs(GetMaxOnAxis(Axs.Name.X) - GetMinOnAxis(Axs.Name.X)); }
            private set { }
        }
        public double HEIGHT {
            get { return Math.Abs(GetMaxOnAxis(Axs.Name.Z) - GetMinOnAxis(Axs.Name.Z)); }
            private set { }
        }
        public double DEPTH {
            get { return Math.Abs(GetMaxOnAxis(Axs.Name.Y) - GetMinOnAxis(Axs.Name.Y)); }
            private set { }
        }
        /// <summary>
        /// This is the center of the axis-aligned bounding box, not the average of the points.
        /// Example: points (0,0,0), (1,0,0) and (4,2,0) give (2,1,0). With no points it logs an
        /// error and returns the origin.
        /// </summary>
        public XDPoint GetCenter() {
            if (Points.Count==0) {
                OzLogger.Log(XDMath.LogSource, LogLevel.Error, "You are trying to get the center of an object with no points! " + this.GetType().Name);
                return XDPoint.Origo;
            }
            double cx = (GetMinOnAxis(Axs.Name.X) + GetMaxOnAxis(Axs.Name.X)) / 2.0;
            double cy = (GetMinOnAxis(Axs.Name.Y) + GetMaxOnAxis(Axs.Name.Y)) / 2.0;
            double cz = (GetMinOnAxis(Axs.Name.Z) + GetMaxOnAxis(Axs.Name.Z)) / 2.0;
            return new XDPoint(cx, cy, cz);
        }

        /// <summary>
        /// An axis other than X, Y or Z gives an empty list.
        /// </summary>
        private List<double> GetPointsOnAxis(Axs.Name ax) {
            List<double> ret = new List<double>();
            if (ax == Axs.Name.X) {
                foreach (XDPoint p in Points) { ret.Add(p.X); }
            } else if (ax == Axs.Name.Y) {
                foreach (XDPoint p in Points) { ret.Add(p.Y); }
            } else if (ax == Axs.Name.Z) {
                foreach (XDPoint p in Points) { ret.Add(p.Z); }
            }
            return ret;
        }



        /// <summary>
        /// Returns 0 when there are no points or the axis is not X, Y or Z, so a 0 cannot be told
        /// apart from a real minimum.
        /// </summary>
        public double GetMinOnAxis(Axs.Name ax) {
            List<double> ret = GetPointsOnAxis(ax);
            if (ret.Count == 0) return 0;
            return ret.Min();
        }

        /// <summary>
        /// Same rule as GetMinOnAxis: an empty list gives 0.
        /// </summary>
        public double GetMaxOnAxis(Axs.Name ax) {
            List<double> ret = GetPointsOnAxis(ax);
            if (ret.Count == 0) return 0;
            return ret.Max();
        }

        #endregion
        #endregion

        #region Transformations And Mirroring

        /// <summary>
        /// Deep copy through the copy constructor. Points, faces and shapes are cloned, so
        /// transforming the copy leaves this object unchanged.
        /// </summary>
        public object Clone() {
            return new XDObject(this);
        }

        public XDObject Fork() {
            return (XDObject)Clone();
        }

        public List<XDPoint> GetPoints() {
            return Points;
        }

        public string ShapeName {
            get { return "XDObject"; }
        }

        public IIndexedShape ConvertToIndexed() {
            return null;
        }
        #endregion

        #region Transformations
        /// <summary>
        /// The translation is the target minus the bounding-box center, so afterwards the center
        /// sits on p. The matrix is returned so the same motion can be passed on, for example to
        /// XDScene.TransformPart.
        /// </summary>
        public XDMatrix<double> MoveTo(XDPoint p) {
            XDMatrix<double> T = XDTransform.MoveBy(p - this.GetCenter());
            ApplyTransformation(T);
            return T;
        }

        public XDMatrix<double> MoveBy(XDPoint p) {
            XDMatrix<double> T = XDTransform.MoveBy(p);
            ApplyTransformation(T);
            return T;
        }

        public void Scale(double scaleFactor) {
            Parallel.ForEach(Points, (point) => { point.Scale(scaleFactor); });
        }

        /// <summary>
        /// Rotates about the line through p0 and p1, not about the object center.
        /// </summary>
        public XDMatrix<double> Rotate(XDPoint p0, XDPoint p1, Rotation fi) {
            XDMatrix<double> T = XDTransform.RotateAroundArbitraryAxis(p0, p1, fi);
            ApplyTransformation(T);
            return T;
        }

        public void Rotate(XDLine l, Rotation fi) {
            Rotate(l.A, l.B, fi);
        }

        /// <summary>
        /// Rotates the object in place about its bounding-box center. Example: with the center at
        /// (2,0,0), a half turn about Z takes (3,0,0) to (1,0,0), then to (-1,0,0), then back to
        /// (1,0,0).
        /// </summary>
        public void Rotate(Axs.Name axis, Rotation fi) {
            XDMatrix<double> T = null;
            XDPoint center = GetCenter();
            XDMatrix<double> T_a = XDTransform.MoveBy(new XDPoint(0, 0, 0) - center);
            XDMatrix<double> T_b = XDTransform.MoveBy(center);
            switch (axis) {
                case Axs.Name.X:
                    T = XDTransform.RotateAroundXAxis(fi);
                    break;
                case Axs.Name.Y:
                    T = XDTransform.RotateAroundYAxis(fi);
                    break;
                case Axs.Name.Z:
                    T = XDTransform.RotateAroundZAxis(fi);
                    break;
            }
            // ApplyTransformation multiplies column vectors, so the rightmost factor acts first:
            // move to the origin, rotate, move back. Reversing the order would rotate about the
            // origin instead.
            ApplyTransformation(T_b * T * T_a);
        }

        #endregion
        #region Mirroring

        /// <summary>
        /// The mirror plane passes through the three points, not through the object center.
        /// </summary>
        public void Mirror(XDPoint p0, XDPoint p1, XDPoint p2) {
            ApplyTransformation(XDTransform.ReflectionAboutArbitraryPlane(p0, p1, p2));
        }

        /// <summary>
        /// Mirrors about a coordinate plane through the origin, not about the object center. The
        /// two axes may be given in either order.
        /// </summary>
        public void Mirror(Axs.Name a, Axs.Name b) {
            XDMatrix<double> T = null;
            if (((a == Axs.Name.X) && (b == Axs.Name.Y)) || ((a == Axs.Name.Y) && (b == Axs.Name.X))) T = XDTransform.ReflectionAboutXYPlane();
            if (((a == Axs.Name.Z) && (b == Axs.Name.Y)) || ((a == Axs.Name.Y) && (b == Axs.Name.Z))) T = XDTransform.ReflectionAboutYZPlane();
            if (((a == Axs.Name.X) && (b == Axs.Name.Z)) || ((a == Axs.Name.Z) && (b == Axs.Name.X))) T = XDTransform.ReflectionAboutXZPlane();
            ApplyTransformation(T);
        }

        /// <summary>
        /// Flips X about the YZ plane shifted to the object center, so the bounding box stays where
        /// it was. MirrorInY and MirrorInZ do the same with the XZ and XY planes.
        /// </summary>
        public void MirrorInX() {
            XDPoint center = GetCenter();
            ApplyTransformation(XDTransform.MoveBy(center) * XDTransform.ReflectionAboutYZPlane() * XDTransform.MoveBy(new XDPoint(0, 0, 0) - center));
        }

        public void MirrorInY() {
            XDPoint center = GetCenter();
            ApplyTransformation(XDTransform.MoveBy(center) * XDTransform.ReflectionAboutXZPlane() * XDTransform.MoveBy(new XDPoint(0, 0, 0) - center));
        }

        public void MirrorInZ() {
            XDPoint center = GetCenter();
            ApplyTransformation(XDTransform.MoveBy(center) * XDTransform.ReflectionAboutXYPlane() * XDTransform.MoveBy(new XDPoint(0, 0, 0) - center));
        }
        #endregion
        #region Apply transformation

        /// <summary>
        /// Aplies the transformation on the object.
        /// </summary>
        /// <param name="matrix">Transformation matrix to apply.</param>
        public void ApplyTransformation(XDMatrix<double> matrix) {
            // Each point is transformed on its own and in parallel, so no point may depend on
            // another and the update order is not fixed. The fourth homogeneous component is
            // dropped, not divided out, so matrices are expected to be affine 4×4.
            Parallel.ForEach(Points, (point) => {
                XDVector<double> P = XDVector<double>.GetHomogenVector(point.XYZ);
                XDVector<double> PT = matrix * P;
                point.Set(Axs.Name.X, PT[0]);
                point.Set(Axs.Name.Y, PT[1]);
                point.Set(Axs.Name.Z, PT[2]);
            });
        }
        #endregion
        #region Update from JSON


        /// <summary>
        /// A location with an origin position and no rotations changes nothing. Without rotations
        /// only the position offset is applied.
        /// </summary>
        public void UpdateLocation(XDLocation Loc) {
            if (Loc.isNull) return;
            if (Loc.Rotations.IsNull) {
                MoveBy(Loc.Position);
            } else {
                XDPoint center = GetCenter();
                XDMatrix<double> T_toOrigo = XDTransform.MoveBy(new XDPoint(0, 0, 0) - center);
                XDMatrix<double> T_fromOrigo = XDTransform.MoveBy(center + Loc.Position);
                XDMatrix<double> T_rotatex = XDTransform.RotateAroundXAxis(Loc.Rotations.RotateAroundX);
                XDMatrix<double> T_rotatey = XDTransform.RotateAroundYAxis(Loc.Rotations.RotateAroundY);
                XDMatrix<double> T_rotatez = XDTransform.RotateAroundZAxis(Loc.Rotations.RotateAroundZ);
                // Read right to left: move the center to the origin, rotate about Z, then Y, then
                // X, then move to the old center plus Position. Changing the order of the
                // rotations changes the result.
                this.ApplyTransformation(T_fromOrigo * T_rotatex * T_rotatey * T_rotatez * T_toOrigo);
            }
        }



        #endregion
        #region Static Constructors

        /// <summary>
        /// Builds a new single-point object at the origin on every read.
        /// </summary>
        public static XDObject XDObject_SinglePoint { get {
                XDObject x  =new XDObject();
                x.AddPoint(XDPoint.Origo);
                return x;
            } }
        #endregion
        #region Construct And Init
        /// <summary>
        /// Initialize the object. Should only be called in the constructors.
        /// </summary>
        private void Init() {
            // Name defaults to the runtime type name, so a subclass gets its own class name.
            this.Name = this.GetType().Name;
            this.color = Color.Azure;
            this.Points = new List<XDPoint>();
            this.Faces = new List<XDTriangleFaceIndexed>();
            this.Shapes = new List<IIndexedShape>();
        }

        /// <summary>
        /// Create an empty object.
        /// </summary>
        public XDObject() : base(ManagedItem.IDType.guid)  {
            this.Init();
        }

        /// <summary>
        /// Create an empty object with a name.
        /// </summary>
        /// <param name="name">Name of this object.</param>
        public XDObject(string name) : base(ManagedItem.IDType.guid)  {
            this.Init();
            this.Name = name;
        }

        /// <summary>
        /// Create an empty object with a color.
        /// </summary>
        /// <param name="col">Color of this object.</param>
        public XDObject(Color col) {
            this.Init();
            this.color = col;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="xdobject">Object to copy.</param>
        public XDObject(XDObject xdobject) {
            this.Name = xdobject.Name;
            this.color = xdobject.color;

            // The copy always starts with an identity Transformations, whatever the source held.
            this.Transformations = XDMatrix<double>.getIdentityMatrix(4);
            this.Faces = new List<XDTriangleFaceIndexed>(xdobject.Faces.Count);
            this.Points = new List<XDPoint>(xdobject.Points.Count);
            this.Shapes = new List<IIndexedShape>(xdobject.Shapes.Count);

            foreach (XDTriangleFaceIndexed tr in xdobject.Faces) {
                this.Faces.Add((XDTriangleFaceIndexed)tr.Clone());
            }
            foreach (XDPoint p in xdobject.Points) {
                this.Points.Add((XDPoint)p.Clone());
            }
            // XDLineIndexed and XDCircleIndexed clone their own points. The copied shapes and the
            // copied Points list therefore hold different XDPoint instances, and only the stored
            // indices link them.
            foreach (IIndexedShape shape in xdobject.Shapes) {
                this.Shapes.Add((IIndexedShape)shape.Clone());
            }
        }

        #endregion
        #region Data Fields

        /// <summary>
        /// List of the points of the object.
        /// </summary>
        public List<XDPoint> Points { get; private set; }

        /// <summary>
        /// List of the faces of the object.
        /// </summary>
        public List<XDTriangleFaceIndexed> Faces { get; private set; }

        /// <summary>
        /// List of the lines of the object.
        /// </summary>
        public List<IIndexedShape> Shapes { get; private set; }

        /// <summary>
        /// Transformation of the Object. Should always be identity Matrix.
        /// </summary>
        public XDMatrix<double> Transformations { get; private set; }
        #endregion
        #region Data Handling

        /// <summary>
        /// Add points to the object. Should use it before the first face or shape is added.
        /// </summary>
        /// <param name="points"></param>
        public void AddPoints(ICollection<XDPoint> points) {
            // Points are appended, never merged, so indices already held by faces and shapes stay
            // valid. Duplicates are kept.
            if (this.Points == null) this.Points = points.ToList<XDPoint>();
            else this.Points.AddRange(points);
        }

        /// <summary>
        /// Add a point to the palette.
        /// </summary>
        /// <param name="p">Point to add.</param>
        public void AddPoint(XDPoint p) {
            // There is no duplicate check; use AddOrFindPoint where a shared index is needed.
            Points.Add(p);
        }

        /// <summary>
        /// Add a point if it is not in the point list, else find it.
        /// </summary>
        /// <param name="p">Point to search.</param>
        /// <returns>The index of the point in the point palette.</returns>
        public int AddOrFindPoint(XDPoint p) {
            // Contains and IndexOf use XDPoint equality, so an equal point already in the list is
            // reused and its first index is returned. Each call scans the list.
            if (!Points.Contains(p)) {
                Points.Add(p);
            }
            return Points.IndexOf(p);
        }

        /// <summary>
        /// Create a face from the given points. Should be done in CCW order.
        /// </summary>
        /// <param name="A">First point.</param>
        /// <param name="B">Second point.</param>
        /// <param name="C">Third point.</param>
        public void AddFace(XDPoint A, XDPoint B, XDPoint C) {
            XDTriangleFaceIndexed tri = new XDTriangleFaceIndexed(A, B, C, Points);
            Faces.Add(tri);
        }

        /// <summary>
        /// Add a single face to the object faces.
        /// </summary>
        /// <param name="face"></param>
        public void AddFaces(XDTriangleFace face) {
            AddFaces(new List<XDTriangleFace>() { face });
        }

        /// <summary>
        /// Add faces to the object faces.
        /// </summary>
        /// <param name="faces"></param>
        public void AddFaces(List<XDTriangleFace> faces) {
            foreach (XDTriangleFace f in faces) {
                int A = IndexOfPoint(f.A);
                int B = IndexOfPoint(f.B);
                int C = IndexOfPoint(f.C);
                Faces.Add(new XDTriangleFaceIndexed(A, B, C, f.N));
            }
        }

        /// <summary>
        /// The index of a point with the same coordinates: a binary search where the points are
        /// sorted, as the STL parser leaves them, else a scan.
        /// </summary>
        private int IndexOfPoint(XDPoint p) {
            int index = Points.BinarySearch(p);
            return index >= 0 ? index : Points.FindIndex(q => q.CompareTo(p) == 0);
        }

        /// <summary>
        /// Add a shape to the object. Has to have a converter to the indexed version.
        /// </summary>
        /// <param name="item">Item to add.</param>
        public void AddShape(IShape item) {
            // XDLine and XDCircle convert with index 0 for every point. The loop then writes the
            // real indices and adds any points that are not yet present.
            IIndexedShape sh = item.ConvertToIndexed();
            Shapes.Add(sh);
            List<XDPoint> points = item.GetPoints();
            foreach (XDPoint p in points) {
                int index = AddOrFindPoint(p);
                sh.SetIndex(p, index);
            }
        }
        #endregion

        #region String Conversion
        public override string ToString() {
            string ret = "Point list of neighbours:" + Environment.NewLine;
            ret = Points.Aggregate(ret, (current, p) => current + (p + Environment.NewLine));
            ret += Environment.NewLine;
            return Faces.Aggregate(ret, (current, f) => current +
                ("Vertex:" + System.Environment.NewLine +
                f.A + Environment.NewLine +
                f.B + Environment.NewLine +
                f.C + Environment.NewLine +
                "Normal:" + System.Environment.NewLine +
                f.N + Environment.NewLine));
        }

        #endregion
    }
}
