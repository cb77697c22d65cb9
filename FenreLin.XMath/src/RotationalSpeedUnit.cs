/*
 * Names rotational speed units and splits each one into a rotation unit and a time unit, so
 * callers can convert through RotationUnit and TimeUnit separately.
 */
namespace FenreLin.XMath
{
    /// <summary>
    /// Описывает единицу скорости
    /// </summary>
    public  class RotationalSpeedUnit :SpeedUnit
    {
        public enum Name
        {
            Hz,
            RPM,
            RadPerSec,
            DegPerSec
        }

        public const Name Default = Name.Hz;

        public Name Selected = Name.Hz;

        public static TimeUnit.Name getTimeUnitName(RotationalSpeedUnit.Name name)
        {
            switch (name)
            {
                case Name.Hz:
                    return TimeUnit.Name.Second;
                case Name.RadPerSec:
                    return TimeUnit.Name.Second;
                case Name.DegPerSec:
                    return TimeUnit.Name.Second;
                // RPM is the only unit measured per minute; it shares Turn with Hz, so the two
                // differ only in their time unit.
                case Name.RPM:
                    return TimeUnit.Name.Minute;
            }
            // Reached only for values outside the declared members, which a cast can produce;
            // these fall back to per second here and to Turn in getRotationUnitName.
            return TimeUnit.Name.Second;
        }
        public static RotationUnit.Name getRotationUnitName(RotationalSpeedUnit.Name name)
        {
            switch (name)
            {
                case Name.Hz:
                    return RotationUnit.Name.Turn;
                case Name.RadPerSec:
                    return RotationUnit.Name.Radian;
                case Name.DegPerSec:
                    return RotationUnit.Name.Degrees;
                case Name.RPM:
                    return RotationUnit.Name.Turn;
            }
            return RotationUnit.Name.Turn;
        }
        
    }
}
