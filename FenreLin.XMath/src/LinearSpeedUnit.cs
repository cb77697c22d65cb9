/*
 * Describes linear speed units, splits each one into a distance unit and a time unit, and converts
 * speed values between the units through meters per second. GetDistanceUnitName and
 * GetTimeUnitName take a unit name apart. ConvertSpeed scales the given LinearSpeed's Value to
 * meters per second in its first switch and then rescales it to the target in the second.
 */
namespace FenreLin.XMath
{
    /// <summary>
    /// Єдиниця скорости
    /// </summary>
    public class LinearSpeedUnit :SpeedUnit
    {
        public enum Name 
        {
            MeterPerSec,
            MillimeterPerSec,
            MillimeterPerMin,
            InchPerSec,
            InchPerMin,
            StepPerSec
        }
        /// <summary>
        /// Default единицы скорости
        /// </summary>
        public const Name Default = Name.MeterPerSec;
        /// <summary>
        /// Selected единицы скорости
        /// </summary>
        public  Name Selected = Name.MeterPerSec;
        /// <summary>
        /// соединяет линейную скорость с единицами измерения времени
        /// </summary>
        public static TimeUnit.Name GetTimeUnitName(LinearSpeedUnit.Name name)
        {
            switch (name)
            {
                case Name.MeterPerSec: return TimeUnit.Name.Second;
                case Name.MillimeterPerSec: return TimeUnit.Name.Second;
                case Name.InchPerSec: return TimeUnit.Name.Second;
                // Only the two per-minute units map to Minute; every other listed unit, including
                // StepPerSec, is per second.
                case Name.MillimeterPerMin: return TimeUnit.Name.Minute;
                case Name.InchPerMin: return TimeUnit.Name.Minute;
                case Name.StepPerSec: return TimeUnit.Name.Second;
            }
            // Reached only for values outside the declared enum members, which C# allows through a
            // cast.
            return TimeUnit.Name.Second;
        }/// <summary>
         /// соединяет линейную скорость с единицами измерения растояния
         /// </summary>
        public static DistanceUnit.Name GetDistanceUnitName(LinearSpeedUnit.Name name)
        {
            switch (name)
            {
                // The Millimeter variants share one distance unit and so do the Inch variants;
                // within each pair only the time unit differs.
                case Name.MeterPerSec: return DistanceUnit.Name.Meter;
                case Name.MillimeterPerSec: return DistanceUnit.Name.Millimeter;
                case Name.InchPerSec: return DistanceUnit.Name.Inch;
                case Name.MillimeterPerMin: return DistanceUnit.Name.Millimeter;
                case Name.InchPerMin: return DistanceUnit.Name.Inch;
                case Name.StepPerSec: return DistanceUnit.Name.Step;
            }
            return DistanceUnit.Name.Meter;
        }

        /// <summary> переводит одну единицы измерения в другие</summary>
        public static double ConvertSpeed(LinearSpeedUnit.Name from,LinearSpeedUnit.Name to,LinearSpeed speed)
        {
            double tmp = 0;
             switch (from)
                {
                    // Per-minute units divide by TimeUnit.Minute as well as scaling the distance,
                    // so the result depends on how TimeUnit defines that constant.
                    case Name.InchPerMin: tmp = speed.Value * DistanceUnit.Inch / TimeUnit.Minute; break; 
                    case Name.InchPerSec: tmp = speed.Value * DistanceUnit.Inch; break;
                    case Name.MeterPerSec: tmp = speed.Value; break;
                    case Name.MillimeterPerMin: tmp = speed.Value * DistanceUnit.Millimeter/TimeUnit.Minute; break;
                    case Name.MillimeterPerSec: tmp = speed.Value * DistanceUnit.Millimeter; break;
                }
                
                 switch (to)
                  { 
                      // Reverses the first step: divide by the distance factor, and multiply by
                      // the minute factor for per-minute targets. Example: 2 InchPerSec gives 2 *
                      // 0.0254 = 0.0508 m/s, and as MillimeterPerSec that is 0.0508 / 0.001 =
                      // 50.8.
                      case Name.InchPerMin: return (tmp/DistanceUnit.Inch*TimeUnit.Minute); 
                      case Name.InchPerSec: return (tmp/DistanceUnit.Inch); 
                      case Name.MeterPerSec: return tmp;
                      case Name.MillimeterPerMin: return (tmp/DistanceUnit.Millimeter*TimeUnit.Minute);
                      case Name.MillimeterPerSec: return (tmp/DistanceUnit.Millimeter); 
                  }
                 return 0.0;
        }     									     
    }
}
