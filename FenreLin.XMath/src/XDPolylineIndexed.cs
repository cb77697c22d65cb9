/*
 * Keeps an integer index for each point instance of a polyline, starting from the point's position
 * in the polyline and changeable later through SetIndex. GetIndex reads an index back and P lists
 * them all.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenreLin.XMath
{
    public class XDPolylineIndexed : IIndexedShape
    {

        public List<int> P
        {
            get
            {
                // Builds a fresh list on each read, with the indices in dictionary enumeration
                // order.
                return new List<int>(Points.Values);
            }
        }

        [JsonIgnore]
        public Dictionary<XDPoint, int> Points = new Dictionary<XDPoint, int>();

        [JsonIgnore]
        private XDPolyline polyline;

        /// <summary>
        /// Each point gets its position in s.Points as its index. Keys match by instance, so the
        /// same instance appearing twice makes Add throw ArgumentException.
        /// </summary>
        public XDPolylineIndexed(XDPolyline s)
        {
            polyline = s;
            int i = 0;
            foreach (var item in s.Points)
            {
                Points.Add(item, i++);
            }
            shape = s;
        }

        public override void SetIndex(XDPoint point, int index)
        {
            // A point not yet present is added, so the map can hold points that are not in the
            // polyline.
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
            // A point that was never indexed throws KeyNotFoundException.
            return Points[point];
        }

        public override object Clone()
        {
            // The clone re-indexes the forked points by their position, so indices changed through
            // SetIndex are not kept.
            return new XDPolylineIndexed(polyline.Fork());
        }

        public XDPolylineIndexed Fork()
        {
            return (XDPolylineIndexed)Clone();
        }
    }
}
