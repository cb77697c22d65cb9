using System;

namespace FenreLin.XMath
{
    /// <summary>
    ///     Аргументы для <see cref="OzPlanner.BufferRotation.OnUpdate"/>
    /// </summary>
    public class OnRotationArgs : EventArgs
    {
        /// <summary>The current turn</summary>
        public Rotation Turn;

        /// <summary>The current position</summary>
        public Rotation Position;

        ///  <summary> 
        ///  Create a new instance of OnRotationArgs
        ///  </summary>
        ///  <param name="turn">
        ///  The current turn, the difference between the previous position and 
        ///  the current position.
        ///  </param>
        ///  <param name="position">
        ///  The current rotation position.
        ///  </param>
        public OnRotationArgs(Rotation turn, Rotation position)
        {
            Turn = turn;
            Position = position;
        }

        ///  <summary> 
        ///  Create a new instance of OnRotationArgs
        ///  </summary>
        ///  <param name="turn">
        ///  The current turn, the difference between the previous position and 
        ///  the current position.
        ///  </param>
        public OnRotationArgs(Rotation turn)
        {
            // Position stays null with this constructor. ToString then leaves the position part
            // empty.
            Turn = turn;
        }

        public override String ToString()
        {
            // Formats as position, then the turn in parentheses, e.g. "90.00° (5.00°)".
            return (Position != null ? Position.ToString() : "") + " (" + Turn.ToString() + ")";
        }
    }
}
