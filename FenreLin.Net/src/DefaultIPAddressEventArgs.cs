using System;

namespace FenreLin.Net
{
    /// <summary>
    /// A simple bucket class for passing values indirectly.
    /// </summary>
    public class DefaultIPAddressEventArgs : EventArgs
    {
        /// <summary>
        /// Null when the routing table loaded no entries, because then no default route can be
        /// found.
        /// </summary>
        private string _defaultIPAddress;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DefaultIPAddressEventArgs"/> class.
        /// </summary>
        /// <param name="defaultIPAddress">The default IP address.</param>
        public DefaultIPAddressEventArgs(string defaultIPAddress)
        {
            _defaultIPAddress = defaultIPAddress;
        }

        /// <summary>
        /// Gets the default IP address.
        /// </summary>
        /// <value>The default IP address.</value>
        public string DefaultIPAddress
        {
            get { return _defaultIPAddress; }
        }
    }
}
