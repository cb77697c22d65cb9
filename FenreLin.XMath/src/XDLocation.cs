using FenreLin.XMath;

namespace FenreLin.XMath {
    public class XDLocation {
        public double ScaleFactor;
        public XDPoint Position;
        public XDOrientation Rotations;

        public XDLocation(XDPoint position, XDOrientation angles, double scaleFactor) {
            this.Position = position;
            this.Rotations = angles;
            this.ScaleFactor = scaleFactor;

        }

        public XDLocation() {
            Position = new XDPoint(0, 0, 0);
            Rotations = new XDOrientation(0, 0, 0);
            ScaleFactor = 1;
        }

        /// <summary>
        /// Transforms the XDLocation with the given transformation matrix.
        /// After the Transform the XDLocation will describe the point that can be transformed into this point with the given Transformation Matrix.
        /// </summary>
        /// <param name="transformationMatrix">Transformation matrix.</param>
        public void Transform(XDMatrix<double> transformationMatrix) {
            // Replaces position, rotations and scale with those decomposed from the matrix. The
            // previous values are not combined with it.
            XDLocation location = XDTransform.GetLocation(transformationMatrix);
            this.Rotations = location.Rotations;
            this.ScaleFactor = location.ScaleFactor;
            this.Position = location.Position;
        }

        /// <summary>
        /// True for an origin position with no rotations. ScaleFactor is ignored, so a location
        /// that only scales still counts as null.
        /// </summary>
        public bool isNull { get { return (Position == XDPoint.Origo && Rotations.IsNull); } }
        public override string ToString() {
            return "Position: " + Position.ToString() + " Rotations: " + Rotations.ToString();
        }
    }
}
