using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FenreLin.XMath {
    /// <summary>
    /// Representation of the axes used by the Math functions.
    /// </summary>
    public static class Axs {
        /// <summary>
        /// Name of axes:
        /// Undefined = 0,X,Y,Z,A,B,C,All,Selected
        /// </summary>
        public enum Name {
            /// <summary>
            /// Undefined is 0, so a default Name value is Undefined.
            /// </summary>
            Undefined = 0,
            X,Y,Z,A,

            B,C,All,Selected
        };

        /// <summary>
        /// Convert an axis string into Enum
        /// </summary>
        /// <param name="s">X,Y,Z,A,B,C,E,all or other</param>
        /// <returns>Axs.Name enum item.</returns>
        public static Name FromString(string s) {
            // Matching ignores case. "e" maps to Selected and any unknown text to Undefined. s
            // must not be null.
            switch (s.ToLowerInvariant()) {
                case "x":
                    return Name.X;
                case "y":
                    return Name.Y;
                case "z":
                    return Name.Z;
                case "a":
                    return Name.A;
                case "b":
                    return Name.B;
                case "c":
                    return Name.C;
                case "e":
                    return Name.Selected;
                case "all":
                    return Name.All;
                default:
                    return Name.Undefined;
            }
        }

        /// <summary>
        /// Convert Name element to string
        /// </summary>
        /// <param name="nm">The Name element to convert</param>
        /// <returns>x,y,z,a,b,c,all or undefined</returns>
        public static string ToString(Name nm) {
            // Selected and Undefined both give "undefined", which FromString reads back as
            // Undefined.
            switch (nm) {
                case Axs.Name.X:
                    return "x";
                case Axs.Name.Y:
                    return "y";
                case Axs.Name.Z:
                    return "z";
                case Axs.Name.A:
                    return "a";
                case Axs.Name.B:
                    return "b";
                case Axs.Name.C:
                    return "c";
                case Axs.Name.All:
                    return "all";
                default:
                    return "undefined";
            }
        }

        /// <summary>
        /// Get a standard X,Y,Z list
        /// </summary>
        public static List<Axs.Name> XYZ { get { return new List<Axs.Name> { Axs.Name.X, Axs.Name.Y, Axs.Name.Z }; } }

        /// <summary>
        /// Get a complete list of all the possible axes.
        /// </summary>
        public static List<Axs.Name> AvailableAxes { get { return new List<Axs.Name>() { Name.X, Name.Y, Name.Z, Name.A, Name.B, Name.C }; } }

        /// <summary>
        /// Get a complete list of all the possible axes, in string format.
        /// </summary>
        public static List<string> AvailableAxesToString { get { return new List<string>() { "X", "Y", "Z", "A", "B", "C" }; } }

        /// <summary>
        /// Convert an Axis list into a string.
        /// </summary>
        /// <param name="list">List of Axis.</param>
        /// <param name="sepchar">The separation character. default is a comma.</param>
        /// <returns>An axes string. For example: "X,Y,Z"</returns>
        public static string ListAxes(List<Axs.Name> list,string sepchar=",") {
            StringBuilder ret = new StringBuilder();
            foreach (Axs.Name nm in list) {
                if (ret.Length > 0) { ret.Append(sepchar); }
                // Appends the enum name, so the result is upper case ("X,Y,Z"), unlike the
                // lower-case Axs.ToString. An empty list gives an empty string.
                ret.Append(nm);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Convert the Axs.Name.Selected in a hashmap to the given axis name.
        /// </summary>
        /// <param name="axes">Map of values.</param>
        /// <param name="axis">Axs.Name to convert the selected axis too.</param>
        public static void ChangeSelected(Dictionary<Axs.Name, double> axes, Axs.Name axis) {
            // Throws KeyNotFoundException when there is no Selected entry. If axis is already a
            // key, Add throws ArgumentException after Selected has already been removed. When axis
            // is Selected itself, the map ends unchanged.
            double a = axes[Axs.Name.Selected];
            axes.Remove(Axs.Name.Selected);
            axes.Add(axis, a);
        }

    }

}
