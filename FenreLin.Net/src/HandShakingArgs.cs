using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Describing handshake event args.
    /// </summary>
    public class HandShakingArgs : EventArgs 
    {
        /// <summary>
        /// Account belonging to handshake
        /// </summary>
        public OzAcc Account { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="account">Account to check for handshake</param>
        public HandShakingArgs(OzAcc account)
        {
            // Stored as given, null included; the private setter keeps it fixed for every handler.
            this.Account = account;
        }
    }
}
