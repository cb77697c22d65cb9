using System;

namespace FenreLin.Net {
    /// <summary>
    /// Information about data transfer events. 
    /// </summary>
    public class OzDataTransferEventArgs : EventArgs {
        /// <summary>
        /// The data sent/received.
        /// </summary>
        public OzData Data { get; private set; }
        /// <summary>
        /// The OzConnHandler associated with the transfer.
        /// </summary>
        public OzConnHandler ConnHandler { get; private set; }
        /// <summary>
        /// An optional message for the transfer, like a file name.
        /// If the Data is an OzVector, the first dimension could contain the TransferMessage.
        /// </summary>
        public string TransferMessage { get; private set; }
        /// <summary>
        /// Used to distinguish among duplicate transfers and identify the original sent OzData.
        /// </summary>
        public string TransferReferenceID { get; private set; }
        /// <summary>
        /// In OzNetwork, this is the <see cref="OzTransferEventName"/> of the event.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// Simple constructor for <see cref="OzDataTransferEventArgs"/>.
        /// </summary>
        /// <param name="data">The OzData being transferred.</param>
        /// <param name="transferMessage">An optional message for the transfer, like a file name.</param>
        public OzDataTransferEventArgs(OzData data, string transferMessage = "") {
            // With this constructor ConnHandler stays null. Both constructors leave
            // TransferReferenceID and EventName null.
            Data = data;
            TransferMessage = transferMessage;
        }

        /// <summary>
        /// Constructor for <see cref="OzDataTransferEventArgs"/> that includes the associated OzConnHandler
        /// and an optional message.
        /// </summary>
        /// <param name="data">The OzData being transferred.</param>
        /// <param name="connection">The OzConnHandler being used for the transfer.</param>
        /// <param name="transferMessage">An optional message for the transfer, like a file name.</param>
        public OzDataTransferEventArgs(OzData data, OzConnHandler connection, string transferMessage = "") {
            // OzAccProxy finds the pair through ConnHandler, so events it handles need this
            // constructor.
            Data = data;
            ConnHandler = connection;
            TransferMessage = transferMessage;
        }
    }// OzDataTransferEventArgs
}
