/*
 * A generic numeric vector that keeps its items in a backing array, with a separate Count of the
 * slots in use. Capacity is the array length and grows on Add. Arithmetic runs through dynamic, so
 * T's operators are resolved at run time rather than checked at compile time. Helpers convert
 * between XDPoint and double vectors, including a homogeneous form with a trailing 1 that
 * ToInHomogen folds back. Length, Normalize and IsNullVector scan the whole backing array, not
 * only the first Count items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace FenreLin.XMath
{
    public class XDVector<T> : ICollection<T>
    {
        /// <summary>
        /// One instance per closed type T; Normalize writes its warning here.
        /// </summary>
        private static OzLogSource XDVectorLogger = new OzLogSource("XDVectorLogger");
        #region PROPERTIES
            /// <summary>
            /// The array length is Capacity, and only the first Count slots hold items. Replacing
            /// the array through the setter leaves Count unchanged.
            /// </summary>
            public T[] Values { get; set; }
        #endregion
        #region CONSTRUCTOR
        /// <summary>
        /// Reserves m slots but leaves Count at zero, so the vector starts empty and Add fills from
        /// index 0 without reallocating until m items are present.
        /// </summary>
        public XDVector(int m) 
        {
            this.Values = new T[m];
        }
        public XDVector() : this(0) { }
        #endregion
        #region OPERATORS
            /// <summary>
            /// The collection initializer calls Add three times into the three reserved slots, so
            /// Count ends at 3 with no growth.
            /// </summary>
            public static XDVector<double> FromPoint(XDPoint a)
            {
                return new XDVector<double>(3)
                {
                    a.X, a.Y, a.Z
                };
            }

            public static XDPoint ToPoint(XDVector<double> v)
            {
                // Reads the first three array slots directly, so v needs a capacity of at least
                // three whatever its Count.
                return new XDPoint(v.Values[0], v.Values[1], v.Values[2]);
            }
            public XDPoint ToPoint()
            {
                // The dynamic casts let the XDPoint constructor overload be chosen at run time for
                // the actual T.
                return new XDPoint((dynamic)this.Values[0], (dynamic)this.Values[1], (dynamic)this.Values[2]);
            }
            public static T operator *(XDVector<T> a, XDVector<T> b)
            {
                if (a == null || b == null) { throw new ArgumentNullException(); }
                if (a.Count != b.Count) { throw new ArgumentException("The counts of a and b vectors are not equals."); }
                // Starting from default(T) makes two empty vectors give zero. For (1,2,3) and
                // (4,5,6) the loop adds 4, 10 and 18, giving 32.
                dynamic result = default(T);
                for (int i = 0; i < a.Count; i++)
                {
                    dynamic temp = a[i];
                    temp *= b[i];
                    result += temp;
                }
                return result;
            }
            public static XDVector<T> operator +(XDVector<T> a, XDVector<T> b)
            {
                // The result is written through Values, so Count is set afterwards; otherwise the
                // sum would look empty. b is read up to a.Count, so it needs at least that many
                // slots.
                XDVector<T> result = new XDVector<T>(a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    dynamic x = a[i];
                    dynamic y = b[i];
                    result.Values[i] = x + y;
                }
                result.Count = a.Count;
                return result;
            }
            public static XDVector<T> operator -(XDVector<T> a, XDVector<T> b)
            {
                // Same pattern as addition: fill slots directly, then set Count.
                XDVector<T> result = new XDVector<T>(a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    dynamic x = a[i];
                    dynamic y = b[i];
                    result.Values[i] = x - y;
                }
                result.Count = a.Count;
                return result;
            }
            public static XDVector<T> operator *(XDVector<T> a, double b)
            {
                // Each item is multiplied by b, so (1,2) times 2 gives (2,4). The next operator
                // accepts the scalar on the left.
                XDVector<T> result = new XDVector<T>(a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    dynamic x = a[i];
                    dynamic y = b;
                    result.Values[i] = x * y;
                }
                result.Count = a.Count;
                return result;
            }
            public static XDVector<T> operator *(double b, XDVector<T> a)
            {
                XDVector<T> result = new XDVector<T>(a.Count);
                for (int i = 0; i < a.Count; i++)
                {
                    dynamic x = a[i];
                    dynamic y = b;
                    result.Values[i] = x * y;
                }
                result.Count = a.Count;
                return result;
            }
            public static double GetLength(XDVector<double> vector)
            {
                // Slots past Count take part in the sum. For (3,4) the result is sqrt(9+16) = 5.
                double result = 0;
                foreach (var a in vector.Values)
                {
                    result += Math.Pow(a, 2);
                }
                return Math.Sqrt(result);
            }

            public double GetLength()
            {
                double result = 0;
                foreach (var a in Values)
                {
                    // dynamic lets Math.Pow take an item of any T that converts to double.
                    dynamic x = a;
                    result += Math.Pow(x, 2);
                }
                return Math.Sqrt(result);
            }

            /// <summary> Get angle between two vectors. (a*b=a.Length()*b.Length()*cos(angle)), angle is measured in degrees. </summary>
            public static Rotation GetAngle(XDVector<double> a, XDVector<double> b)
            {
                // A zero length would make the division below meaningless, so 0 degrees is
                // returned instead.
                if (a.IsNullVector() || b.IsNullVector())
                {
                    return new Rotation(0, RotationUnit.Name.Degrees);
                }

                // Uses the dot-product operator, which throws when the counts differ.
                double dot_product = a * b;

                // The product of lengths is divided unrounded and the ratio is kept within [-1, 1]. For
                // (1,0,0) and (0,1,0) the dot product is 0, so acos(0) gives 90 degrees.
                double length = GetLength(a) * GetLength(b);
                double degrees = (Math.Acos(Math.Max(-1.0, Math.Min(1.0, dot_product / length))) * 180 / Math.PI);
                return new Rotation(degrees, RotationUnit.Name.Degrees);
            }

            //https://en.wikipedia.org/wiki/Cross_product
            
            /// <summary> Get cross product of two vectors, a dimension of a and b vectors must be equals. </summary>
            /// <remarks>Result of cross product is normal to a and b vectors.</remarks>
            public static XDVector<T> CrossProduct(XDVector<T> a, XDVector<T> b)
            {
                // Only the first three items of each input are read, so longer vectors are treated
                // as 3D. For (1,0,0) and (0,1,0) the result is (0,0,1).
                XDVector<T> result = new XDVector<T>(3);
                dynamic a1 = a[0];
                dynamic a2 = a[1];
                dynamic a3 = a[2];

                dynamic b1 = b[0];
                dynamic b2 = b[1];
                dynamic b3 = b[2];
                result[0] = (a2 * b3) - (a3 * b2);//c1
                result[1] = (a3 * b1) - (a1 * b3);//c2
                result[2] = (a1 * b2) - (a2 * b1);//c3
                // The indexer writes bypass Add, so Count is set here.
                result.Count = 3;
                return result;
            }

            public void Normalize()
            {
                // After the loop the vector has length 1; (3,4) becomes (0.6,0.8).
                dynamic length = this.GetLength();
                if (length == 0)//Prevention of division by zero.
                {
                    OzLogger.Log(XDVectorLogger, LogLevel.Warning, "This vector can't be normalized, because it is null vector.");
                    return;
                }
                for (int i = 0; i < this.Values.Length; i++)
                {
                    this.Values[i] = this.Values[i] / length;
                }
            }
        #endregion
        #region GET SOME USEFUL VECTORS
        public static XDVector<double> GetVector(XDPoint p)
        {
            // Reserving p.Count slots means the Adds below never reallocate, and Count ends equal
            // to p.Count.
            XDVector<double> result = new XDVector<double>(p.Count);

            foreach (var a in p.Values)
            {
                result.Add(a.Value);
            }
            return result;
        }
        public static XDVector<double> GetHomogenVector(XDPoint p)
        {
            // The extra slot holds the homogeneous coordinate 1, so (x,y,z) becomes (x,y,z,1).
            XDVector<double> result = new XDVector<double>(p.Count + 1);
            foreach (var a in p.Values)
            {
                result.Add(a.Value);
            }
            result.Add(1);
            return result;
        }
        #endregion
        #region ICollection
            /// <summary>
            /// Smears the highest set bit into every lower bit, then adds one, so 6 becomes 8. An
            /// input of 0 gives 0, which Add replaces with 1.
            /// </summary>
            private static int UpperPowerOfTwo(int v)
            {
                // Decrementing first keeps exact powers of two unchanged, so 8 stays 8.
                v--;
                v |= v >> 1;
                v |= v >> 2;
                v |= v >> 4;
                v |= v >> 8;
                v |= v >> 16;
                v++;
                return v;
            }
            /// <summary>
            /// Indexes the backing array, so slots from Count to Capacity−1 can be read and written
            /// without changing Count.
            /// </summary>
            public T this[int i]
            {
                get { return this.Values[i]; }
                set { this.Values[i] = value; }
            }

            public IEnumerator<T> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return this.Values[i];
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            public void Add(T item)
            {
                // Growth doubles the capacity and rounds up to a power of two: capacity 3 becomes
                // 8, and capacity 0 becomes 1. Existing items are copied, so their indices stay
                // valid.
                if (this.Count + 1 > this.Capacity)
                {
                    T[] temp = new T[XDVector<T>.UpperPowerOfTwo(this.Capacity * 2) > 0 ? XDVector<T>.UpperPowerOfTwo(this.Capacity * 2) : 1];
                    Values.CopyTo(temp, 0);
                    Values = temp;
                }
                this.Values[this.Count] = item;
                this.Count++;
            }

            public void Clear()
            {
                // Used slots are reset to default(T), but the array is kept, so Capacity does not
                // shrink.
                for (int i = 0; i < Count; i++)
                {
                    this.Values[i] = default(T);//vyprazdni prvek
                }
                this.Count = 0;//vyprazdni pole
            }

            public bool Contains(T item)
            {
                // Take(Count) limits the search to items in use and skips reserved slots.
                return this.Values.Take(this.Count).Contains(item);
            }

            public void CopyTo(T[] array, int arrayIndex)
            {
                if (array == null)
                    throw new ArgumentNullException("array");
                if (arrayIndex < 0)
                    throw new ArgumentOutOfRangeException("arrayIndex");
                // The target needs room for all Count items starting at arrayIndex.
                if (this.Count > array.Length - arrayIndex)
                    throw new ArgumentException();
                for (int i = 0; i < this.Count; i++)
                    array[arrayIndex + i] = Values[i];
            }

            public bool Remove(T item)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // Only the first match is removed. Later items shift left by one, and the
                    // vacated last slot is reset so it holds no stale copy.
                    if (this.Values[i].Equals(item))
                    {
                        for (int j = i; j < this.Count - 1; j++)
                            this.Values[j] = this.Values[j + 1];
                        this.Values[this.Count - 1] = default(T);
                        this.Count--;
                        return true;
                    }
                }
                return false;
            }

            public int Count { get; private set; }
            public int Capacity { get { return this.Values.Length; } }
            public bool IsReadOnly { get; private set; }
        #endregion

        public void ToInHomogen()
        {
            // The last item is the homogeneous weight. A weight of 0 or 1 leaves the vector
            // unchanged. Otherwise the leading items are divided by it and it becomes 1, so
            // (4,6,2) becomes (2,3,1). Count must be at least one.
            dynamic a = Values[Count - 1];
            if (a == 0 || a == 1)
            {
                return;
            }

            for (int i = 0; i < Count - 1; i++)
            {
                Values[i] /= a;
            }
            dynamic b = 1;
            Values[Count - 1] = b;
        }

        public bool IsNullVector()
        {
            // Every array slot is compared, reserved ones included. A zero-length array satisfies
            // All and counts as a null vector.
            if (Values.All(value => value == (dynamic)0))
            {
                return true;
            }
            return false;
        }
    }
}
