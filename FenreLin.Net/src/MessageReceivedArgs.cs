using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Describes message received event args
    /// </summary>
    public class MessageReceivedArgs : EventArgs
    {
        /// <summary>
        /// Account belonging to this event
        /// </summary>
        public OzAcc Account { get; private set; }

        /// <summary>
        /// Message server sent us
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="account">Account belonging to this event</param>
        /// <param name="message">Message server sent us</param>
        public MessageReceivedArgs(OzAcc account, string message)
        {
            // Both values are stored as given, null included; private setters keep them unchanged
            // for every handler of the event.
            this.Account = account;
            this.Message = message;
        }
    }
}
