/*
 * Describes a movement trajectory as a type: the straight-line subclass carries no data, and the
 * arc subclass stores its center point and turning direction.
 */
namespace FenreLin.XMath
{
    /// <summary>
    /// Класс описывает траекторию передвижения 
    /// (прямая или дуга определенного радиуса).
    /// </summary>
    public class MovementPath
    {
        public MovementPath()
        {
        }
    }


    public class MovementPathArc : MovementPath
    {
        public DirectionRadial.Name MovementDirection;
        public XDPoint ArcCenter;

        /// <summary>
        /// The direction defaults to clockwise when it is omitted.
        /// </summary>
        public MovementPathArc(XDPoint arcCenter, DirectionRadial.Name direction = DirectionRadial.Name.CW)
        {
            this.ArcCenter = arcCenter;
            MovementDirection = direction;
        }
    }

    public class MovementPathStraightLine : MovementPath
    {
        public MovementPathStraightLine()
        {
            
        }
    }
}
