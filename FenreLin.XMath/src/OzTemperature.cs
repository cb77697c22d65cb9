/*
 * Stores a temperature as a Celsius value in _val, converting other units on the way in through
 * TemperatureUnit.Convert, which routes every conversion through Celsius. The comparison, equality
 * and arithmetic operators all work on those Celsius values. Equality uses XM.IsEqual rather than
 * exact double comparison. The + and - operators build their result from the raw Celsius sum or
 * difference through the one-argument constructor, and the tolerance Equals is built on + and -
 * together with < and >.
 */
using System;

namespace FenreLin.XMath
{
    /// <summary>
    /// Hőmérséklet reprezentációra szolgáló érték típus
    /// </summary>
    public class OzTemperature : Measurement
    {
        /// <summary>
        /// Hands the value to the one-argument Set without a unit; the + and - operators create
        /// their results through this constructor.
        /// </summary>
        public OzTemperature(double val)
        {
            Set(val);
        }

        public OzTemperature(double val, TemperatureUnit.Name unit)
        {
            Set(val, unit);
        }

        /// <summary>
        /// Hőmérséklet Objektum beállításra alaklmas metódus
        /// </summary>
        /// <param name="val">Érték double-ben</param>
        /// <param name="unit">Mértékegység a TemeratureUnit-ból</param>
        public void Set(double val, TemperatureUnit.Name unit)
        {
            // mértékegység névből át kell váltsak celsiusra, ami belső tárolás amértékegysége
            _val = TemperatureUnit.Convert(unit, TemperatureUnit.Name.Celsius, val);
        }

        // operátorok túlterhelése

        // <
        public static bool operator <(OzTemperature a, OzTemperature b)
        {
            return a._val < b._val;
        }

        // >
        public static bool operator >(OzTemperature a, OzTemperature b)
        {
            return a._val > b._val;
        }

        // ==
        public static bool operator ==(OzTemperature a, OzTemperature b)
        {
            // The null checks cast to object so they don't call back into this operator; two nulls
            // compare equal and a single null compares unequal.
            if (((object) b == null))
            {
                return ((object) a == null);
            }
            if (((object) a == null))
            {
                return ((object) b == null);
            }
            return (XM.IsEqual(a._val, b._val));
        }

        // !=
        public static bool operator !=(OzTemperature a, OzTemperature b)
        {
            if (((object) b == null))
            {
                return ((object) a != null);
            }
            if (((object) a == null))
            {
                return ((object) b != null);
            }
            return !(XM.IsEqual(a._val, b._val));
        }

        // -
        public static OzTemperature operator -(OzTemperature a, OzTemperature b)
        {
            // Works on the stored Celsius values, so 30 degrees C minus 10 degrees C gives a new
            // instance holding 20.
            return new OzTemperature(a._val - b._val);
        }

        // +
        public static OzTemperature operator +(OzTemperature a, OzTemperature b)
        {
            return new OzTemperature(a._val + b._val);
        }


        /// <summary>
        /// True only when midPoint lies strictly inside (this - tolerance, this + tolerance); with
        /// this 20, tolerance 0.5 and midPoint 20.5, the test 20.5 &gt; 20.5 fails, so the boundary
        /// itself returns false.
        /// </summary>
        public bool Equals(OzTemperature midPoint, OzTemperature tolerance)
        {
            if (((this + tolerance) > midPoint && (this - tolerance) < midPoint))
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return _val + "\u00B0C";
        }
    }

    #region Enumok

    /// <summary>
    /// Annyi Unit, ahány Mértékegységem van meghatározva neki
    /// </summary>
    public class TemperatureUnit : Unit
    {
        public const double Celsius = 1.0;

        public enum Name
        {
            Celsius,
            Fahrenheit,
            Kelvin
        }

        public Name Selected = Name.Celsius;

        public const Name Default = TemperatureUnit.Name.Celsius;

        /// <summary>
        /// Mértékegységek közötti átváltás át váltás
        /// </summary>
        public static double Convert(TemperatureUnit.Name from, TemperatureUnit.Name to, double val)
        {
            // átmennek egy közös belső reprezentációba
            double valTmp = 0.0;

            // Both switches pass through Celsius: 212 F becomes (212 - 32) * 5 / 9 = 100, and a
            // Kelvin target then gives 100 + 273.15 = 373.15. A source outside the enum leaves the
            // intermediate at 0.0.
            switch (from)
            {
                case Name.Celsius:
                    valTmp = val;
                    break;
                case Name.Fahrenheit:
                    valTmp = (val - 32.0)*5.0/9.0;
                    break;
                case Name.Kelvin:
                    valTmp = val - 273.15;
                    break;
            }

            // belső reprezentációból konvertálok a cél mértékegységre
            switch (to)
            {
                case Name.Celsius:
                    return valTmp;
                case Name.Fahrenheit:
                    return valTmp*9.0/5.0 + 32.0;
                case Name.Kelvin:
                    return valTmp + 273.15;
                // A target outside the three names returns 0.0 instead of throwing.
                default:
                    return 0.0;
            }
        }
    }

    #endregion Enumok
}
