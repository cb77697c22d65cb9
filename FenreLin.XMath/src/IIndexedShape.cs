using System;
using FenreLin.XMath;

namespace FenreLin.XMath
{
    public abstract class IIndexedShape : ICloneable
    {
        protected IShapeWithColor shape;
        /// <summary>
        /// The wrapped shape must also implement IShape, or reading ShapeName throws
        /// InvalidCastException.
        /// </summary>
        public String ShapeName {get { return ((IShape)shape).ShapeName; }}
        public int Color { get { return OzCommonStrings.ToInt(shape.Color); } }
        public abstract void SetIndex(XDPoint p, int  index);
        public abstract int GetIndex(XDPoint p);
        /// <summary> Cделать глубокую копию объекта</summary>
        public abstract object Clone();
        protected IIndexedShape() { }
    }
}
