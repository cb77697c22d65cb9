/*
 * Tests for FenreLin.XMath covering STL parsing and writing, transformation matrices, indexed
 * faces, unit conversions and small geometry helpers. Sample files are found by climbing from the
 * test assembly's folder to the first folder that holds "examples". Coordinates are compared to
 * six decimals, and STL round trips are compared as sorted, rounded face keys so that point order
 * and float precision do not matter.
 */
using System;
using System.IO;
using System.Linq;
using FenreLin.XMath;
using Xunit;

public class FenreLinXMathTests
{
    static string Data(string name)
    {
        // Climbs one parent at a time. If no ancestor has "examples", GetDirectoryName finally
        // returns null and Path.Combine throws.
        string dir = Path.GetDirectoryName(typeof(FenreLinXMathTests).Assembly.Location);
        while (!Directory.Exists(Path.Combine(dir, "examples")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        return Path.Combine(dir, "examples", "Examples", "data", name);
    }

    static void Near(double x, double y, double z, XDPoint p)
    {
        Assert.Equal(x, p.X, 6);
        Assert.Equal(y, p.Y, 6);
        Assert.Equal(z, p.Z, 6);
    }

    // The faces as corner coordinates rounded to 4 decimals (binary STL holds floats)
    static string[] Faces(XDObject o)
    {
        // Adding 0.0 turns a rounded -0.0 into +0.0, so "F4" never prints "-0.0000" for one side
        // and "0.0000" for the other. Sorting makes the keys independent of face order.
        Func<XDPoint, string> key = p => string.Join(" ", new[] { p.X, p.Y, p.Z }.Select(v => (Math.Round(v, 4) + 0.0).ToString("F4")));
        return o.Faces.Select(f => key(o.Points[f.A]) + ", " + key(o.Points[f.B]) + ", " + key(o.Points[f.C])).OrderBy(k => k).ToArray();
    }

    // The asynchronous parse reports its result, an empty object when the path can't be opened
    [Theory]
    [InlineData("cube.stl", 12)]
    [InlineData(null, 0)]
    public void TryParseAsync_RaisesFileParsed(string file, int faces)
    {
        var parser = new StlParser();
        var parsed = new System.Collections.Concurrent.BlockingCollection<XDObject>();
        parser.FileParsed += (sender, e) => parsed.Add(e.ResultObject);
        // For the null path, the FileParsed event is still expected, carrying an empty object with
        // 0 faces.
        parser.TryParseAsync(file == null ? null : Data(file));
        XDObject obj;
        Assert.True(parsed.TryTake(out obj, 10000));
        Assert.Equal(faces, obj.Faces.Count);
    }

    // Text and binary STL read, transformed, written both ways and read back unchanged
    [Theory]
    [InlineData("cube.stl", 8, 12)]
    [InlineData("tetrahedron.stl", 4, 4)]
    public void Stl_ReadTransformWriteAndReadBack(string file, int points, int faces)
    {
        XDObject obj = new StlParser().TryParse(Data(file));
        // A cube has 8 points for 12 triangles, so corners shared by faces are stored once.
        Assert.Equal(points, obj.Points.Count);
        Assert.Equal(faces, obj.Faces.Count);
        obj.MoveBy(new XDPoint(10, 20, 30));
        obj.Rotate(Axs.Name.X, Rotation.Degrees(30));
        obj.MirrorInY();

        string dir = Path.Combine(Path.GetTempPath(), "xmath-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            // The two writers take their path and object arguments in opposite orders.
            StlParser.TextWrite(Path.Combine(dir, "t.stl"), obj);
            StlParser.BinaryWrite(obj, Path.Combine(dir, "b.stl"));
            foreach (string written in new[] { "t.stl", "b.stl" })
            {
                XDObject back = new StlParser().TryParse(Path.Combine(dir, written));
                Assert.Equal(points, back.Points.Count);
                Assert.Equal(Faces(obj), Faces(back));
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void TextStl_NumbersWithExponentsAreRead()
    {
        string file = Path.GetTempFileName();
        try
        {
            // The exponents come in E and e forms, with and without a sign.
            File.WriteAllText(file, "solid t\nfacet normal 0 0 1\nouter loop\nvertex 1.11E-16 1 0\nvertex 1.0e+01 0 0\nvertex 0 2.5E1 -3e-1\nendloop\nendfacet\nendsolid t\n");
            XDObject obj = new StlParser().TryParse(file);
            Assert.Equal(3, obj.Points.Count);
            XDTriangleFaceIndexed f = Assert.Single(obj.Faces);
            Near(1.11E-16, 1, 0, obj.Points[f.A]);
            Near(10, 0, 0, obj.Points[f.B]);
            Near(0, 25, -0.3, obj.Points[f.C]);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void MatrixProduct_RightmostFactorActsFirst()
    {
        XDObject obj = new XDObject();
        XDPoint p = new XDPoint(1, 0, 0);
        obj.AddPoint(p);
        // The rightmost factor acts first: (1,0,0) rotated 90° about Z gives (0,1,0), then the
        // move gives (5,1,0). ApplyTransformation changes the same point instance p.
        obj.ApplyTransformation(XDTransform.MoveBy(new XDPoint(5, 0, 0)) * XDTransform.RotateAroundZAxis(Rotation.Degrees(90)));
        Near(5, 1, 0, p);
        // Now the move comes first: (5,1,0) becomes (10,1,0), and the 90° rotation then gives
        // (-1,10,0). The 4×4 identity leaves p unchanged.
        obj.ApplyTransformation(XDTransform.RotateAroundZAxis(Rotation.Degrees(90)) * XDTransform.MoveBy(new XDPoint(5, 0, 0)));
        Near(-1, 10, 0, p);
        obj.ApplyTransformation(XDMatrix<double>.getIdentityMatrix(4));
        Near(-1, 10, 0, p);
    }

    [Fact]
    public void GetLocation_GivesOffsetTurnAndScaleOfAMatrix()
    {
        // The move is read back as the position (1,2,3) and the rotation as 30° about Z. The X and
        // Y rotations are reported as IsNull rather than zero.
        XDLocation loc = XDTransform.GetLocation(XDTransform.MoveBy(new XDPoint(1, 2, 3)) * XDTransform.RotateAroundZAxis(Rotation.Degrees(30)));
        Near(1, 2, 3, loc.Position);
        Assert.Equal(1.0, loc.ScaleFactor, 6);
        Assert.Equal(30.0, loc.Rotations.RotateAroundZ.Value, 4);
        Assert.True(loc.Rotations.RotateAroundX.IsNull && loc.Rotations.RotateAroundY.IsNull);
    }

    [Fact]
    public void AddFace_StoresTheFaceWithItsRightHandNormal()
    {
        XDObject obj = new XDObject();
        obj.AddFace(new XDPoint(0, 0, 0), new XDPoint(2, 0, 0), new XDPoint(0, 2, 0));
        XDTriangleFaceIndexed f = Assert.Single(obj.Faces);
        Assert.Equal(3, obj.Points.Count);
        // The normal is the cross product (B−A)×(C−A) = (2,0,0)×(0,2,0) = (0,0,4), left
        // unnormalised. A line along Z is therefore at 90° to the face's plane.
        Near(0, 0, 4, f.N);
        Assert.Equal(90.0, new XDLine(new XDPoint(0, 0, 0), new XDPoint(0, 0, 1)).AngleFromPlain(new XDPlain(obj.Points[0], obj.Points[1], obj.Points[2])).Value, 6);

        // The points stay in insertion order, not sorted as the STL parser leaves them, and a
        // face given by points is still found by their coordinates
        obj.AddFaces(new XDTriangleFace(new XDPoint(0, 2, 0), new XDPoint(2, 0, 0), new XDPoint(0, 0, 0), new XDPoint(0, 0, -4)));
        // The three corners already exist at indices 0, 1 and 2, so the reversed face reuses them
        // as 2, 1, 0 instead of adding points.
        Assert.Equal(new[] { 2, 1, 0 }, new[] { obj.Faces[1].A, obj.Faces[1].B, obj.Faces[1].C });
    }

    [Fact]
    public void Units_ConvertBetweenTheirUnits()
    {
        // Worked values: 60 mm/min is 1 mm/s, and 1 in/s is 25.4 × 60 = 1524 mm/min.
        Assert.Equal(1.0, LinearSpeedUnit.ConvertSpeed(LinearSpeedUnit.Name.MillimeterPerMin, LinearSpeedUnit.Name.MillimeterPerSec, new LinearSpeed { Value = 60 }), 9);
        Assert.Equal(1524.0, LinearSpeedUnit.ConvertSpeed(LinearSpeedUnit.Name.InchPerSec, LinearSpeedUnit.Name.MillimeterPerMin, new LinearSpeed { Value = 1 }), 9);
        Assert.Equal(25.4, DistanceUnit.Convert(DistanceUnit.Name.Inch, DistanceUnit.Name.Millimeter, 1), 9);
        // Half a turn is 180°, 100 °C is 212 °F, and 1.5 min is 90 s.
        Assert.Equal(180.0, RotationUnit.Convert(RotationUnit.Name.Turn, RotationUnit.Name.Degrees, 0.5), 9);
        Assert.Equal(212.0, TemperatureUnit.Convert(TemperatureUnit.Name.Celsius, TemperatureUnit.Name.Fahrenheit, 100), 9);
        Assert.Equal(90.0, TimeUnit.Convert(TimeUnit.Name.Minute, TimeUnit.Name.Second, 1.5), 9);
        // 120 RPM has a Value of 2, so the stored value is in revolutions per second.
        Assert.Equal(2.0, new RotationalSpeed(120, RotationalSpeedUnit.Name.RPM).Value, 9);
    }

    [Fact]
    public void PointResetAndRectangleFork_Work()
    {
        XDPoint p = new XDPoint(1, 2, 3);
        // Reset sets all three coordinates to the one value.
        p.Reset(7);
        Near(7, 7, 7, p);
        // Fork on the indexed rectangle returns a new instance. Clone on the tilted rectangle
        // keeps its corners, checked at B and D.
        XDRectangleIndexed r = (XDRectangleIndexed)new XDRectangle(new XDPoint(0, 0, 0), new XDPoint(1, 0, 0), new XDPoint(1, 1, 0), new XDPoint(0, 1, 0)).ConvertToIndexed();
        Assert.NotSame(r, r.Fork());
        XDRectangle tilted = (XDRectangle)new XDRectangle(new XDPoint(0, 0, 1), new XDPoint(1, 0, 2), new XDPoint(1, 1, 2), new XDPoint(0, 1, 1)).Clone();
        Near(1, 0, 2, tilted.B);
        Near(0, 1, 1, tilted.D);
    }
}
