using System;
using System.Threading;
using FenreLin.Logger;


namespace FenreLin.Net
{
    /// <summary>
    /// Handler that accepts any account and only logs and paces outgoing text. Every send it
    /// completes is reported as Sent.
    /// </summary>
    public class OzEthernet : OzConnHandler
    {
        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzEthernet"/> class.
        /// </summary>
		/// <param name="acc"></param>
        public OzEthernet(OzAcc acc)
            : base(acc)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzEthernet"/> class.
        /// </summary>
		/// <param name="accMan"></param>
		/// <param name="acc"></param>
        public OzEthernet(OzAccMan accMan, OzAcc acc)
            : base(accMan, acc)
        {
        }

		#endregion

		#region Abstract method Overrides

        /// <summary>
		/// Determines whether is supported account.
		/// </summary>
		/// <returns><c>true</c> if is supported account; otherwise, <c>false</c>.</returns>
        /// <param name="account">Account.</param>
		public override bool IsSupportedAccount(OzAcc account)
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance is supported data type data.
		/// </summary>
		/// <returns><c>true</c>, if supported data type data from above was ised, <c>false</c> otherwise.</returns>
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
            // Opens nothing, so connecting always reports Connected.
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
			// This cast is outside the try, so non-string data throws to the caller.
			// IsSupportedDataTypeFromAbove admits only OzDataString.
			string line = ((OzDataString)data).Str;

			try
			{
				// Both reads of configuration, here and below, cast to OzAccSerial inside the try. An
				// account of another type is logged and returns Failed.
				if (configuration.CanLogCommunication)
				{
					OzLogger.Log(this.LogSource, LogLevel.Debug, "-> ", line);
				}

				// HACK: add more overhead
				bool extraDelay = false;
				if (configuration.SlowModem)
				{
					System.Threading.Thread.Sleep(500);
					extraDelay = true;
				}
			
				// slow modems -> pause for each tiny chunk
				if (extraDelay)
				{
					// Pauses 50 ms per full 8-character chunk, after the 500 ms pause. Example: 20
					// characters give 2 pauses, 600 ms in all; 7 characters give none.
					int chunk = 8;
					int length = line.Length;
					int done = 0;
					while (length > (chunk - 1))
					{
						System.Threading.Thread.Sleep(50);
					
						done += chunk;
						length = line.Length - done;
						if (length > chunk)
						{
							length = chunk;
						}
					}
				}			
			}
			catch (Exception e)
			{
				OzLogger.Log(this.LogSource, LogLevel.Error, "Could not send data: " + e.Message);
				return DataSendResultType.Failed;				
			}
			
            return DataSendResultType.Sent;
        }
		
		#endregion

		#region Properties

        /// <summary>
        /// The logging flag and SlowModem both come from the OzAccSerial account.
        /// </summary>
        OzAccSerial configuration
        {
            get { return (OzAccSerial)Account; }
        }

		#endregion
	}
}
