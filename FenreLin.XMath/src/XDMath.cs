/*
 * Holds the shared log source that point methods pass to OzLogger when reporting errors.
 */
using System;

namespace FenreLin.XMath
{
    public static class XDMath
    {
        public static OzLogSource LogSource = new OzLogSource("Math");
    }
}
