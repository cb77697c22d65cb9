/*
 * Builds a square from three consecutive corners, deriving D by mirroring B across the line from A
 * to C.
 */
using Newtonsoft.Json;
using FenreLin.XMath;

namespace FenreLin.XMath
{
    public class XDSquare : XDRectangle
    {
        public XDSquare(XDPoint a, XDPoint b, XDPoint c) : base(a, b, c, b.Mirror(XDLine._(a, c)))
        {
        }

        public XDSquare(XDPoint a, XDPoint b, XDPoint c, XDPoint d) : base(a, b, c, d)
        {
        }
    }
}
