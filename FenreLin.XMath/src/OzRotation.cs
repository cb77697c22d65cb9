/*
 * Represents an angle stored in degrees and converts other units into it through RotationUnit,
 * which measures everything in turns. Constructors and factories pass the unit to Set, which calls
 * RotationUnit.Convert to reach degrees; the To methods then derive turns and radians from that
 * stored value. Arithmetic operators build a new zero-degree Rotation and assign the combined
 * degree values, while Add changes the instance in place.
 */
using System;

using FenreLin.XMath;

namespace FenreLin.XMath
{
    /// <summary>Значение измерения угла приведенное к градусам</summary>
    public class Rotation
    {
        /// <summary>Вращение в градусах</summary>
        public double Value { get; private set; }

        /// <summary>Вращение </summary>
        public Rotation(double value, RotationUnit.Name unit)
        {
            Set(value, unit);
        }

        /// <summary>Установить вращение, заданное в указанных единицах измерения</summary>
        public void Set(double value, RotationUnit.Name unit)
        {
            // Example: Radian(Math.PI) first becomes π * 1/(2π) = 0.5 turn, then 0.5 / (1/360) =
            // 180 degrees.
            Value = RotationUnit.Convert(unit, RotationUnit.Name.Degrees, value);
        }

        /// <summary>Скопировать значение другого вращения</summary>
        public void Set(Rotation r)
        {
            Value = r.Value;
        }

        public bool IsNull
        {
            // Uses the double tolerance of XM.IsZero, so any magnitude below 1e-10 degrees counts
            // as no rotation.
            get { return XM.IsZero(Value); }
        }

        public static Rotation Degrees(double val)
        {
            return new Rotation(val, RotationUnit.Name.Degrees);
        }

        public static Rotation Radian(double val)
        {
            return new Rotation(val, RotationUnit.Name.Radian);
        }

        public static Rotation Turn(double val)
        {
            return new Rotation(val, RotationUnit.Name.Turn);
        }


        /// <summary>Конвертировать в полные витки </summary>
        public double ToTurn()
        {
            return (Value / 360);
        }

        /// <summary>Конвертировать в градусы </summary>
        public double ToDegrees()
        {
            return Value;
        }

        /// <summary>Конвертировать в радиан  </summary>
        public double ToRadian()
        {
            // Example: 90 degrees gives 90 / 360 * 2π = π/2.
            return (Value / 360) * 2 * Math.PI;
        }
        /// <summary>
        /// Суммарное вращение 
        /// </summary>
        public static Rotation operator +(Rotation x, Rotation y)
        {
            var temp=new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x.Value + y.Value;
            return temp;

        }
        /// <summary>
        /// Разность вращений 
        /// </summary>
        public static Rotation operator -(Rotation x, Rotation y)
        {
            var temp= new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x.Value - y.Value;
            return temp;
        }

        public static Rotation operator /(Rotation x, Rotation y)
        {
            var temp= new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x.Value / y.Value;
            // Divides the degree values and stores the ratio as a Rotation; dividing by a zero
            // rotation yields infinity or NaN under double arithmetic rather than an exception.
            return temp;
        }

        public static Rotation operator *(double x, Rotation y)
        {
            var temp= new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x * y.Value;
            return temp;
        }

        public static Rotation operator *(Rotation x, double y)
        {
            var temp = new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x.Value * y;
            return temp;
        }

        public static Rotation operator *(Rotation x, Rotation y)
        {
            var temp = new Rotation(0, RotationUnit.Name.Degrees);
            temp.Value = x.Value * y.Value;
            return temp;
        }


        public void Add(Rotation rot)
        {
            // Mutates this instance, unlike the operators, which return new objects.
            this.Value += rot.Value;
        }

        public static Rotation Zero
        {
            // Returns a new instance on each read, so calling Add on it cannot change other zero
            // values.
            get { return new Rotation(0, RotationUnit.Name.Degrees); }
        }

        public override String ToString()
        {
            // N2 formats with two decimals and the current culture's separators, so 1234.5 becomes
            // 1,234.50° under an English culture.
            return Value.ToString("N2") + "°";
        }
    }

    public class RotationUnit : Unit
    {
        public enum Name
        {
            Turn,
            Degrees,
            Radian,
            Step
        }

        /// <summary>
        /// Static and writable; each RotationUnit copies it into Selected when it is created.
        /// </summary>
        public static Name Default = Name.Turn;
        /// <summary> Вращение</summary>
        public Name Selected = Default;

        /// <summary>
        /// Each constant is the number of turns one unit holds: a degree is 1/360 turn and a radian
        /// is 1/(2π) turn.
        /// </summary>
        public const double Turn = 1;
        public const double Degrees = 1.0/360;
        public const double Radian = 1.0/2/Math.PI;


        public static double FromUnitName(Name unit)
        {
            switch (unit)
            {
                case Name.Turn: return RotationUnit.Turn;
                case Name.Degrees: return RotationUnit.Degrees;
                case Name.Radian: return RotationUnit.Radian;
                default: return 0;
            }
        }


        public static double Convert(RotationUnit.Name from, RotationUnit.Name to, double val)
        {
            // Returns the input untouched when the units match, which skips the round trip through
            // turns and its rounding.
            if (from == to) return val;

            double tmp = 0;
            switch (from)
            {
                case Name.Turn: tmp = val; break;
                case Name.Degrees: tmp = val * Degrees; break;
                case Name.Radian: tmp = val * Radian; break;
            }

            switch (to)
            {
                case Name.Turn: return tmp;
                case Name.Degrees: return (tmp / Degrees);
                case Name.Radian: return (tmp / Radian);
            }

            return 0.0;
        }
    }
}
