using System;

namespace FenreLin.Net
{
    /// <summary>
    /// A simple bucket class for passing values indirectly.
    /// </summary>
    public class InternetConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// False when the OS reports no usable network, or when no adapter owns the default route's
        /// interface address.
        /// </summary>
        private bool _isInternetConnection;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InternetConnectionEventArgs"/> class.
        /// </summary>
        /// <param name="isInternetConnection">if set to <c>true</c> a connection
        /// to the internet exists.</param>
        public InternetConnectionEventArgs(bool isInternetConnection)
        {
            _isInternetConnection = isInternetConnection;
        }

        /// <summary>
        /// Gets a value indicating whether a connection to the
        /// internet exists.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a conneciton to the internet exists; otherwise,
        /// <c>false</c>.
        /// </value>
        public bool IsInternetConnection
        {
            get { return _isInternetConnection; }
        }
    }
}
