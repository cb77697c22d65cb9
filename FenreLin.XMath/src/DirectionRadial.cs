namespace FenreLin.XMath
{
    public class DirectionRadial : Direction
    {
        /// <summary>
        /// Hides Direction.Name. CW is 0, so it is the default value of an unset field.
        /// </summary>
        public new enum Name
        {
            /// <summary>
            /// по часовой стрелке
            /// </summary>
            CW,
            /// <summary>
            /// против часовой стрелки
            /// </summary>
            CCW
        }

    }
}
