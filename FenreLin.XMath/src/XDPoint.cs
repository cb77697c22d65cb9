using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;
using System.Drawing;

namespace FenreLin.XMath
{
    /// <summary>
    /// A point is a sparse map from axis to value. An axis that was never set is absent from Values
    /// rather than zero, so the point has exactly the axes it has been given.
    /// </summary>
    public class XDPoint : IComparable, ICloneable, IShapeWithColor, IManagedItem
    {
        /// <summary>
        /// This is a situation specific variable, it defines how the point should be displayed when converted to string.
        /// You should set this up, if you expect the shape to be a normal point, and it will be used to communicate with the robot.
        /// If you have a plane for example, ignore this variable, it is useless for you.
        /// </summary>
        public string StringFormat = null;

        private Color _col = Color.Blue;

        private string _id = null;

        /// <summary>
        /// Rotating a clone 180 degrees about the line gives its mirror image through that line.
        /// The point this is called on is left unchanged.
        /// </summary>
        public XDPoint Mirror(XDLine axes)
        {
            XDPoint clone = (XDPoint)Clone();

            XDObject o = new XDObject();
            o.AddPoint(clone);
            o.Rotate(axes, Rotation.Degrees(180));

            return clone;
        }

        /// <summary>
        /// Operators, Scale and Add write to Values directly. Writing to it from outside bypasses
        /// OnPointUpdated.
        /// </summary>
        public Dictionary<Axs.Name, double> Values = new Dictionary<Axs.Name, double>();

        /// <summary>
        /// Constructor of point copy.
        /// </summary>
        /// <param name="cloneFrom"></param>
        public XDPoint(XDPoint cloneFrom)
        {
            // Takes the dictionary of a fresh clone, so this point never shares Values with
            // cloneFrom. Colour, ID and StringFormat are not carried over.
            this.Values = cloneFrom.Fork().Values;
        }

        /// <summary>
        /// Every listed axis starts at 0, and a repeated axis ends up as a single entry.
        /// </summary>
        public XDPoint(IEnumerable<Axs.Name> axes)
        {
            foreach (var item in axes)
            {
                this.Set(item, 0);
            }
        }

        public XDPoint(Axs.Name ax, double val)
        {
            Set(ax, val);
        }

        /// <summary>
        /// Entries are copied into this point's own dictionary, and the argument is not kept. A
        /// null dictionary throws.
        /// </summary>
        public XDPoint(Dictionary<Axs.Name, double> Axes)
        {
            Set(Axes);
        }

        public XDPoint(Axs.Name ax, Distance distance)
        {
            Set(ax, distance.Value);
        }

        public XDPoint(Dictionary<Axs.Name, Distance> Distances)
        {
            Set(Distances);
        }

        /// <summary>
        /// The positional constructors fill X, Y, Z, A, B, C in that order. Trailing axes that are
        /// not given stay absent, not zero.
        /// </summary>
        public XDPoint(double x, double y, double z, double a, double b, double c)
        {
            Set(Axs.Name.X, x);
            Set(Axs.Name.Y, y);
            Set(Axs.Name.Z, z);
            Set(Axs.Name.A, a);
            Set(Axs.Name.B, b);
            Set(Axs.Name.C, c);
        }

        public XDPoint(double x, double y, double z, double a, double b)
        {
            Set(Axs.Name.X, x);
            Set(Axs.Name.Y, y);
            Set(Axs.Name.Z, z);
            Set(Axs.Name.A, a);
            Set(Axs.Name.B, b);
        }

        public XDPoint(double x, double y, double z, double a)
        {
            Set(Axs.Name.X, x);
            Set(Axs.Name.Y, y);
            Set(Axs.Name.Z, z);
            Set(Axs.Name.A, a);
        }

        public XDPoint(double x, double y, double z)
        {
            Set(Axs.Name.X, x);
            Set(Axs.Name.Y, y);
            Set(Axs.Name.Z, z);
        }

        public XDPoint(double x, double y)
        {
            Set(Axs.Name.X, x);
            Set(Axs.Name.Y, y);
        }

        public XDPoint(double x)
        {
            Set(Axs.Name.X, x);
        }

        public XDPoint()
        {

        }


        /// <summary>
        /// Returns a new clone of a point with coordinates at the [0.0; 0.0; 0.0] point.
        /// Should always be a new instance and clone.
        /// </summary>
        public static XDPoint Origo
        {
            get
            {
                return new XDPoint(0, 0, 0);
            }
        }

