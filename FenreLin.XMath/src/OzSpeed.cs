/*
 * Adds value comparisons to Measurement for speeds, and provides SpeedPwm, which is built from a
 * raw value and starts out specified.
 */
using FenreLin.XMath;

namespace FenreLin.XMath
{ 
    public class Speed : Measurement
    {
        
        public static bool operator <(Speed x, Speed y)
        {
            return x.Value < y.Value;
        }

        public static bool operator >(Speed x, Speed y)
        {
            return x.Value > y.Value;
        }
    }
    /// <summary>
    /// Скорость инкремента
    /// </summary>
    public class SpeedPwm:Speed
    {
        public SpeedPwm(double val)
        {
            // Writes the field and the state directly, which matches what the Value setter does.
            _val = val;
            State = Status.Specified;
        }
    }
}
