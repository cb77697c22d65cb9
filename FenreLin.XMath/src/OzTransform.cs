/*
 * Builds 4x4 homogeneous transformation matrices for translation, reflection and rotation, and
 * reads a location back out of such a matrix. The translation sits in the fourth column, so points
 * act as column vectors and a product like MoveBy(p0) * M * MoveBy(-p0) applies its right-hand
 * factor first: it shifts p0 to the origin, applies M there and shifts back. GetLocation recovers
 * offset, scale and orientation by pushing known points (the origin, a unit cube edge, the ends of
 * the axis normals) through the matrix with ApplyTransformation and measuring where they land. The
 * two event-argument classes carry a matrix pair, and in the derived class the affected XDObject.
 */
using FenreLin.XMath;
using System;

namespace FenreLin.XMath
{
    /// <summary>
    /// az megkapott eseményargumentumnak a transzformációs mátrixra kell
    /// mutatnia hogy a szervezett megjelenítés algoritmusnak a konkrét tranzformációs lépéssel kapcsolatban koronkrét inforációi tudjon kinyerni.
    /// </summary>
    public class OzTarnsformationArgs : EventArgs
    {
        public XDMatrix<Double> TransformationMatrix;
        public XDMatrix<Double> TransformationMatrixEredo;

        /// <summary>
        /// Stores both arguments as passed, with no null check.
        /// </summary>
        public OzTarnsformationArgs(XDMatrix<Double> transformationMatrix, XDMatrix<Double> transformationMatrixEredo)
        {
            TransformationMatrix = transformationMatrix;
            TransformationMatrixEredo = transformationMatrixEredo;
        }
    }

    /// <summary>
    /// A megadott transzformációktípusok
    /// </summary>
    public static class XDTransform
    {
        // A transzformációs mátrix alapján egy lokácós objektum és orientációs értéket lehet számolni.
        public static XDLocation GetLocation(XDMatrix<Double> matrix)
        {
            // The offset must be computed first, because GetOrientation subtracts it from the
            // transformed axis points so that only rotation and scale remain.
            XDPoint offset = XDTransform.GetOffset(matrix);
            Double scaleFactor = XDTransform.GetScaleFactor(matrix);
            XDOrientation orientation = XDTransform.GetOrientation(matrix, offset);

            return new XDLocation(offset, orientation, scaleFactor);
        }

        // A bizonyos objektum a kooridnáta rendszer origojában van.
        // Az origoban egy objekumot létrehozva, a transzformációval transzformálva lesz
        // a transzforált objektum koorinátáiból vissszafejthatő a létrehozó transzformáiós mátrx eltolása-értéke
        private static XDPoint GetOffset(XDMatrix<Double> matrix)
        {
            // The origin has no direction, so only the translation part of the matrix can move it;
            // its new position is the offset.
            XDObject obj = new XDObject(); // létrehozok a kkordináta rendszerben egy nulla hosszúságú pontból álő objektumot
            
            XDPoint p = XDPoint.Origo;
            obj.AddPoint(p); // ehhez az objektumhoz hozzáadok egy pontot
            obj.ApplyTransformation(matrix); // transzformálom az objektumot az applyTransformation() metódussal

            // Returns the instance that was handed to AddPoint, so this relies on
            // ApplyTransformation updating the object's points in place; for MoveBy((3, 4, 5)) the
            // origin lands on (3, 4, 5).
            return p;
        }

        // Scale transzformáció
        private static Double GetScaleFactor(XDMatrix<Double> matrix)
        {
            XDObject_Cube obj = XDObject_Cube.UnitCube;

            Double d = obj.Points[0].DistanceFrom(obj.Points[1]); // ez lesz eltérés, amit összevetek majd a szám után adódó új értékkel
            obj.ApplyTransformation(matrix);

            // Ratio of the edge length after to the length before, e.g. 1 to 2 gives 2. A turn
            // keeps the length; a scale that differs per axis is read from that one edge.
            return obj.Points[0].DistanceFrom(obj.Points[1])/d;
        }

