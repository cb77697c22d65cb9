/*
 * Holds a length as a double in meters, inherited from Measurement, and builds it from several
 * units through the factor table in DistanceUnit. The constructor and the unit factories go
 * through Set, which multiplies by the unit's meters-per-unit factor, so every later read,
 * comparison and arithmetic step works on meters. Arithmetic operators create a fresh zero-meter
 * Distance and then assign through the Value property, so their results are marked Specified,
 * while constructed values keep the Unspecified state from Measurement.
 */
using System;

using System.Collections.Generic;
using FenreLin.XMath;

namespace FenreLin.XMath
{
    public class Distance : Measurement
    {
        public Distance(double value, DistanceUnit.Name unit)
        {
            // Set writes _val directly and bypasses the Value setter, so State stays Unspecified
            // after construction.
            Set(value, unit);
           
        }

        /// <summary> Прямой конструктор без нормализации из других единиц .
        /// При создании предполагаем что разница равна 0.
        /// </summary>
        public static Distance Meter(double val)
        {
            return new Distance(val,DistanceUnit.Name.Meter);
        }

        public static Distance Centimeter(double val)
        {
            // Divides by hand and passes Meter, so Centimeter(150) gives 1.5 m, the same as
            // cm(150), which goes through the 0.01 factor instead.
            return new Distance((val / 100), DistanceUnit.Name.Meter);
        }

        public static Distance Millimeter(double val)
        {
            return new Distance((val / 1000), DistanceUnit.Name.Meter);
        }

        /// <summary> Получить текущее значение расстояния в мм </summary>
        public double ToMillimeter()
        {
            // Value is in meters, so 0.25 m reads back as 250.
            return Value * 1000;
        }

        /// <summary> Получить текущее значение расстояния в Meter </summary>
        public double ToMeter()
        {
            return Value;
        }
        /// <summary> Получить текущее значение расстояния в cm </summary>
        public double ToCentiMeter()
        {
            return Value * 100;
        }

        public void Set(double value, DistanceUnit.Name unit)
        {
            _val = value * DistanceUnit.FromUnitName(unit);
        }

        /// <summary> Конвертировать к измереню другой единицы, взятой из UnitName </summary>
        public double ConvertTo(DistanceUnit.Name unitName)
        {
            // Always converts from meters because _val is kept in meters; for example 0.5 m to
            // Millimeter gives 0.5 / 0.001 = 500.
            return DistanceUnit.Convert(DistanceUnit.Name.Meter, unitName, _val);
        }

        public override string ToString()
        {
            // Rounds the millimeter value to four decimals, so 0.0123456 m prints as 12.3456mm;
            // the number uses the current culture's decimal separator.
            return (Math.Round( _val * 1000,4)).ToString() + "mm";
        }

        public static bool operator <(Distance x, Distance y)
        {
            // Compares meter values; a null operand throws NullReferenceException.
            return x.Value < y.Value;
        }

        public static bool operator >(Distance x, Distance y)
        {
            return x.Value > y.Value;
        }
        public static Distance operator +(Distance x, Distance y)
        {
            var dis = new Distance(0, DistanceUnit.Name.Meter);
            dis.Value = x.Value + y.Value;
            return dis;
        }

        public static Distance operator +(Distance x, double y)
        {
            var dis = new Distance(0, DistanceUnit.Name.Meter);
            dis.Value = (x.Value + y);
            return dis;
        }
        public static Distance operator -(Distance x, Distance y)
        {
            var dis = new Distance(0, DistanceUnit.Name.Meter);
            dis.Value = x.Value - y.Value;
            return dis;
        }

        public static Distance operator -(Distance x, double y)
        {
            var dis = new Distance(0, DistanceUnit.Name.Meter);
            dis.Value = (x.Value - y);
            return dis;
        }

        public static Distance operator *(Distance x, Distance y)
        {
            var temp = new Distance(0, DistanceUnit.Name.Meter);
            // Multiplies the two meter values, so 2 m * 3 m gives a Distance whose value is 6.
            temp.Value = x.Value * y.Value;
            return temp;
        }

        public static Distance operator *(Distance x, double y)
        {
            var temp = new Distance(0, DistanceUnit.Name.Meter);
            temp.Value = x.Value * y;
            return temp;
        }
        public static Distance operator *(double x, Distance y)
        {
            var temp = new Distance(0, DistanceUnit.Name.Meter);
            temp.Value = (y.Value * x);
            return temp;
        }

        public static Distance mm(double x)
        {
            return new Distance(x, DistanceUnit.Name.Millimeter);
        }
        public static Distance m(double x)
        {
            return new Distance(x, DistanceUnit.Name.Meter);
        }
        public static Distance cm(double x)
        {
            return new Distance(x, DistanceUnit.Name.Centimeter);
        }

        public static Distance Zero
        {
            get { return new Distance(0, DistanceUnit.Name.Meter); }
        }

        /// <summary> Сумма квадратов осей, приведенных линейным единицам измерения </summary>
        public static Distance FromAxisValues(Dictionary<Axs.Name, Distance> d)
        {
            double sumOfSquares = 0;
            // Returns the Euclidean length of the axis components: X 3 m and Y 4 m give sqrt(9 +
            // 16) = 5 m, and an empty dictionary gives 0.
            foreach (var value in d.Values)
            {
                double val = value.Value;
                sumOfSquares = sumOfSquares + (val * val);
            }
            return Distance.Meter(Math.Sqrt(sumOfSquares));
        }
    }
}
