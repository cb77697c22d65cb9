/*
 * Places a string of text along a baseline, exposing the baseline's two ends as its points and
 * handing indexing to the baseline. The colour defaults to black, and the ID is created on first
 * read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenreLin.XMath
{
    public class XDText : IShapeWithColor, ICloneable
    {
        public XDLine BaseLine;

        private Color _col = Color.Black;

        private string _id = null;

        public string Text;



        public XDText(string text, XDLine baseline = null)
        {
            // Without a baseline, the text runs from the origin one unit along X.
            if (baseline == null)
                BaseLine = new XDLine(XDPoint.Origo, XDPoint.X1);
            else
                BaseLine = baseline;
            Text = text;
        }
        public XDText(string text, double X, double Y)
        {
            // The baseline starts at (X, Y) and runs 10 units along X; for example (2, 5) gives a
            // line from (2, 5) to (12, 5).
            BaseLine = new XDLine(new XDPoint(X, Y), new XDPoint(X + 10, Y));
            Text = text;
        }

        public string ShapeName
        {
            get
            {
                return "Text";
            }
        }

        public IIndexedShape ConvertToIndexed()
        {
            return BaseLine.ConvertToIndexed();
        }

        public List<XDPoint> GetPoints()
        {
            return new List<XDPoint>()
            {
                BaseLine.A,
                BaseLine.B,
            };
        }

        public object Clone()
        {
            // Only the text and a copy of the baseline carry over; the colour and ID start fresh.
            XDLine cloneLine = (XDLine)BaseLine.Clone();
            return new XDText(Text, cloneLine);
        }

        public XDText Fork()
        {
            return (XDText)Clone();
        }

        public Color Color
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
    }
}
