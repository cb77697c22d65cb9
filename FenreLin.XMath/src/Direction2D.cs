namespace FenreLin.XMath
{
    /// <summary>
    /// Name hides Direction.Name. UP through RIGHT_DOWN have the same values, 0 to 7, as in
    /// Direction3D.Name, but DEFAULT takes 8, where the 3D enum has FORWARD.
    /// </summary>
    public class Direction2D : Direction
    {
        /// <summary>
        /// Перечисление логических направлений в 2D плоскости
        /// </summary>
        public new enum Name
        {
            /// <summary>
            /// Вверх
            /// </summary>
            UP,
            /// <summary>
            /// Вниз
            /// </summary>
            DOWN,
            /// <summary>
            /// Влево
            /// </summary>
            LEFT,
            /// <summary>
            /// Вправо
            /// </summary>
            RIGHT,
            /// <summary>
            /// Влево-Вверх
            /// </summary>
            LEFT_UP,
            /// <summary>
            /// Вправо-Вверх
            /// </summary>
            RIGHT_UP,
            /// <summary>
            /// Влево-Вниз
            /// </summary>
            LEFT_DOWN,
            /// <summary>
            /// Вправо-Вниз
            /// </summary>
            RIGHT_DOWN,

            /// <summary>
            /// По умолчанию
            /// </summary>
            DEFAULT
        };
    };
}
