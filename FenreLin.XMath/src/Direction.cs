namespace FenreLin.XMath
{
    /// <summary>
    /// Класс перечисляемых строк направлений. Из класса Direction порождены 
    /// Direction2D, Direction3D.
    /// Также существуют классы перечисляемых констант LinearDirection, RadialDirection
    /// Расширения перечислений выполнено путем порождения классов по типу "Direction:Direction2D".
    /// Перечисления приведены к типу int и начинаются от 0 и идут по возрастанию.
    /// </summary>
    public class Direction
    {
        /// <summary>
        /// Перечисление констант оси, по которой производится перемещение перечислены в Axs.Name
        /// </summary>
        public enum Name
        {
            /// <summary>
            /// Влево
            /// </summary>
            LEFT,

            /// <summary>
            /// Вправо
            /// </summary>
            RIGHT,
            /// <summary>
            /// начало
            /// </summary>
            MIN,
            /// <summary>
            /// конец
            /// </summary>
            MAX,

            /// <summary>
            /// UNDEFINED is last and equals 4. Values run from 0 in declaration order, so inserting
            /// a member earlier changes the int value of every later one.
            /// </summary>
            UNDEFINED
        }

        public Direction()
        {
        }
    }
}
