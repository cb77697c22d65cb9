/*
 * Compares floating-point numbers against fixed absolute tolerances: 1e-7 for float and 1e-10 for
 * double.
 */
using System;

namespace FenreLin.XMath
{
    /// <summary>
    /// Сравнение чисел с плавающей точкой с допуском
    /// </summary>
    public class XM
    {
        public static bool IsZero(float f)
        {
            return Math.Abs(f) < 1e-07f;
        }

        public static bool IsZero(double d)
        {
            return Math.Abs(d) < 1e-10;
        }

        public static bool IsEqual(float a, float b)
        {
            return Math.Abs(a - b) < 1e-07f;
        }

        public static bool IsEqual(double a, double b)
        {
            // The tolerance is absolute, not relative: 0.1 + 0.2 and 0.3 differ by about 5.6e-17
            // and count as equal, but 1e20 and 1e20 + 1e5 do not.
            return Math.Abs(a - b) < 1e-10;
        }

        public XM()
        {
        }
    }
}
