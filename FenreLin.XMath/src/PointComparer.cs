using System;
using System.Collections.Generic;

namespace FenreLin.XMath
{
    /// <summary>
    /// Can be used with the .Sort([_Comparer]) method to sort a list of points.
    /// </summary>
    public class PointComparer : IComparer<XDPoint>
    {
        /// <summary>
        /// Neither argument may be null, and both need X, Y and Z, since CompareTo reads them
        /// directly.
        /// </summary>
        public int Compare(XDPoint x, XDPoint y)
        {
            // CompareTo() method 
            return x.CompareTo(y);
        }
    }
}
