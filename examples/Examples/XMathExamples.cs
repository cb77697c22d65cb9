using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FenreLin.XMath;

namespace Examples
{
	/// <summary>
	/// FenreLin.XMath: STL files through the object transforms, and the unit converters.
	/// </summary>
	static class XMathExamples
	{
		/// <summary>
		/// stl FILE.stl...: each file (text or binary) is read, moved by (10,20,30), turned 90 degrees
		/// about Z around its centre and mirrored in X, then written as NAME.text.stl and
		/// NAME.binary.stl (in the current folder); both are read back and compared with the moved
		/// object.
		/// </summary>
		public static int Stl(string[] args)
		{
			int failed = 0;
			for (int i = 1; i < args.Length; i++)
			{
				string name = Path.GetFileNameWithoutExtension(args[i]);
				if (!File.Exists(args[i]))
				{
					Console.WriteLine(args[i] + ": no such file");
					failed++;
					continue;
				}
				XDObject obj = new StlParser().TryParse(args[i]);
				Console.WriteLine(args[i] + " (" + (IsText(args[i]) ? "text" : "binary") + "): " + obj.Points.Count + " points, " + obj.Faces.Count + " faces");
				obj.MoveBy(new XDPoint(10, 20, 30));
				obj.Rotate(Axs.Name.Z, Rotation.Degrees(90));
				obj.MirrorInX();
				Console.WriteLine("  moved, turned and mirrored: centre " + obj.GetCenter());

				StlParser.TextWrite(name + ".text.stl", obj);
				StlParser.BinaryWrite(obj, name + ".binary.stl");
				foreach (string written in new[] { name + ".text.stl", name + ".binary.stl" })
				{
					XDObject back = new StlParser().TryParse(written);
					bool same = Same(obj, back);
					Console.WriteLine("  " + written + ": " + back.Points.Count + " points, " + back.Faces.Count + " faces, " + (same ? "the same points and faces" : "differs"));
					if (!same) failed++;
				}
			}
			return failed == 0 ? 0 : 1;
		}

		static bool IsText(string file)
		{
			byte[] head = File.ReadAllBytes(file).Take(5).ToArray();
			return Encoding.ASCII.GetString(head) == "solid";
		}

		// Points rounded to 4 decimals (binary STL holds floats)
		static string Key(XDPoint p)
		{
			return string.Join(" ", new[] { p.X, p.Y, p.Z }.Select(v => (Math.Round(v, 4) + 0.0).ToString("F4")));
		}

		public static bool Same(XDObject a, XDObject b)
		{
			Func<XDObject, IEnumerable<string>> points = o => o.Points.Select(Key).Distinct().OrderBy(k => k);
			Func<XDObject, IEnumerable<string>> faces = o => o.Faces.Select(f => Key(o.Points[f.A]) + ", " + Key(o.Points[f.B]) + ", " + Key(o.Points[f.C])).OrderBy(k => k);
			return points(a).SequenceEqual(points(b)) && faces(a).SequenceEqual(faces(b));
		}

		/// <summary>
		/// units [VALUE FROM TO]: converts VALUE between two units of one kind (distance, rotation,
		/// time, temperature, linear or rotational speed), e.g. "units 60 MillimeterPerMin
		/// MillimeterPerSec"; without arguments a conversion of each kind is shown.
		/// </summary>
		public static int Units(string[] args)
		{
			string[][] conversions = args.Length >= 4
				? new[] { new[] { args[1], args[2], args[3] } }
				: new[]
				{
					new[] { "1", "Inch", "Millimeter" },
					new[] { "60", "MillimeterPerMin", "MillimeterPerSec" },
					new[] { "1", "InchPerSec", "MillimeterPerMin" },
					new[] { "0.5", "Turn", "Degrees" },
					new[] { "90", "Degrees", "Radian" },
					new[] { "100", "Celsius", "Fahrenheit" },
					new[] { "0", "Celsius", "Kelvin" },
					new[] { "1.5", "Minute", "Second" },
					new[] { "250", "Millisecond", "Second" },
					new[] { "120", "RPM", "Hz" },
					new[] { "1", "Hz", "DegPerSec" }
				};
			foreach (string[] c in conversions)
			{
				double value = double.Parse(c[0], System.Globalization.CultureInfo.InvariantCulture);
				double? result = Convert(value, c[1], c[2]);
				if (result == null)
				{
					Console.WriteLine(c[1] + " and " + c[2] + " are not units of one kind");
					return 1;
				}
				Console.WriteLine(c[0] + " " + c[1] + " = " + result.Value.ToString("G6", System.Globalization.CultureInfo.InvariantCulture) + " " + c[2]);
			}
			return 0;
		}

		static bool Units<T>(string from, string to, out T f, out T t) where T : struct
		{
			bool ok = Enum.TryParse(from, out f);
			return Enum.TryParse(to, out t) && ok && Enum.IsDefined(typeof(T), f) && Enum.IsDefined(typeof(T), t);
		}

		public static double? Convert(double value, string from, string to)
		{
			DistanceUnit.Name df, dt;
			RotationUnit.Name rf, rt;
			TimeUnit.Name tf, tt;
			TemperatureUnit.Name cf, ct;
			LinearSpeedUnit.Name lf, lt;
			RotationalSpeedUnit.Name sf, st;
			if (Units(from, to, out df, out dt)) return DistanceUnit.Convert(df, dt, value);
			if (Units(from, to, out rf, out rt)) return RotationUnit.Convert(rf, rt, value);
			if (Units(from, to, out tf, out tt)) return TimeUnit.Convert(tf, tt, value);
			if (Units(from, to, out cf, out ct)) return TemperatureUnit.Convert(cf, ct, value);
			if (Units(from, to, out lf, out lt)) return LinearSpeedUnit.ConvertSpeed(lf, lt, new LinearSpeed { Value = value });
			// A rotational speed is held in turns a second
			if (Units(from, to, out sf, out st)) return new RotationalSpeed(value, sf).Value / new RotationalSpeed(1, st).Value;
			return null;
		}
	}
}
