namespace FenreLin.XMath
{
    /// <summary>
    /// This is an attribute describing how to handle the nature of the data point. Defines if a path is jump based on absolute values, or relative values.
    /// </summary>
    public class XDRelation
    {
        #region Nested types
        /// <summary>
        /// The class has no members of its own and only scopes this enum, which is used as
        /// XDRelation.Name.
        /// </summary>
        public enum Name
        {
            /// <summary>
            /// The points are considered absolute positions.
            /// </summary>
            Absolute,

            /// <summary>
            /// the points are considered relative to the previous iterated point, should not be mixed with a path that isn't in the same mode.
            /// </summary>
            Relative
        }
        #endregion

    }
}
