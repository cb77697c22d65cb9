using System;
using FenreLin.XMath;

namespace FenreLin.XMath
{
    public abstract class IIndexedShape : ICloneable
    {
        protected IShapeWithColor shape;
        /// <summary>
        /// IShapeWithColor extends IShape, so the wrapped shape always has a ShapeName. A null
        /// shape makes reading it throw NullReferenceException.
        /// </summary>
        public String ShapeName {get { return shape.ShapeName; }}
        public int Color { get { return OzCommonStrings.ToInt(shape.Color); } }
        public abstract void SetIndex(XDPoint p, int  index);
        public abstract int GetIndex(XDPoint p);
        /// <summary> Cделать глубокую копию объекта</summary>
        public abstract object Clone();
        protected IIndexedShape() { }
    }
}
