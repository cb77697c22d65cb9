namespace FenreLin.XMath
{
    /// <summary>
    /// Name hides Direction.Name. The two enums share names but not values: LEFT is 2 here and 0 in
    /// the base enum.
    /// </summary>
    public class Direction3D : Direction
    {
        /// <summary>
        /// Set of logic directions for points in 3D environment.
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
            /// Вперед
            /// </summary>
            FORWARD,

            /// <summary>
            /// Назад
            /// </summary>
            BACKWARD
        };

        /// <summary>
        /// Members follow no compass order and bot_NE comes last with value 23. Anything stored as
        /// int depends on this exact declaration order.
        /// </summary>
        public new enum ViewPoint
        {
            bot_center,
            bot_E,
            bot_SW,
            bot_S,
            bot_SE,
            bot_NW,
            mid_S,
            bot_W,
            mid_E,
            mid_NE,
            mid_NW,
            mid_SW,
            mid_SE,
            mid_W,
            top_center,
            top_N,
            top_NE,
            top_NW,
            top_W,
            top_E,
            top_S,
            top_SE,
            top_SW,
            bot_NE
        }

        /// <summary>
        /// Each value names the plane a view turns out of and the turn direction. Values run 0 to 5
        /// in declaration order.
        /// </summary>
        public enum Rotate
        {
            /// <summary>
            /// поворот из yz вверх 
            /// </summary>
            YZ_UP,

            /// <summary>
            /// поворот из yz вниз
            /// </summary>
            YZ_DOWN,

            /// <summary>
            /// поворот из xy вправо
            /// </summary>
            XY_RIGHT,

            /// <summary>
            /// поворот из xy влево
            /// </summary>
            XY_LEFT,

            /// <summary>
            /// поворот из xz вправо
            /// </summary>
            XZ_RIGHT,

            /// <summary>
            /// поворот из xz влево
            /// </summary>
            XZ_LEFT
        }

    }
    public class DirectionLinear
    {
    }
}
