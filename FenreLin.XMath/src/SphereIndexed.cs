using Newtonsoft.Json;

namespace FenreLin.XMath
{
    /// <summary>
    /// Without an access modifier this class is internal. It indexes only two points, the centre
    /// and the surface point.
    /// </summary>
    class SphereIndexed : IIndexedShape
    {
        /// <summary>
        /// The index of the center of the sphere
        /// </summary>
        public int CenterIndex;

        /// <summary>
        /// The index of the point that is on the surface of thee sphere.
        /// </summary>
        public int PointOnSphere;

        [JsonIgnore]
        public Sphere s;

        public double Radius
        {
            get
            {
                return s.Radius;
            }
        }

        public int Rings
        {
            get
            {
                return s.Rings;
            }
        }

        public int Segments
        {
            get
            {
                return s.Segments;
            }
        }
        
        /// <summary>
        /// Constructor requires the sphere, the index of its center and the index of the point on its surface.
        /// </summary>
        /// <param name="sphere"></param>
        /// <param name="centerindex"></param>
        /// <param name="pointindex"></param>
        public SphereIndexed(Sphere sphere, int centerindex, int pointindex)
        {
            s = sphere;
            CenterIndex = centerindex;
            PointOnSphere = pointindex;
            shape = sphere;
        }

        /// <summary>
        /// Set index of a point by the point object
        /// </summary>
        /// <param name="p"></param>
        /// <param name="index"></param>
        public override void SetIndex(XDPoint p, int index)
        {
            // Matches with XDPoint == by value, not by instance. Both checks always run, so if the
            // two points hold equal values both indices are set.
            if (p == s.Center)
            {
                CenterIndex = index;
            }
            if (p == s.PointOnSphere)
            {
                PointOnSphere = index;
            }
        }

        public override int GetIndex(XDPoint p)
        {
            // Any point that is not equal to the centre gets the surface index, including points
            // that do not belong to this sphere.
            if (p == s.Center)
            {
                return CenterIndex;
            }
            else
            {
                return PointOnSphere;
            }
        }

        public override object Clone()
        {
            // Forking the sphere resets the clone's Segments, Rings and Color to their defaults.
            return new SphereIndexed(s.Fork(), CenterIndex, PointOnSphere);
        }

        public SphereIndexed Fork()
        {
            return (SphereIndexed)Clone();
        }
    }
}
