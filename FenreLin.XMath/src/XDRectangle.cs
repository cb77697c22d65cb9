/*
 * Models a four-cornered shape from corners A, B, C and D taken in order around the edge, with C
 * opposite A. Width and height are the distances from A to B and from A to D. The face splits into
 * two triangles that share the A–C diagonal, and its normal comes from the first of those. Clone
 * copies the four corners into a new instance.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenreLin.XMath
{
    public class XDRectangle : IShapeWithColor, ICloneable
    {
        #region Properties

        public XDPoint A;
        public XDPoint B;
        public XDPoint C;
        public XDPoint D;

        private Color _col = Color.Red;

        private string _id = null;

        #endregion

        #region Constructors

        public XDRectangle(XDPoint a, XDPoint b, XDPoint c, XDPoint d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        /// <summary>
        /// Builds an axis-aligned 2D rectangle from two opposite corners; for example a=(0,0) and
        /// c=(4,3) give B=(4,0) and D=(0,3). B and D carry only X and Y, while A and C are stored
        /// exactly as passed.
        /// </summary>
        public XDRectangle(XDPoint a, XDPoint c)
        {
            A = a;
            B = new XDPoint(c.X, a.Y);
            C = c;
            D = new XDPoint(a.X, c.Y);
        }

        public XDRectangle(double ax, double ay, double cx, double cy)
        {
            A = new XDPoint(ax, ay);
            B = new XDPoint(cx, ay);
            C = new XDPoint(cx, cy);
            D = new XDPoint(ax, cy);
        }
        #endregion

        #region Methods

        public double Width
        {
            get
            {
                // Distance is measured over X, Y and Z only, so for the corners in the example
                // above, (0,0) to (4,0) gives 4.
                return A.DistanceFrom(B);
            }
        }

        public double Height
        {
            get
            {
                return A.DistanceFrom(D);
            }
        }

        public List<XDTriangle> ToTriangles()
        {
            List<XDTriangle> triangles = new List<XDTriangle>();

            // Both triangles keep the A→B→C winding order, so for a flat convex outline their
            // normals point the same way as NormalVector below.
            XDTriangle T1 = new XDTriangle(A, B, C);
            XDTriangle T2 = new XDTriangle(A, C, D);

            triangles.Add(T1);
            triangles.Add(T2);

            return triangles;
        }

        public XDPoint NormalVector()
        {
            return new XDTriangle(A, B, C).NormalVector();
        }

        public string ShapeName
        {
            get
            {
                return "Rectangle";
            }
        }

        /// <summary>
        /// Rebuilt from copies of all four corners.
        /// Colour and ID are not carried over.
        /// </summary>
        public object Clone()
        {
            XDPoint a = (XDPoint)A.Clone();
            XDPoint c = (XDPoint)C.Clone();
            XDRectangle cloneRect = new XDRectangle(a, (XDPoint)B.Clone(), c, (XDPoint)D.Clone());
            return cloneRect;
        }

        public XDRectangle Fork()
        {
            return (XDRectangle)Clone();
        }

        public Color Color
        {
            get
            {
                return _col;
            }
            set
            {
                _col = value;
            }
        }

        public IIndexedShape ConvertToIndexed()
        {
            // Builds a new indexed wrapper on every call, with the corners numbered 0 to 3.
            return new XDRectangleIndexed(this);
        }

        public string ID
        {
            get
            {
                if (_id == null)
                {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;

            }
            set
            {
                _id = value;
            }
        }

        public List<XDPoint> GetPoints()
        {
            return new List<XDPoint>()
            {
                A,
                B,
                C,
                D
            };
        }
        #endregion
    }
}
