using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using FenreLin.Logger;


namespace FenreLin.Net
{
    /// <summary>
	/// External serial port implementation of OzSerialPort
    /// </summary>
    public class OzSerialPortProcessStdIO : OzConnHandler
    {
        protected Process proc;

        /// <summary>
        /// Only checked between reads. A blocked Read notices it after the next character or end of
        /// stream.
        /// </summary>
        public bool StopRequest;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzSerialPortProcessStdIO"/> class.
		/// </summary>
		/// <param name="acc">OzFramework2 parameter.</param>
		public OzSerialPortProcessStdIO(OzAcc acc)
			: base(acc)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OzFramework2.Net.OzSerialPortProcessStdIO"/> class.
		/// </summary>
		/// <param name="accMan">Acc man m2.</param>
		/// <param name="acc">OzFramework2 parameter.</param>
		public OzSerialPortProcessStdIO(OzAccMan accMan, OzAcc acc)
			: base(accMan, acc)
		{
		}

		#endregion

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
			// The account name is used as the executable path. A missing file yields Disconnected
			// without starting anything.
			if (File.Exists(Account.Name))
			{
	            proc = new Process();
	            proc.StartInfo = new ProcessStartInfo()
				{
	                FileName = Account.Name,
	                Arguments = "",
	                UseShellExecute = false,
	                RedirectStandardOutput = true,
	                RedirectStandardInput = true,
	                CreateNoWindow = true,
	            };

	            // Start exceptions are not caught here and reach the caller.
	            proc.Start();
				OzLogger.Log(LogSource, LogLevel.Debug, "Process started: '" + Account.Name + "'.");
			}
			else
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot start process: '" + Account.Name + "'. Reason: " + "File does not exist");
				return ConnectionStateType.Disconnected;
			}

            // Reading runs on a pool thread, so received data and the final disconnect happen off
            // the caller's thread.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += (object sender, DoWorkEventArgs args) =>
			{	
            	OzLogger.Log(LogSource, LogLevel.Debug, "Waiting for data...'");
                string readBuffer = string.Empty;
				while (!StopRequest)
				{
                    // Reads one character at a time. A negative value means the helper closed
                    // stdout, which ends the loop.
                    int read = proc.StandardOutput.Read();
                    if (read < 0)
                    {
                        break;
                    }

                    readBuffer += (char)read;
                    if (readBuffer.EndsWith("\n"))
                    {
						// Forwarded before trimming, so receivers get the trailing newline.
						// Example: "OK\r\n" is delivered whole and logged as "OK\r". A partial
						// line left at end of stream is dropped.
						LogAndPerformDataReceived(readBuffer);
                        readBuffer = readBuffer.TrimEnd('\n');
                        OzLogger.Log(LogSource, LogLevel.Debug, "Data: '" + readBuffer + "'");
                        readBuffer = string.Empty;
                    }
	            }
			};
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs args) =>
            {
                // Runs when the loop ends, whether through StopRequest or end of stream.
                Disconnect();
            };
            worker.RunWorkerAsync();
			
            return ConnectionStateType.Connected;
        }

		/// <summary>
		/// Performs the disconnect.
		/// </summary>
		protected override void PerformDisconnect()
		{
            // Kill on an exited process throws, hence the HasExited check.
            if (proc != null && !proc.HasExited)
            {
                proc.Kill();
            }

            base.PerformDisconnect();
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
            // Fixed 50 ms pause before every write.
            Thread.Sleep(50);
		
			try
            {
            	if (configuration.CanLogCommunication)
				{
					OzLogger.Log(LogSource, LogLevel.Debug, "-> ", ((OzDataString)data).Str);
				}
				
                // No newline is added, so the caller's text must carry any terminator the helper
                // expects. A null proc, before connecting, is caught and returns Failed.
                proc.StandardInput.Write(((OzDataString)data).Str);
			}
			catch(Exception ex)
			{
				OzLogger.Log(LogSource, LogLevel.Warning, "Virtual port experienced an exception while calling proc.StandardInput.Write. " + ex.Message);
                return DataSendResultType.Failed;
			}

			return DataSendResultType.Sent;
		}
		
		#endregion
		
        // Common properties
		private OzAccSerial configuration
		{
			// Accounts of other types are refused by IsSupportedAccount.
			get { return (OzAccSerial)Account; }
		}
		
		
		/// <summary>
		/// Called on the worker thread.
		/// </summary>
		private void LogAndPerformDataReceived(string data)
		{
			if (configuration.CanLogCommunication)
			{
				OzLogger.Log(LogSource, LogLevel.Debug, "<- ", data);
			}
			
			PerformDataReceived(new OzDataString(data));
		}
    }
}
