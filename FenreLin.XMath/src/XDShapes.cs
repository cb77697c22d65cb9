/*
 * Circles and lines defined by their points, plus indexed forms that refer to those points by
 * position in an XDObject's point list. XDObject.AddShape calls ConvertToIndexed, which starts
 * both indices at 0, then for each point from GetPoints calls AddOrFindPoint and passes the result
 * to SetIndex. Lines and circles subscribe to their points' OnPointUpdated events: a line
 * re-raises them as OnChanged, and a circle uses them to drop its cached radius.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace FenreLin.XMath {
    public class XDCircle : IShapeWithColor {
        public XDPoint Center;
        public XDPoint PointOnCircle;

        /// <summary>
        /// rset tells whether r holds the current distance; the update handler attached to
        /// PointOnCircle clears it so the next read of R recomputes it.
        /// </summary>
        private bool rset = false;
        private double r;
        public double R {
            get {
                if (!rset) {
                    r = Center.DistanceFrom(PointOnCircle);
                    rset = true;
                }
                return r;
            }
        }

        /// <summary>
        /// The point on the circle sits R to the right of the centre, so R reads back the given
        /// radius: X=1, Y=2, R=3 gives (4,2) at distance 3.
        /// </summary>
        public XDCircle(double X,double Y, double R) {
            Center = new XDPoint(X, Y);
            PointOnCircle = new XDPoint(X + R, Y);
            PointOnCircle.OnPointUpdated += PointOnCircle_OnPointUpdated;
        }

        

        /// <summary>
        /// Both points are stored as given, not copied, so moving anyPointOnCircle later clears the
        /// cached radius of this circle.
        /// </summary>
        public XDCircle(XDPoint center, XDPoint anyPointOnCircle) {
            this.PointOnCircle = anyPointOnCircle;
            this.PointOnCircle.OnPointUpdated += this.PointOnCircle_OnPointUpdated;
            this.Center = center;
        }

        private void PointOnCircle_OnPointUpdated(object sender, EventArgs e) {
            rset = false;
        }

        #region clone
        public List<XDPoint> GetPoints() {
            return new List<XDPoint>() { Center, PointOnCircle };
        }

        public string ShapeName {
            get { return "Circle"; }
        }

        /// <summary>
        /// Both points are cloned, so the copy shares no point with this circle, and its radius
        /// cache starts unset.
        /// </summary>
        public object Clone() {
            XDPoint newCenter = (XDPoint)Center.Clone();
            XDPoint newPointOnCircle = (XDPoint)PointOnCircle.Clone();

            return new XDCircle(newCenter, newPointOnCircle);
        }

        public XDCircle Fork() {
            return (XDCircle)Clone();
        }
        #endregion

        private Color _col = Color.Red;
        public Color Color {
            get {return _col; }
            set { _col = value; }
        }

        /// <summary>
        /// The zero indices are placeholders until XDObject.AddShape sets them through SetIndex.
        /// </summary>
        public IIndexedShape ConvertToIndexed() {
            return new XDCircleIndexed(this, 0, 0);
        }
        /// <summary>
        /// Generated on the first read; the setter overrides it, and setting null makes the next
        /// read generate a new one.
        /// </summary>
        private string _id = null;
        /// <summary>
        /// Random identifier.
        /// </summary>
        public string ID {
            get {
                if (_id == null) {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;
            }
            set { _id = value; }
        }
    }

    /// <summary>
    /// Circle referencing points.
    /// </summary>
    public class XDCircleIndexed : IIndexedShape {
        /// <summary>
        /// Positions of the centre and of the point on the circle in the owning object's Points
        /// list.
        /// </summary>
        public int CenterIndex;
        public int PointIndex;
        [JsonIgnore]
        public XDCircle c;

        public XDCircleIndexed(XDCircle standardCircle, int centerindex, int pointindex) {
            this.c = standardCircle;
            this.CenterIndex = centerindex;
            this.PointIndex = pointindex;
            this.shape = standardCircle;
        }

        /// <summary>
        /// The two checks are independent, so a point matching both Center and PointOnCircle writes
        /// the same index into both fields.
        /// </summary>
        public override void SetIndex(XDPoint p, int index) {
            if (p == c.Center) { CenterIndex = index; }
            if (p == c.PointOnCircle) { PointIndex = index; }
        }
        /// <summary>
        /// Any point that does not match Center, even one not on this circle, returns PointIndex.
        /// </summary>
        public override int GetIndex(XDPoint p) {
            if (p == c.Center) { return CenterIndex; } else { return PointIndex; }
        }

        /// <summary>
        /// The circle is forked, so the copy keeps the same indices but holds new point objects.
        /// </summary>
        public override object Clone() {
            return new XDCircleIndexed(c.Fork(), CenterIndex, PointIndex);
        }

        public XDCircleIndexed Fork() {
            return (XDCircleIndexed)Clone();
        }
    }

    /// <summary>
    /// Line referencing the points.
    /// </summary>
    public class XDLineIndexed : IIndexedShape {
        public int A;
        public int B;
        [JsonIgnore]
        public XDLine l;

        public XDLineIndexed(XDLine standardLine, int aindex, int bindex) {
            this.l = standardLine;
            this.A = aindex;
            this.B = bindex;
            this.shape = standardLine;
        }

        /// <summary>
        /// The two checks are independent, so a point matching both ends writes the same index into
        /// A and B.
        /// </summary>
        public override void SetIndex(XDPoint p, int index) {
            if (p == l.A) { A = index; }
            if (p == l.B) { B = index; }
        }

        /// <summary>
        /// Any point that does not match l.A returns B.
        /// </summary>
        public override int GetIndex(XDPoint p) {
            if (p == l.A) { return A; } else { return B; }
        }

        public override object Clone() {
            return new XDLineIndexed(l.Fork(), A, B);
        }

        public XDLineIndexed Fork() {
            return (XDLineIndexed)Clone();
        }
    }

    /// <summary>
    /// Line class.
    /// </summary>
    public class XDLine : IShapeWithColor {

        public XDPoint A;
        public XDPoint B;

        /// <summary>
        /// Only the unit direction of bline is used, so where either line lies does not change the
        /// result.
        /// </summary>
        public Rotation AngleFrom(XDLine bline) {
            return AngleFromVector(bline.Normal().B);
        }
        /// <summary>
        /// The dot product of two unit vectors is the cosine of the angle between them. It is
        /// clamped to [-1,1] because rounding can push it slightly past those bounds, and Acos
        /// would then return NaN. The result lies between 0 and pi: for directions (1,0,0) and
        /// (0,1,0), ab=0 and fi=pi/2.
        /// </summary>
        public Rotation AngleFromVector(XDPoint b) {
            XDPoint apoint = this.Normal().B;
            b = b.GetNormal();
            double ab = apoint.X * b.X + apoint.Y * b.Y + apoint.Z * b.Z;
            double fi = Math.Acos(Math.Max(-1.0, Math.Min(1.0, ab)));
            return Rotation.Radian(fi);
        }
        /// <summary>
        /// Moving the line to the origin keeps its direction, and AngleFrom already depends only on
        /// direction.
        /// </summary>
        public Rotation AngleFromXAxis {
            get { return this.MoveToOrigo().AngleFrom(XDLine.NormalX); }
        }
        public Rotation AngleFromYAxis {
            get { return this.MoveToOrigo().AngleFrom(XDLine.NormalY); }
        }
        public Rotation AngleFromZAxis {
            get { return this.MoveToOrigo().AngleFrom(XDLine.NormalZ); }
        }
        /// <summary>
        /// Calculates the angle between this line and a plain.
        /// </summary>
        /// <param name="p">The plain.</param>
        /// <returns>Rotation format of the angle.</returns>
        public Rotation AngleFromPlain(XDPlain p) {
            // The absolute dot product over the product of the lengths gives the sine of the
            // angle, which therefore stays in 0..pi/2. For a line along Z and a plane whose normal
            // is Z, the ratio is 1 and the angle is 90 degrees.
            XDPoint planeNormal = p.NormalVector;
            XDPoint lineNormal = this.Normal().B;

            double fi = Math.Asin(
                            Math.Abs(planeNormal.X * lineNormal.X + planeNormal.Y * lineNormal.Y + planeNormal.Z * lineNormal.Z) /
                            (planeNormal.VectorLength * lineNormal.VectorLength));
            return Rotation.Radian(fi);
        }

        #region Clone
        public object Clone() {
            XDPoint newA = (XDPoint)A.Clone();
            XDPoint newB = (XDPoint)B.Clone();

            return new XDLine(newA, newB);
        }

        public XDLine Fork() {
            return (XDLine)Clone();
        }

        public List<XDPoint> GetPoints() {
            return new List<XDPoint>() { A, B };
        }

        public string ShapeName {
            get { return "Line"; }
        }

        #endregion

        private Color _col = Color.Black;
        public Color Color {
            get { return _col; }
            set { _col = value; }
        }

        public IIndexedShape ConvertToIndexed() {
            return new XDLineIndexed(this, 0, 0);
        }

        /// <summary>
        /// The two points added to the temporary object are this clone's own points, so rotating
        /// the object moves the returned line's ends and leaves this line untouched.
        /// </summary>
        public XDLine RotateAround(XDLine axis, Rotation teta) {
            XDLine line = (XDLine)Clone();
            XDObject obj = new XDObject();
            obj.AddPoint(line.A);
            obj.AddPoint(line.B);
            obj.Rotate(axis, teta);
            return line;
        }

        /// <summary>
        /// Each axis that p lists is shifted by the same amount on both ends, so length and
        /// direction are kept: A=(1,1,1), B=(2,3,1) moved to the origin gives A=(0,0,0), B=(1,2,0).
        /// </summary>
        public XDLine MoveTo(XDPoint p) {
            XDLine ret = (XDLine)Clone();
            foreach (Axs.Name n in p.Axes) {
                double dif = p.Get(n) - ret.A.Get(n);
                ret.A.Set(n, ret.A.Get(n) + dif);
                ret.B.Set(n, ret.B.Get(n) + dif);
            }
            return ret;
        }
        public XDLine MoveToOrigo() {
            return this.MoveTo(XDPoint.Origo);
        }

        /// <summary>
        /// The unit direction from A to B, returned as a line from the origin: A=(0,0,0), B=(0,3,4)
        /// gives B=(0,0.6,0.8).
        /// </summary>
        public XDLine Normal() {
            XDPoint p = this.B - this.A;
            p = p.GetNormal();
            return new XDLine(XDPoint.Origo, p);
        }
        #region Constructor
        /// <summary>
        /// l is forked first, so the new line shares no point objects with l.
        /// </summary>
        public XDLine(XDLine l) {
            XDLine Line = l.Fork();
            this.A = Line.A;
            this.B = Line.B;
            this.A.OnPointUpdated += A_OnPointUpdated;
            this.B.OnPointUpdated += B_OnPointUpdated;
        }

        /// <summary>
        /// The points are stored as given, so a point shared with another line raises OnChanged on
        /// both lines.
        /// </summary>
        public XDLine(XDPoint a, XDPoint b) {
            A = a;
            B = b;
            A.OnPointUpdated += A_OnPointUpdated;
            B.OnPointUpdated += B_OnPointUpdated;
        }

        public XDLine(double XA, double YA, double XB, double YB) {
            A = new XDPoint(XA, YA);
            B = new XDPoint(XB, YB);
            A.OnPointUpdated += A_OnPointUpdated;
            B.OnPointUpdated += B_OnPointUpdated;
        }

        public static XDLine _(XDPoint a, XDPoint b) { return new XDLine(a, b); }

        /// <summary>
        /// A is a new origin point, so only B can be shared with a caller.
        /// </summary>
        public XDLine(XDPoint b) {
            A = new XDPoint(0, 0, 0);
            B = b;
            A.OnPointUpdated += A_OnPointUpdated;
            B.OnPointUpdated += B_OnPointUpdated;
        }

        public static XDLine NormalX { get { return new XDLine(new XDPoint(0, 0, 0), new XDPoint(1, 0, 0)); } }
        public static XDLine NormalY { get { return new XDLine(new XDPoint(0, 0, 0), new XDPoint(0, 1, 0)); } }
        public static XDLine NormalZ { get { return new XDLine(new XDPoint(0, 0, 0), new XDPoint(0, 0, 1)); } }

        public static XDLine FromOrigoTo(XDPoint x) {
            return new XDLine(XDPoint.Origo, x);
        }
        #endregion

        #region Events
        private string _id = null;
        /// <summary>
        /// Random identifier.
        /// </summary>
        public string ID {
            get {
                if (_id == null) {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;
            }
            set { _id = value; }
        }

        /// <summary>
        /// Raised when either end raises OnPointUpdated. The handler is copied to a local first so
        /// that an unsubscribe between the null check and the call cannot cause a null invocation.
        /// </summary>
        public event EventHandler OnChanged;
        public void CallOnChanged() {
            var handler = OnChanged;
            if (handler != null)
                handler(this, new EventArgs());
        }

        void B_OnPointUpdated(object sender, EventArgs e) {
            CallOnChanged();
        }

        void A_OnPointUpdated(object sender, EventArgs e) {
            CallOnChanged();
        }
        #endregion

        public override string ToString() {
            return this.A.ToString() + "-" + this.B.ToString();
        }
    }
}
