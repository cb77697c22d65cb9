/*
 * Maps the DistanceUnit.Name values to meters-per-unit factors and converts values between units
 * by going through meters. FromUnitName supplies the factor that Distance.Set multiplies by.
 * Convert first scales the input to meters and then divides by the target unit's factor.
 */
using System;

using System.Linq;

namespace FenreLin.XMath
{
    public class DistanceUnit : Unit
    {
        public enum Name : int
        {
            Meter,
            Centimeter,
            Millimeter,
            Inch,
            Step
        }

        /// <summary>
        /// Static and writable; Selected copies its value when an instance is created, so later
        /// changes to Default leave existing instances unchanged.
        /// </summary>
        static public Name Default = Name.Millimeter;

        public Name Selected = Default;

        /// <summary>
        /// Each constant is the number of meters that one unit holds.
        /// </summary>
        public const double Meter = 1;
        public const double Millimeter = 0.001;
        public const double Centimeter = 0.01;
        public const double Inch = 0.0254;


        public static double FromUnitName(Name unit)
        {
            switch (unit)
            {
                case Name.Meter: return DistanceUnit.Meter;
                case Name.Millimeter: return DistanceUnit.Millimeter;
                case Name.Centimeter: return DistanceUnit.Centimeter;
                case Name.Inch: return DistanceUnit.Inch;
                default: return 0.0;
            }
        }


        /// <summary>
        /// Example: 2 Inch to Centimeter gives 2 * 0.0254 = 0.0508 m, then 0.0508 / 0.01 = 5.08.
        /// </summary>
        public static double Convert(DistanceUnit.Name from, DistanceUnit.Name to, double val)
        {
            double tmp = 0;
            switch (from)
            {
                case Name.Meter: tmp = val; break;
                case Name.Millimeter: tmp = val * DistanceUnit.Millimeter; break;
                case Name.Centimeter: tmp = val * DistanceUnit.Centimeter; break;
                case Name.Inch: tmp = val * DistanceUnit.Inch; break;
                case Name.Step:
                    tmp = val;
                    break;
            }

            switch (to)
            {
                case Name.Meter: return tmp;
                case Name.Millimeter: return (tmp / DistanceUnit.Millimeter);
                case Name.Centimeter: return (tmp / DistanceUnit.Centimeter);
                case Name.Inch: return (tmp / DistanceUnit.Inch);
            }

            return 0.0;
        }
    }
    

   
}
