/*
 * Represents a time span stored in seconds. Set fills it from a value and a unit factor, and the
 * To methods read it back by dividing by fixed second counts. TimeUnit supplies the seconds per
 * unit through FromUnitName, and Convert changes between any two of its units by going through
 * seconds. Equality uses XM.IsEqual, while < and > compare the stored seconds directly.
 */
using System;

namespace FenreLin.XMath
{
    public class OzTime : Measurement
    {
        public OzTime()
        {
        }

        public OzTime(double value, TimeUnit.Name unit)
        {
            Set(value, unit);
        }

        public void Set(double value, TimeUnit.Name unit)
        {
            // The factor is the length of one unit in seconds, so 2 minutes stores 2 * 60 = 120; a
            // unit outside the enum gives factor 0 and stores 0.
            _val = value*TimeUnit.FromUnitName(unit);
        }

        public static OzTime Second(double val)
        {
            return new OzTime(val, TimeUnit.Name.Second);
        }

        public static OzTime Minute(double val)
        {
            return new OzTime(val, TimeUnit.Name.Minute);
        }


        public double ToSecond()
        {
            return Value;
        }

        public double ToMinute()
        {
            // The divisors are fixed second counts: 7200 seconds reads as 120 minutes, 2 hours, or
            // 1/12 of a day.
            return Value/TimeUnit.Minute;
        }

        public double ToHour()
        {
            return Value/3600.0;
        }

        public double ToDay()
        {
            return Value/(24*3600.0);
        }

        // operátorok túlterhelése
        public static OzTime operator /(OzTime x, double y)
        {
            // Starts from zero seconds and sets Value directly, so the quotient stays in seconds:
            // 90 s / 3 gives 30 s.
            OzTime rtn = new OzTime(0.0, TimeUnit.Name.Second);
            rtn.Value = x.Value/y;
            return rtn;
        }

        public static bool operator <(OzTime x, OzTime y)
        {
            return x.Value < y.Value;
        }

        public static bool operator >(OzTime x, OzTime y)
        {
            return x.Value > y.Value;
        }

        public static bool operator ==(OzTime x, OzTime y)
        {
            // Equality goes through XM.IsEqual rather than exact double comparison, and != is its
            // exact negation.
            return XM.IsEqual(x.Value, y.Value);
        }

        public static bool operator !=(OzTime x, OzTime y)
        {
            return !XM.IsEqual(x.Value, y.Value);
        }

        public OzTime Fork()
        {
            // Copies the seconds into a separate instance, so a later Set on one doesn't change
            // the other.
            OzTime cpy = new OzTime();
            cpy.Value = this.Value;
            return cpy;
        }

        public override string ToString()
        {
            return Value.ToString("N2") + "sec";
        }
    }

    #region Enumok

    /// <summary>
    /// Mennyi Mértékegységem van az Idő reprezentációhoz
    /// </summary>
    public class TimeUnit : Unit
    {
        /// <summary>
        /// Alap igségségi egység 1 második
        /// </summary>
        public const double Second = 1.0;

        /// <summary>
        /// Seconds per unit; FromUnitName and Convert both read these constants.
        /// </summary>
        public const double Minute = 60.0;
        public const double Millisecond = 0.001;

        public enum Name
        {
            Second,
            Minute,
            Millisecond
        }

        public Name Selected = Name.Second;
        public const Name Default = TimeUnit.Name.Second;

        /// <summary>
        /// Érték mértékegység mérete belső ősegységben
        /// </summary>
        public static double FromUnitName(TimeUnit.Name unit)
        {
            // visszatér egy double-al,
            // aminek értelmezése 1 TimeUnit.unit [SEC] értéknyi
            switch (unit)
            {
                case Name.Second:
                    return Second;
                case Name.Minute:
                    return Minute;
                case Name.Millisecond:
                    return Millisecond;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// mértékegységek közötti át váltás
        /// </summary>
        public static double Convert(TimeUnit.Name from, TimeUnit.Name to, double val)
        {
            // átmennek egy közös belső reprezentációba
            double valTmp = 0.0;
            // Both switches pass through seconds: 1500 ms becomes 1500 * 0.001 = 1.5 s, and a
            // Minute target then gives 1.5 / 60 = 0.025. An unknown source leaves the intermediate
            // at 0.0, and an unknown target sets it to 0.0.
            switch (from)
            {
                case Name.Second:
                    valTmp = val;
                    break;
                case Name.Minute:
                    valTmp = val*Minute;
                    break;
                case Name.Millisecond:
                    valTmp = val*Millisecond;
                    break;
            }
            // belső reprezentációból konvertálok a cél mértékegységre
            switch (to)
            {
                case Name.Second:
                    break;
                case Name.Minute:
                    valTmp = valTmp/Minute;
                    break;
                case Name.Millisecond:
                    valTmp = valTmp/Millisecond;
                    break;
                default:
                    valTmp = 0.0;
                    break;
            }
            return valTmp;
        }
    }

    #endregion Enumok
}