        /// <summary>
        /// Returns a new clone of a point with coordinates at the [1; 0.0; 0.0] point.
        /// Should always be a new instance and clone.
        /// </summary>
        public static XDPoint X1
        {
            get
            {
                return new XDPoint(1, 0, 0);
            }
        }

        /// <summary>
        /// Returns a new clone of a point with coordinates at the [0.0; 1; 0.0] point.
        /// Should always be a new instance and clone.
        /// </summary>
        public static XDPoint Y1
        {
            get
            {
                return new XDPoint(0, 1, 0);
            }
        }

        /// <summary>
        /// Returns a new clone of a point with coordinates at the [0.0; 0.0; 1] point.
        /// Should always be a new instance and clone.
        /// </summary>
        public static XDPoint Z1
        {
            get
            {
                return new XDPoint(0, 0, 1);
            }
        }

        /// <summary>
        /// Reading a missing axis adds it with value 0 and fires no event. So any getter, including
        /// X to C, can grow Count, Axes, ToString output and GetNormal.
        /// </summary>
        public double Get(Axs.Name ax)
        {
            if (!Values.ContainsKey(ax))
            {
                Set(ax, 0);
            }
            return Values[ax];
        }

        /// <summary>
        /// Json skips the axis properties and serialises through Values only. The setters fire
        /// OnPointUpdated only when the stored value actually changes.
        /// </summary>
        [JsonIgnore]
        public double X
        {
            get
            {
                return Get(Axs.Name.X);
            }
            set
            {
                SetWithEvent(Axs.Name.X, value);
            }
        }
        [JsonIgnore]
        public double Y
        {
            get
            {
                return Get(Axs.Name.Y);
            }
            set
            {
                SetWithEvent(Axs.Name.Y, value);
            }
        }
        [JsonIgnore]
        public double Z
        {
            get
            {
                return Get(Axs.Name.Z);
            }
            set
            {
                SetWithEvent(Axs.Name.Z, value);
            }
        }
        [JsonIgnore]
        public double A
        {
            get
            {
                return Get(Axs.Name.A);
            }
            set
            {
                SetWithEvent(Axs.Name.A, value);
            }
        }
        [JsonIgnore]
        public double B
        {
            get
            {
                return Get(Axs.Name.B);
            }
            set
            {
                SetWithEvent(Axs.Name.B, value);
            }
        }
        [JsonIgnore]
        public double C
        {
            get
            {
                return Get(Axs.Name.C);
            }
            set
            {
                SetWithEvent(Axs.Name.C, value);
            }
        }

        /// <summary>
        /// Returns a subpoint of this point with only xyz values
        /// </summary>
        [JsonIgnore]
        public XDPoint XYZ
        {
            // The result always has exactly three axes. Any missing X, Y or Z is read as 0 and is
            // also added to this point.
            get
            {
                return new XDPoint(X, Y, Z);
            }
        }

        /// <summary>
        /// Returns a subpoint of this point with only the selected axes.
        /// </summary>
        /// <param name="axes"></param>
        /// <returns></returns>
        public XDPoint AxesValues(List<Axs.Name> axes)
        {
            // Reads Values directly rather than through Get, so a requested axis this point lacks
            // throws KeyNotFoundException.
            XDPoint result = new XDPoint(axes);
            foreach (var item in axes)
            {
                result.Set(item, Values[item]);
            }
            return result;
        }

        /// <summary>
        /// Returns a unit vector pointing in the direction of this point.
        /// </summary>
        /// <returns></returns>
        public XDPoint GetNormal()
        {
            // Divides every axis, not just X, Y and Z, by the length over all axes. For example
            // (3; 4) gives (0.6; 0.8). A zero-length point gives NaN on each axis, and an empty
            // point gives an empty result.
            var Result = new XDPoint();
            double mag = Values.Sum(kvp => kvp.Value * kvp.Value);
            mag = Math.Sqrt(mag);

            foreach (var item in Values)
            {
                Result.Values[item.Key] = item.Value / mag;
            }

            return Result;
        }

