using System;

using System.Diagnostics;
using System.Runtime.CompilerServices;
using FenreLin.Logger;

namespace FenreLin.Net
{
	/// <summary>
	/// External serial port implementation of OzSerialPort
	/// </summary>
    public class OzSerialPortVirtual : OzConnHandler // derive Oz connection module
    {
        public event EventHandler<OzDataTransferEventArgs> OnDataReceivedFromPc;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzSerialPortVirtual"/> class.
		/// </summary>
		/// <param name="acc">Acc.</param>
        public OzSerialPortVirtual(OzAcc acc)
            : base(acc)
        {
        }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzSerialPortVirtual"/> class.
		/// </summary>
		/// <param name="accMan">Acc man.</param>
		/// <param name="acc">Acc.</param>
		public OzSerialPortVirtual(OzAccMan accMan, OzAcc acc)
			: base(accMan, acc)
		{
		}
		
		#endregion

		/// <summary>
		/// To send data towards pc.
		/// </summary>
		/// <param name="pdu">Pdu.</param>
		public void SendDataToPc(OzPDULineProtocol pdu)
		{
			// The newline gives the same line framing the process handler delivers. A PDU without
			// "id" is logged under "NoID".
			string line = pdu.Encode().Str + "\n";
			
			string id = pdu.Parameters.ContainsKey("id") ? pdu.Parameters["id"] : "NoID";
			
			if (configuration.CanLogCommunication)
			{
				OzLogger.Log(FenreLin.Logger.OzLogSourceManager.GetLogSourceByPortAndId(this.Account.Name, id), LogLevel.Debug, "<- ", line);
			}
			
			PerformDataReceived(new OzDataString(line));
		}
		
		#region Abstract method Overrides

        /// <summary>
		/// Determines whether this instance is supported account the specified account.
		/// </summary>
		/// <returns><c>true</c> if this instance is supported account the specified account; otherwise, <c>false</c>.</returns>
		/// <param name="account">Account.</param>
		public override bool IsSupportedAccount(OzAcc account)
		{	
			if (account is OzAccSerial)
	        {
				return true;
	        }

			return false;
		}

		/// <summary>
		/// Determines whether this instance is supported data from above the specified data.
		/// </summary>
		/// <returns><c>true</c> if this instance is supported data from above the specified data; otherwise, <c>false</c>.</returns>
		/// <param name="data">Data.</param>
		public override bool IsSupportedDataTypeFromAbove(OzData data)
		{
			if (data is OzDataString)
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Determines whether this instance is account required for connection.
		/// </summary>
		/// <returns><c>true</c> if this instance is account required for connection; otherwise, <c>false</c>.</returns>
		protected override bool IsAccountRequiredForConnection()
		{
			return true;
		}

		/// <summary>
		/// Performs the connect.
		/// </summary>
		/// <returns>The connect.</returns>
        protected override ConnectionStateType PerformConnect()
		{	
			// Nothing to open, so this is always Connected.
			return ConnectionStateType.Connected;
        }

		/// <summary>
		/// Performs the send data.
		/// </summary>
		/// <returns>
		/// The send data.
		/// </returns>
		/// <param name='data'>
		/// If set to <c>true</c> data.
		/// </param>
		protected override DataSendResultType PerformSendData(OzData data)
		{
			OzDataTransferEventArgs dataArgs = new OzDataTransferEventArgs(data, string.Empty);
		
			try
            {
				if (configuration.CanLogCommunication)
				{
					// Decoding happens only when logging is on and only to pick the log source. A
					// failed decode or a missing "id" keeps the handler's own source.
					OzDataString sentData = (OzDataString)data;
					OzPDULineProtocol pdu = new OzPDULineProtocol();
					OzLogSource logSource = LogSource;
					if (pdu.Decode(sentData.Str) && pdu.Parameters.ContainsKey("id"))
					{
						logSource = FenreLin.Logger.OzLogSourceManager.GetLogSourceByPortAndId(this.Account.Name, pdu.Parameters["id"]);
					}
					OzLogger.Log(logSource, LogLevel.Debug, "-> ", sentData.Str);
				}
				
                // Subscribers run synchronously on the sender's thread.
                if (OnDataReceivedFromPc != null) OnDataReceivedFromPc(this, dataArgs);
			}
			catch(Exception ex)
			{
				OzLogger.Log(LogSource, LogLevel.Warning, "Virtual port experienced an exception while calling OnDataReceivedFromPC. " + ex.Message);
				// Subscriber exceptions, and a failed cast above, are logged and still count as
				// Sent. This method never returns Failed.
				return DataSendResultType.Sent;
			}

			return DataSendResultType.Sent;
		}
		#endregion
		
		private OzAccSerial configuration
		{
			get { return (OzAccSerial)Account; }
		}
    }
}
