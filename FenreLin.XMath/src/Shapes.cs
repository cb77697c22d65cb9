/*
 * Declares shape contracts: cloneable managed shapes that expose their points, a name and an
 * indexed conversion; a variant with a settable color; and a three-state visibility enum.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenreLin.XMath
{
    public interface IShape : ICloneable, IManagedItem
    {
        List<XDPoint> GetPoints();

        string ShapeName { get; }
        IIndexedShape ConvertToIndexed();
    }

    public interface IShapeWithColor : IShape
    {
        Color Color { get; set; }
    }

    /// <summary>
    /// Captures visibility of the shape.
    /// </summary>
    public enum XDVisibility
    {
        Visible,
        Hidden,
        Transparent
    }
}