        /// <summary>
        /// Returns the 3d cross product of two vectors that should be in (X, Y, Z) format, ignores all other axes.
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public XDPoint CrossProduct(XDPoint b)
        {
            // Get adds any missing X, Y or Z as 0 on both operands. For example (1,0,0) x (0,1,0)
            // = (0,0,1).
            var Result = new XDPoint();
            Result.Set(Axs.Name.X, (this.Get(Axs.Name.Y) * b.Get(Axs.Name.Z)) - (this.Get(Axs.Name.Z) * b.Get(Axs.Name.Y)));
            Result.Set(Axs.Name.Y, (this.Get(Axs.Name.Z) * b.Get(Axs.Name.X)) - (this.Get(Axs.Name.X) * b.Get(Axs.Name.Z)));
            Result.Set(Axs.Name.Z, (this.Get(Axs.Name.X) * b.Get(Axs.Name.Y)) - (this.Get(Axs.Name.Y) * b.Get(Axs.Name.X)));

            return Result;
        }

        public override string ToString()
        {
            if(StringFormat == null)
            {
                // Values are listed in dictionary enumeration order, rounded to 4 decimals and
                // joined by "; ", for example "(1.2346; 0)". Number formatting follows the current
                // culture.
                var Result = new StringBuilder("(");
                bool first = true;
                foreach (var item in Values)
                {
                    if (!first)
                    {
                        Result.Append("; ");
                    }
                    Result.Append(Math.Round(item.Value, 4));
                    first = false;
                }
                Result.Append(")");
                return Result.ToString();
            }
            else
            {
                // The format receives six arguments as {0} to {5} in the order X, Y, Z, A, B, C.
                // Reading them adds any of those axes that are missing, with value 0.
                return String.Format(StringFormat, X, Y, Z, A, B, C);
            }
            
        }

        /// <summary>
        /// Returns a List with all of the axes defined in this point.
        /// </summary>
        [JsonIgnore]
        public List<Axs.Name> Axes
        {
            get
            {
                // The returned list is a copy, so editing it does not change the point's axes.
                List<Axs.Name> Result = new List<Axs.Name>();
                foreach (var item in Values.Keys)
                {
                    Result.Add(item);
                }
                return Result;
            }
        }


        /// <summary>
        /// Converts the value of this (Point Object) into a Distance Object. Assumes that the value this point carries is in Meters.
        /// </summary>
        /// <param name="ax"> The axis you are trying to convert. </param>
        /// <returns> The distance object representing the point value. </returns>
        public Distance ToDistance(Axs.Name ax)
        {
            // Throws KeyNotFoundException if the axis is not present.
            return Distance.Meter(Values[ax]);
        }

        /// <summary>
        /// Converts the this (Point Object) into a Dictionary of Axes. Assumes that the value this point carries is in Meters.
        /// </summary>
        /// <returns> The distance object representing the point value. </returns>
        public Dictionary<Axs.Name, Distance> ToDistance()
        {
            // The result is a new dictionary holding one meter Distance per axis.
            Dictionary<Axs.Name, Distance> Result = new Dictionary<Axs.Name, Distance>();
            foreach (var item in Values)
            {
                Result.Add(item.Key, Distance.Meter(item.Value));
            }
            return Result;
        }

        /// <summary>
        /// Converts the value of this (Point Object) into a Dictionary of Axes. Assumes that the value this point carries is in Meters.
        /// </summary>
        /// <returns> The distance object representing the point value. </returns>
        public Dictionary<Axs.Name, Distance> ConvertToDistance()
        {
            Dictionary<Axs.Name, Distance> Result = new Dictionary<Axs.Name, Distance>();
            foreach (var item in Values)
            {
                Result.Add(item.Key, new Distance(item.Value, DistanceUnit.Name.Meter));
            }
            return Result;
        }

        /// <summary>
        /// Set the value of an Axis if the value of the axis changes, doesn't call the update event. 
        /// </summary>
        /// <param name="ax"></param>
        /// <param name="value"></param>
        /// <returns>true - if the set value is different</returns>
        /// <returns>false - if the set value is the same</returns>
        public bool Set(Axs.Name ax, double value)
        {
            bool Changed = false;
            // A new axis always counts as a change, even with value 0. The comparison is exact, so
            // setting NaN always reports a change.
            if (!Values.ContainsKey(ax))
            {
                Values.Add(ax, value);
                Changed = true;
            }
            else
            {
                if (Values[ax] != value)
                {
                    Values[ax] = value;
                    Changed = true;
                }
            }
            return Changed;
        }