        // Forgatási transzformáció utáni érték visszalekérdezése
        private static XDOrientation GetOrientation(XDMatrix<Double> matrix, XDPoint offset)
        {
            // The three unit axis end points go into one object so the same transform is applied
            // to all of them in a single call.
            XDObject obj = new XDObject();

            // pont hozzáadásával a teljes mehetőséget ellefedem
            XDPoint pX = XDLine.NormalX.B;
            obj.AddPoint(pX);
            XDPoint pY = XDLine.NormalY.B;
            obj.AddPoint(pY);
            XDPoint pZ = XDLine.NormalZ.B;
            obj.AddPoint(pZ);

            obj.ApplyTransformation(matrix);

            pX -= offset; // a forgatás után mindhárom pont ki fog térni az eredetitől, a számoláshoz visszatolom őket az origóba
            pY -= offset;
            pZ -= offset;

            // kiszámítom egymástól vett szögeket
            Rotation[] r1 = XDTransform.GetRotations(XDLine.NormalX.B, pX);
            Rotation[] r2 = XDTransform.GetRotations(XDLine.NormalY.B, pY);
            Rotation[] r3 = XDTransform.GetRotations(XDLine.NormalZ.B, pZ);

            // The x angle is r1[0] + r3[0], the y angle r3[1] + r2[1] and the z angle r2[2] alone,
            // so r1[1], r1[2], r2[0] and r3[2] do not enter the result.
            return new XDOrientation(r1[0] + r3[0], r3[1] + r2[1], r2[2]);
        }

        /// <summary>
        /// The cross product of the two directions gives the rotation axis and GetAngle the angle
        /// between them; GetRotationsAboutAxes then splits that axis-angle rotation into angles
        /// about X, Y and Z.
        /// </summary>
        private static Rotation[] GetRotations(XDPoint p0, XDPoint p1)
        {
            XDVector<Double> v0 = XDVector<Double>.GetVector(p0);
            XDVector<Double> v1 = XDVector<Double>.GetVector(p1);

            XDVector<Double> axis = XDVector<Double>.CrossProduct(v0, v1);
            Rotation angle = XDVector<Double>.GetAngle(v0, v1);

            return GetRotationsAboutAxes(axis, angle);
        }

        private static Rotation[] GetRotationsAboutAxes(XDVector<Double> vector, Rotation angle)
        {
            // angle.Value is treated as degrees and converted to radians before the sine and
            // cosine are taken.
            Double sinFi = Math.Sin(Math.PI/180.0*angle.Value);
            Double cosFi = Math.Cos(Math.PI/180.0*angle.Value);
            Double cos1Fi = 1.0 - cosFi;

            // The axis-angle formulas below need a unit axis, so the cross product received from
            // GetRotations is normalised here.
            vector.Normalize();
            Double z0;
            Double y1;
            Double x2;

            // The tested expression is the sine of the z angle; above 0.998 the z angle is near
            // +90 degrees, where the usual atan2 terms lose precision. In that case z is fixed at
            // pi/2, x at 0, and y comes from the half-angle form. Example: axis (0, 0, 1) with 90
            // degrees gives 0 + 1 * 1 = 1, so the result is x 0, y 0, z pi/2.
            if (((vector[0]*vector[1])*cos1Fi + vector[2]*sinFi).CompareTo(0.998) > 0)
            {
                y1 = 2.0*Math.Atan2(vector[0]*Math.Sin(Math.PI/180.0*angle.Value/2.0),
                                    Math.Cos(Math.PI/180.0*angle.Value/2.0));
                z0 = Math.PI/2.0;
                x2 = 0.0;
            }
            else if (((vector[0]*vector[1])*cos1Fi + vector[2]*sinFi).CompareTo(-0.998) < 0)
            {
                y1 = -2.0*Math.Atan2(vector[0]*Math.Sin(Math.PI/180.0*angle.Value/2.0),
                                     Math.Cos(Math.PI/180.0*angle.Value/2.0));
                z0 = -Math.PI/2.0;
                x2 = 0.0;
            }
            else
            {
                // General case: y and x come from atan2 of the matching rotation-matrix entries,
                // and z comes from asin of the tested expression, which here lies in [-0.998,
                // 0.998] so Asin gets a valid argument.
                y1 = Math.Atan2((vector[1]*sinFi - (vector[0]*vector[2])*cos1Fi),
                                (1.0 - (vector[1]*vector[1] + vector[2]*vector[2])*cos1Fi));

                z0 = Math.Asin((vector[0]*vector[1])*cos1Fi + vector[2]*sinFi);

                x2 = Math.Atan2((vector[0]*sinFi - (vector[1]*vector[2])*cos1Fi),
                                (1.0 - (vector[0]*vector[0] + vector[2]*vector[2])*cos1Fi));
            }

            // The order is x, y, z, all in radians; GetOrientation indexes the array in this
            // order.
            return new Rotation[]
                       {
                           new Rotation(x2, RotationUnit.Name.Radian),
                           new Rotation(y1, RotationUnit.Name.Radian),
                           new Rotation(z0, RotationUnit.Name.Radian)
                       };
        }

