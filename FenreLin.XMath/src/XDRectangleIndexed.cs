/*
 * Maps each corner of a rectangle to an index, starting with 0–3 for A–D, and exposes the index
 * values as the list P.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenreLin.XMath
{
    public class XDRectangleIndexed : IIndexedShape
    {

        public List<int> P
        {
            get
            {
                return new List<int>(Points.Values);
            }
        }

        [JsonIgnore]
        public Dictionary<XDPoint, int> Points = new Dictionary<XDPoint, int>();

        [JsonIgnore]
        private XDRectangle rectangle;

        public XDRectangleIndexed(XDRectangle s)
        {
            rectangle = s;
            Points.Add(s.A, 0);
            Points.Add(s.B, 1);
            Points.Add(s.C, 2);
            Points.Add(s.D, 3);
            shape = s;
        }

        /// <summary>
        /// Lookups use the dictionary's key comparison on XDPoint; a point that isn't found is
        /// added, and otherwise its index is overwritten.
        /// </summary>
        public override void SetIndex(XDPoint point, int index)
        {
            if (!Points.ContainsKey(point))
            {
                Points.Add(point, index);
            }
            else
            {
                Points[point] = index;
            }
        }


        public override int GetIndex(XDPoint point)
        {
            return Points[point];
        }

        public override object Clone()
        {
            // The clone wraps a forked rectangle, so its indices restart at 0–3 and any values set
            // with SetIndex are not copied.
            return new XDRectangleIndexed(rectangle.Fork());
        }

        public XDRectangleIndexed Fork()
        {
            return (XDRectangleIndexed)Clone();
        }
    }
}