        /// <summary>
        /// Set the value of an Axis and calls the event if the value changes.
        /// </summary>
        /// <param name="ax"></param>
        /// <param name="value"></param>
        public void SetWithEvent(Axs.Name ax, double value)
        {
            if(Set(ax, value))
            {
                CallOnPointUpdated();
            }
        }

        /// <summary>
        /// Set the value of point to another value, only modifies Values that should be changed, fires update event on any value change.
        /// </summary>
        /// <param name="a"></param>
        public void Set(XDPoint a)
        {
            bool Changed = false;
            // Using |= rather than || makes every axis get set. A short-circuit would stop after
            // the first change. Axes absent from a are left untouched, and the event fires at most
            // once.
            foreach (var item in a.Values)
            {
                Changed |= Set(item.Key, item.Value);
            }

            if (Changed)
                CallOnPointUpdated();
        }

        /// <summary>
        /// Set the value of point to another value, only modifies Values that should be changed, fires update event on any value change.
        /// </summary>
        public void Set(Dictionary<Axs.Name, double> Axes)
        {
            bool Changed = false;
            foreach (var item in Axes)
            {
                Changed |= Set(item.Key, item.Value);
            }

            if (Changed)
                CallOnPointUpdated();
        }

        public void Set(Dictionary<Axs.Name, Distance> distances)
        {
            bool Changed = false;
            // Null is logged and ignored. An empty dictionary changes nothing and raises no event.
            if (distances == null)
            {
                OzLogger.Log(XDMath.LogSource, LogLevel.Error, "Are you sure you want to set this point's value with empty parameters?");
                return;
            }
            foreach (var item in distances)
            {
                Changed |= Set(item.Key, item.Value.Value);
            }

            if (Changed)
                CallOnPointUpdated();
        }

        public event EventHandler OnPointUpdated;
        public void CallOnPointUpdated()
        {
            // Invoking through a local copy means a concurrent unsubscribe cannot null the handler
            // between the check and the call.
            EventHandler handler = OnPointUpdated;
            handler?.Invoke(this, new EventArgs());
        }

        public void Set(double x, double y, double z, double a, double b, double c)
        {
            // The non-short-circuit | writes all six axes, where || would skip the rest after the
            // first change. The event fires at most once.
            if (Set(Axs.Name.X, x) |
               Set(Axs.Name.Y, y) |
               Set(Axs.Name.Z, z) |
               Set(Axs.Name.A, a) |
               Set(Axs.Name.B, b) |
               Set(Axs.Name.C, c))
            {
                CallOnPointUpdated();
            }
        }

        /// <summary>
        /// Adds a to this point axis by axis, in place. Axes found only in a are created from 0. A
        /// null a is ignored without logging. The event fires only for a nonzero addend, so adding
        /// 0 on a new axis creates it silently.
        /// </summary>
        public void Add(XDPoint a)
        {
            bool Changed = false;
            if (a == null)
                return;

            foreach (var item in a.Values)
            {
                if (!Values.ContainsKey(item.Key))
                {
                    Values.Add(item.Key, 0);
                }
                Values[item.Key] += item.Value;
                if (item.Value != 0)
                    Changed = true;
            }

            if (Changed)
                CallOnPointUpdated();
            
        }

        public void Add(Dictionary<Axs.Name, Distance> d)
        {
            bool Changed = false;

            if (d == null)
            {
                OzLogger.Log(XDMath.LogSource, LogLevel.Error, "Are you sure you want to add an empty distance list to this point? It does not make sense.");
                return;
            }

            foreach (var item in d)
            {
                if (!Values.ContainsKey(item.Key))
                {
                    Values.Add(item.Key, 0);
                }
                Values[item.Key] += item.Value.Value;
                if (item.Value.Value != 0)
                    Changed = true;
            }

            if (Changed)
                CallOnPointUpdated();

        }

        public void Scale(double scaleFactor)
        {
            bool Changed = false;
            // The keys are copied first because assigning Values[item] while enumerating
            // Values.Keys throws InvalidOperationException on .NET Framework 4.0.
            List<Axs.Name> axesClone = new List<Axs.Name>(Values.Keys);

            foreach (var item in axesClone)
            {
                double prevVal = Values[item];
                Values[item] = prevVal * scaleFactor;

                // No event fires when the factor is 1 or when every value is 0.
                if(scaleFactor != 1 && prevVal != 0)
                {
                    Changed = true;
                }
            }

            if (Changed)
                CallOnPointUpdated();
        }