        /// <summary>
        /// Maps an angle to the quadrant given by the signs of p0 and p1: 30 degrees stays 30 in
        /// quadrant 1 and becomes 150 in 2, -150 in 3 and -30 in 4. Quadrant 1 returns the same
        /// instance; the others build a new one in degrees.
        /// </summary>
        private static Rotation GetRotation(Rotation rotation, Double p0, Double p1)
        {
            Rotation r = null;
            switch (GetPlaneNumber(p0, p1))
            {
                case 1:
                    return rotation;
                case 2:
                    r = new Rotation(180.0 - rotation.Value, RotationUnit.Name.Degrees);
                    break;
                case 3:
                    r = new Rotation(-180.0 + rotation.Value, RotationUnit.Name.Degrees);
                    break;
                case 4:
                    r = new Rotation(0.0 - rotation.Value, RotationUnit.Name.Degrees);
                    break;
            }
            return r;
        }

        /// <summary>
        /// Zero counts as non-negative, so (0, 0) is quadrant 1, (-1, 0) is quadrant 2 and (0, -1)
        /// is quadrant 4; quadrant 4 is everything left over, p0 &gt;= 0 with p1 &lt; 0.
        /// </summary>
        private static int GetPlaneNumber(Double p0, Double p1)
        {
            if (p0 >= 0.0 && p1 >= 0.0)
                return 1;
            else if (p0 < 0.0 && p1 >= 0.0)
                return 2;
            else if (p0 < 0.0 && p1 < 0.0)
                return 3;
            return 4;
        }


