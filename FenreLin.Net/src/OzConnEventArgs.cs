using System;

namespace FenreLin.Net {
    /// <summary>
    /// Information about connection-related events. 
    /// </summary>
    public class OzConnEventArgs : EventArgs {
        /// <summary>
        /// The OzConnHandler associated with the event.
        /// </summary>
        public OzConnHandler ConnHandler { get; private set; }
        /// <summary>
        /// In OzNetwork, this is the <see cref="OzConnEventName"/> of the event.
        /// </summary>
        public string EventName { get; set;}

        /// <summary>
        /// Simple constructor for <see cref="OzConnEventArgs"/>.
        /// </summary>
        /// <param name="connectionHandler">The OzConnHandler whose event is being raised.</param>
        public OzConnEventArgs(OzConnHandler connectionHandler) {
            // Only the handler is fixed at construction; EventName has a public setter and stays
            // null until a caller assigns it.
            ConnHandler = connectionHandler;
        }        
    }// OzConnEventArgs
}