        /// <summary>
        /// Sets the value of all Axes to the value provided.
        /// </summary>
        /// <param name="val"></param>
        public void Reset(double val)
        {
            bool Changed = false;
            foreach (var item in Values.ToList())
            {
                if(Values[item.Key] != val)
                    Changed = true;

                Values[item.Key] = val;
            }

            if (Changed)
                CallOnPointUpdated();
        }

        public object Clone()
        {
            // Only Values are copied. Colour, ID, StringFormat and event subscribers are not, so
            // the clone gets a new ID when it is first read.
            return new XDPoint(Values);
        }

        public XDPoint Fork()
        {
            return (XDPoint)Clone();
        }

        /// <summary>
        /// Compares two points, first by the X axis, then by the Y axis, then by the Z axis.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // obj must be an XDPoint holding X, Y and Z, since Values is read directly and a
            // missing axis throws.
            XDPoint b = obj as XDPoint;
            if (Values[Axs.Name.X].CompareTo(b.Values[Axs.Name.X]) != 0)
            {
                return Values[Axs.Name.X].CompareTo(b.Values[Axs.Name.X]);
            }
            else
            {
                if(Values[Axs.Name.Y].CompareTo(b.Values[Axs.Name.Y]) != 0)
                {
                    return Values[Axs.Name.Y].CompareTo(b.Values[Axs.Name.Y]);
                }
                else
                {
                    if (Values[Axs.Name.Z].CompareTo(b.Values[Axs.Name.Z]) != 0)
                    {
                        return Values[Axs.Name.Z].CompareTo(b.Values[Axs.Name.Z]);
                    }
                    else
                    {
                        return Values[Axs.Name.Y].CompareTo(b.Values[Axs.Name.Y]);
                    }
                }
            }
        }

        [JsonIgnore]
        public int Count
        {
            get
            {
                return Values.Count;
            }
        }

        public double VectorLength
        {
            get
            {
                // Uses only X, Y and Z, so (3, 4, 0) with A=10 gives 5. Missing axes read as 0 and
                // are added.
                double x = X * X;
                double y = Y * Y;
                double z = Z * Z;
                return Math.Sqrt(x + y + z);
            }
        }

        public double DistanceFrom(XDPoint a)
        {
            // The difference carries every axis, but VectorLength measures only X, Y and Z.
            return (a - this).VectorLength;
        }

        public List<XDPoint> GetPoints()
        {
            // Returns this instance itself, so moving the returned point moves this one.
            return new List<XDPoint>()
            {
                this
            };
        }

        public static XDPoint operator *(double scale, XDPoint p)
        {
            // The result has exactly p's axes, and p is left unchanged and raises no event.
            XDPoint result = new XDPoint();
            foreach (var item in p.Values)
            {
                result.Values[item.Key] = scale * p.Values[item.Key];
            }

            return result;
        }

        public static XDPoint operator +(XDPoint a, XDPoint b)
        {
            // A union of both axis sets, where an axis missing on one side counts as 0. For
            // example (X=1, Y=2) + (Z=5) gives X=1, Y=2, Z=5.
            XDPoint result = new XDPoint();
            foreach (var item in a.Values)
            {
                if(b.Values.ContainsKey(item.Key))
                {
                    result.Values[item.Key] = b.Values[item.Key] + item.Value;
                }
                else
                {
                    result.Values[item.Key] = item.Value;
                }
            }

            foreach (var item in b.Values)
            {
                if (!a.Values.ContainsKey(item.Key))
                    result.Values[item.Key] = b.Values[item.Key];
            }

            return result;
        }

        public static XDPoint operator -(XDPoint a, XDPoint b)
        {
            // Axes that appear only in b come out negated.
            return a + (-1 * b);
        }

        public static bool operator ==(XDPoint a, XDPoint b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            // Only a's axes are compared, and b must hold every one of them or
            // KeyNotFoundException is thrown.
            foreach (var item in a.Values)
            {
                if (item.Value != b.Values[item.Key])
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator !=(XDPoint a, XDPoint b)
        {
            return !(a == b);
        }

        public static XDPoint _(double x, double y, double z)
        {
            return new XDPoint(x, y, z);
        }


        public string ShapeName
        {
            get
            {
                return "Point";
            }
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
            return new XDPointIndexed(this, 0);
        }

        public string ID
        {
            get
            {
                // The ID is created on first read, so each instance and each clone gets its own
                // GUID.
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
