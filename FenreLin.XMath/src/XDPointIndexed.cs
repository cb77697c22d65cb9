using System;
using Newtonsoft.Json;

namespace FenreLin.XMath
{
    /// <summary>
    /// Point referencing the point palette.
    /// </summary>
    public class XDPointIndexed : IIndexedShape
    {
        public int A;
        [JsonIgnore]
        public XDPoint p;

        public XDPointIndexed(XDPoint point, int index)
        {
            this.p = point;
            this.A = index;
            this.shape = point;
        }

        public override void SetIndex(XDPoint point, int index)
        {
            if (point == p) { A = index; }
        }

        public override int GetIndex(XDPoint point)
        {
            return A;
        }

        public override object Clone()
        {
            return new XDPointIndexed(p.Fork(), A);
        }
    }
}
