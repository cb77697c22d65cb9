/*
 * The base class only declares six connection and data events and raises none of them itself; the
 * None variant inherits them unchanged.
 */
using System;

namespace FenreLin.Net
{
    public class OzKeepalivePolicy
    {
        public event EventHandler<EventArgs> ConnectionCreated;
        public event EventHandler<EventArgs> ConnectionLost;
        public event EventHandler<EventArgs> ConnectionRecovered;
        public event EventHandler<EventArgs> ConnectionDestroyed;
        public event EventHandler<EventArgs> DataReceived;
        public event EventHandler<EventArgs> DataSent;
    }

    public class OzKeepalivePolicy_None : OzKeepalivePolicy
    {

    }
}
