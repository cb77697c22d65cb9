/*
 * Event arguments that carry one port name, fixed when the object is built.
 */
using System;
using System.Management;

namespace FenreLin.Net
{
    public class OzSerialPortPresenceArgs : EventArgs
    {
        public string PortName { get; private set; }

        public OzSerialPortPresenceArgs( string port )
            : base()
        {
            // The private setter makes this the only assignment, and a null port is stored
            // unchanged.
            PortName = port;
        }
    }
}
