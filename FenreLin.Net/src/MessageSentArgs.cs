using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Describes message sent event args
    /// </summary>
    public class MessageSentArgs : EventArgs
    {
        /// <summary>
        /// Account belonging to this event
        /// </summary>
        public OzAcc Account { get; private set; }

        /// <summary>
        /// Message we sent to server
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="account">Account belonging to this event</param>
        /// <param name="message">Message we sent to server</param>
        public MessageSentArgs(OzAcc account, string message)
        {
            // Both values are stored as given, null included; private setters keep them unchanged
            // for every handler of the event.
            this.Account = account;
            this.Message = message;
        }
    }
}