        // Mint 0,0,0-ból odébb tolom a matrixot
        /// <summary>
        /// Transzformációs mátrix elmozgatásra
        /// </summary>        
        public static XDMatrix<Double> MoveBy(XDPoint d)
        {
            // Identity with d in the fourth column, so a point (x, y, z, 1) becomes (x + d.X, y +
            // d.Y, z + d.Z, 1); MoveBy((1, 2, 3)) takes the origin to (1, 2, 3).
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {1.0, 0.0, 0.0, d.X},
                           new XDVector<Double>(4) {0.0, 1.0, 0.0, d.Y},
                           new XDVector<Double>(4) {0.0, 0.0, 1.0, d.Z},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        public static XDMatrix<Double> ReflectionAboutXYPlane()
        {
            // Negates only z, which mirrors points through the plane z = 0; the YZ and XZ versions
            // below negate x and y in the same way.
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {1.0, 0.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 1.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, -1.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        public static XDMatrix<Double> ReflectionAboutYZPlane()
        {
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {-1.0, 0.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 1.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 1.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        public static XDMatrix<Double> ReflectionAboutXZPlane()
        {
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {1.0, 0.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, -1.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 1.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        /// <summary>
        /// A létrehozott mátrix az origóban áthalad
        /// </summary>        
        public static XDMatrix<Double> ReflectionAboutArbitraryPlane(Double cx, Double cy, Double cz)
        {
            // Householder form I - 2 n n^T, which is a reflection only when (cx, cy, cz) is a unit
            // normal of a plane through the origin; with (0, 0, 1) it equals
            // ReflectionAboutXYPlane.
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4)
                               {(1.0 - 2.0*Math.Pow(cx, 2.0)), (-2.0*cx*cy), (-2.0*cx*cz), 0},
                           new XDVector<Double>(4)
                               {(-2.0*cx*cy), (1.0 - 2.0*Math.Pow(cy, 2.0)), (-2.0*cy*cz), 0},
                           new XDVector<Double>(4)
                               {(-2.0*cz*cx), (-2.0*cy*cz), (1.0 - 2.0*Math.Pow(cz, 2.0)), 0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        /// <summary>
        ///  A három megadott pont segítségével megkísérlem definiálni milyent síkot áll elő.
        /// A síkra tükrözök arra ami megkaptam
        /// </summary>        
        public static XDMatrix<Double> ReflectionAboutArbitraryPlane(XDPoint p0, XDPoint p1, XDPoint p2)
        {
            // The two edge vectors from p0 span the plane; their cross product is its normal,
            // normalised because the Householder overload needs a unit vector.
            XDPoint v0 = p1 - p0;
            XDPoint v1 = p2 - p0;
            XDPoint v2 = v0.CrossProduct(v1); // Vetor szorzattal kiszámítom a merőleges a normális
            v2 = v2.GetNormal();

            // Read right to left: shift p0 to the origin, reflect through the parallel plane
            // there, then shift back, so the plane through the three points stays fixed.
            return MoveBy(p0)*ReflectionAboutArbitraryPlane(v2.Get(Axs.Name.X), v2.Get(Axs.Name.Y), v2.Get(Axs.Name.Z))
                   *MoveBy(-1.0*p0);
        }

        // Rotáció , hogy az x , y , z tengelyek stb..

        
        /// <summary>
        ///  Az X tengely körüli forgatás mátrixa
        /// </summary>
        private static XDMatrix<Double> RotateAroundXAxis(Double sinFi, Double cosFi)
        {
            // Right-handed rotation about X from a given sine and cosine: with sin 1 and cos 0 (90
            // degrees), the point (0, 1, 0) goes to (0, 0, 1).
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {1.0, 0.0, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, cosFi, -sinFi, 0.0},
                           new XDVector<Double>(4) {0.0, sinFi, cosFi, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1}
                       };
        }

        /// <summary>
        ///  Az Y tengely körüli forgatás mátrixa
        /// </summary>

        private static XDMatrix<Double> RotateAroundYAxis(Double sinFi, Double cosFi)
        {
            // The sine signs sit in the opposite corners to the X and Z matrices, which keeps the
            // turn right-handed: at 90 degrees the point (0, 0, 1) goes to (1, 0, 0).
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {cosFi, 0.0, sinFi, 0.0},
                           new XDVector<Double>(4) {0.0, 1.0, 0.0, 0.0},
                           new XDVector<Double>(4) {-sinFi, 0.0, cosFi, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        /// <summary>
        ///  A Z tengely körüli forgatás mátrixát
        /// </summary>
        private static XDMatrix<Double> RotateAroundZAxis(Double sinFi, Double cosFi)
        {
            // At 90 degrees the point (1, 0, 0) goes to (0, 1, 0), and z is left unchanged.
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4) {cosFi, -sinFi, 0.0, 0.0},
                           new XDVector<Double>(4) {sinFi, cosFi, 0.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 1.0, 0.0},
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        /// <summary>
        /// Az arbitrárius tengely körüli forgatás mátrixát
        /// </summary>


        private static XDMatrix<Double> RotateAroundArbitraryAxis(Double cx, Double cy, Double cz, Double cosFi, Double sinFi)
        {
            // Rodrigues rotation matrix about the axis (cx, cy, cz) through the origin; it needs a
            // unit axis. Unlike the three axis helpers, it takes cosFi before sinFi, and the
            // public caller passes them in that order.
            return new XDMatrix<Double>(4)
                       {
                           new XDVector<Double>(4)
                               {
                                   (cosFi + (Math.Pow(cx, 2)*(1 - cosFi))), (cx*cy*(1 - cosFi) - cz*sinFi),
                                   (cx*cz*(1 - cosFi) + cy*sinFi), 0
                               },
                           new XDVector<Double>(4)
                               {
                                   (cy*cx*(1 - cosFi) + cz*sinFi), (cosFi + (Math.Pow(cy, 2)*(1 - cosFi))),
                                   (cy*cz*(1 - cosFi) - cx*sinFi), 0
                               },
                           new XDVector<Double>(4)
                               {
                                   (cz*cx*(1 - cosFi) - cy*sinFi), (cz*cy*(1 - cosFi) + cx*sinFi),
                                   (cosFi + ((Math.Pow(cz, 2))*(1 - cosFi))), 0
                               },
                           new XDVector<Double>(4) {0.0, 0.0, 0.0, 1.0}
                       };
        }

        /// <summary>
        /// Ezek a public rotatációt végző metódusok
        /// </summary>
        public static XDMatrix<Double> RotateAroundXAxis(Rotation fi)
        {
            // fi.Value is taken as degrees and converted to radians before its sine and cosine are
            // passed to the private overload.
            return RotateAroundXAxis(Math.Sin(Math.PI/180.0*fi.Value), Math.Cos(Math.PI/180.0*fi.Value));
        }

        public static XDMatrix<Double> RotateAroundYAxis(Rotation fi)
        {
            return RotateAroundYAxis(Math.Sin(Math.PI/180.0*fi.Value), Math.Cos(Math.PI/180.0*fi.Value));
        }

        public static XDMatrix<Double> RotateAroundZAxis(Rotation fi)
        {
            return RotateAroundZAxis(Math.Sin(Math.PI/180.0*fi.Value), Math.Cos(Math.PI/180.0*fi.Value));
        }

        public static XDMatrix<Double> RotateAroundArbitraryAxis(XDPoint p0, XDPoint p1, Rotation fi)
        {
            // The axis runs from p0 to p1, which sets the sense of rotation; it is normalised
            // because the Rodrigues matrix needs unit length.
            XDPoint axisVector = p1 - p0;
            axisVector = axisVector.GetNormal();
            // As with the plane reflection, the outer MoveBy pair makes the axis pass through p0
            // instead of the origin.
            return MoveBy(p0)
                   *RotateAroundArbitraryAxis(axisVector.X, axisVector.Y, axisVector.Z, Math.Cos(Math.PI/180.0*fi.Value),
                                              Math.Sin(Math.PI/180.0*fi.Value)) * MoveBy(-1.0*p0);
        }

        public static XDMatrix<Double> RotateAboutArbitraryAxis(XDLine l, Rotation fi)
        {
            // Line end A is the point on the axis and the direction runs from A to B, so swapping
            // the ends reverses the turn.
            return RotateAroundArbitraryAxis(l.A, l.B, fi);
        }
    }

    /// <summary>
    /// A megjelenítési logikához létrehozzok egy argumentumosztályt ami az XDObject tárolására alkalmas.
    /// Ezt az osztályt a megpirányító ereményeknél felül fogom írni
    /// </summary>
    public class OzObjectTransformationArgs : OzTarnsformationArgs
    {
        public XDObject Obj;

        public OzObjectTransformationArgs(XDObject obj, XDMatrix<Double> transzformacio,
                                          XDMatrix<Double> eredoTranszformacio) : base(transzformacio, eredoTranszformacio)
        {
            Obj = obj;
        }
    }
}
