/*
 * Represents an open chain of points kept in insertion order, exposed as a shape with a colour, a
 * lazily created ID and a cached indexed form. Clone deep-copies each point and attaches a fresh
 * indexed wrapper to the copy, and ToString joins the points' own strings, each followed by a
 * period.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace FenreLin.XMath
{
    public class XDPolyline : IShapeWithColor, ICloneable
    {

        #region Properties
        /// <summary>
        /// Cached indexed form, created on the first ConvertToIndexed call; a clone gets its own
        /// new one.
        /// </summary>
        public IIndexedShape IndexedSnake;

        public List<XDPoint> Points = new List<XDPoint>();
        private Color _col = Color.Blue;
        private string _id = null;
        #endregion

        #region Constructors

        public XDPolyline()
        {
            // Only this constructor sets a colour; the array constructor leaves Color at its
            // default value.
            Color = Color.Red;
        }

        public XDPolyline(XDPoint[] points)
        {
            foreach (var item in points)
            {
                this.Points.Add(item);
            }
        }
        #endregion

        #region Methods
        public void Add(XDPoint p)
        {
            Points.Add(p);
        }
              
        public object Clone()
        {
            XDPolyline clone = new XDPolyline();
            foreach (var item in Points)
            {
                clone.Points.Add(item.Fork());
            }
            clone.IndexedSnake = new XDPolylineIndexed(clone);
            return clone;
        }
        
        public XDPolyline Fork()
        {
            return (XDPolyline)Clone();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by the caller alter this
        /// polyline.
        /// </summary>
        public List<XDPoint> GetPoints()
        {
            return Points;
        }

        public string ShapeName
        {
            get
            {
                return "Snake";
            }
        }

        /// <summary>
        /// Reads and writes _col, which is separate from the Color property below, so setting one
        /// does not change the other.
        /// </summary>
        public Color color
        {
            get
            {
                return _col;
            }
            set
            {
                _col = value;
            }
        }

        public Color Color
        {
            get; set;
        }

        public string ID
        {
            get
            {
                if (_id == null)
                {
                    _id = Guid.NewGuid().ToString();
                }
                return _id;

            }
            set
            {
                _id = value;
            }
        }

        public IIndexedShape ConvertToIndexed()
        {
            if (IndexedSnake == null)
            {
                IndexedSnake = new XDPolylineIndexed(this);
            }
            return IndexedSnake;
        }

        public override string ToString()
        {
            StringBuilder Result = new StringBuilder();
            foreach (var item in Points)
            {
                Result.Append(item.ToString() + ".");
            }
            return Result.ToString();
        }
        #endregion
    }
}
