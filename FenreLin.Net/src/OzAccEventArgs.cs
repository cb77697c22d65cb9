using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Account registered or unregistered at the account manager.
    /// </summary>
    public class OzAccEventArgs : EventArgs
    {
        public OzAcc Account { get; private set; }

        public OzAccEventArgs(OzAcc account)
        {
            this.Account = account;
        }
    }
}
