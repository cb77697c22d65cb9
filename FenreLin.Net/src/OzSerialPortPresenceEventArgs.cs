using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Serial port presence event arguments.
    /// </summary>
    public class OzSerialPortPresenceEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        public string PortName { get; private set; }
      
        /// <summary>
        /// May be empty when no name difference was found, or "unknown" on the Mono path.
        /// </summary>
        public OzSerialPortPresenceEventArgs(string port)
        {
            this.PortName = port;
        }
    }
}
