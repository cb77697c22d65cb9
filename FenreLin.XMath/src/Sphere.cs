using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Drawing;

namespace FenreLin.XMath
{
    /// <summary>
    /// Stored as a centre plus a point on the surface, and the radius is derived, not stored.
    /// Moving either point changes Radius.
    /// </summary>
    public class Sphere : IShapeWithColor, ICloneable
    {
        public XDPoint Center { get; set; }
        public XDPoint PointOnSphere { get; set; }

        /// <summary>
        /// Number of segments, default is 10
        /// </summary>
        public int Segments { get; set; }
        /// <summary>
        /// Number of rings, default is 10
        /// </summary>
        public int Rings { get; set; }
        public double Radius
        {
            get
            {
                // Measured over X, Y and Z only.
                return Center.DistanceFrom(PointOnSphere);
            }
        }

        public Color Color { get; set; }

        public string ShapeName
        {
            get
            {
                return "Sphere";
            }
        }

        private IIndexedShape _indexedSphere;

        private string _id = null;

        /// <summary>
        /// Creates an object representing a sphere, assumes that all points are 3d points with x,y,z axes.
        /// </summary>
        /// <param name="center"> The center of the sphere. </param>
        /// <param name="otherPoint"> A point anywhere on the sphere, but it isn't really supposed to be in the center. </param>
        public Sphere(XDPoint center, XDPoint otherPoint)
        {
            Segments = 10;
            Rings = 10;
            Center = center;
            PointOnSphere = otherPoint;
            Color = Color.Blue;
        }

        /// <summary>
        /// Creates an object representing a sphere, assumes that all points are 3d points with x,y,z axes.
        /// </summary>
        /// <param name="center"> The center of the sphere.</param>
        /// <param name="radius"> The radius of the sphere. </param>
        public Sphere(XDPoint center, double radius)
        {
            Segments = 10;
            Rings = 10;
            Center = center;
            // Places the surface point radius units along +X. For example centre (1,2,3) with
            // radius 5 gives (6,2,3). A negative radius lands on the -X side, and Radius still
            // returns the positive distance.
            PointOnSphere = new XDPoint(Center.X + radius, Center.Y, Center.Z);
            Color = Color.Blue;
        }

        public object Clone()
        {
            // Goes through the two-point constructor, so Segments and Rings return to 10 and Color
            // to blue. The ID is not carried over.
            XDPoint center = (XDPoint)Center.Clone();
            XDPoint other = (XDPoint)PointOnSphere.Clone();
            return new Sphere(center, other);
        }

        public Sphere Fork()
        {
            return (Sphere)Clone();
        }

        public IIndexedShape ConvertToIndexed()
        {
            // Built once and cached, with both indices at 0 until SetIndex assigns them.
            if (_indexedSphere == null)
            {
                _indexedSphere = new SphereIndexed(this, 0, 0);
            }
            return _indexedSphere;
        }

        public List<XDPoint> GetPoints()
        {
            // Returns the live instances with the centre first.
            return new List<XDPoint>()
            {
                Center,
                PointOnSphere
            };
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
    }
}
