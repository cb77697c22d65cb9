using System;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace FenreLin.Net
{
	/// <summary>
	/// Serial Port communication class
	/// </summary>
	public class OzSerialPort : OzConnHandler
	{

		/// <summary>
		/// The one port object is reused on every connect and is also the lock that keeps
		/// concurrent sends from interleaving on the wire.
		/// </summary>
		SerialPort _com = new SerialPort();

		private StringBuilder _inputBuffer;
		private StringBuilder _outputBuffer;

		/// <summary>
		/// True means traffic is logged whole, chunk by chunk; false means it is gathered in the
		/// two buffers and logged one terminator-delimited line at a time.
		/// </summary>
		bool _logWholeChunks = true;
		string _terminator;
		Thread _portReaderThread;

		/// <summary>
		/// Reads back empty while whole-chunk logging is on. Setting null or empty drops both
		/// buffers; any other value starts new empty buffers, so a partial line held before is
		/// lost.
		/// </summary>
		public string LogLineTerminator { 
			get 
			{
				if (_logWholeChunks) {
					return String.Empty;
				}
				return _terminator;
			} 
			set
			{
				if (value == null || value == String.Empty) {
					// do not use buffer checking, use full data as they were sent
					_logWholeChunks = true;
					_inputBuffer = null;
					_outputBuffer = null;
				} 
				else {
					_logWholeChunks = false;
					//we will use buffers and checking
					_terminator = value;
					_inputBuffer = new StringBuilder();
					_outputBuffer = new StringBuilder();
				}
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="acc">account of serial port</param>
		public OzSerialPort(OzAcc acc) : base(acc)
		{
			// Only this constructor turns on line-by-line logging with "\n"; the two-argument one
			// keeps whole-chunk logging.
			LogLineTerminator = "\n";
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="accMan">Account manager</param>
		/// <param name="acc">Account</param>
		public OzSerialPort(OzAccMan accMan, OzAcc acc) : base (accMan, acc) {}

		/// <summary>
		/// Checks whether an account belongs to this connection type
		/// </summary>
		/// <param name="account">The account for validation</param>
		/// <returns>True if supported, false if not</returns>
		public override bool IsSupportedAccount(OzAcc account)
		{
			return (account is OzAccSerial);
		}

		/// <summary>
		/// Checks if the given data object is supported by this handler
		/// </summary>
		/// <param name="data">Data for checking</param>
		/// <returns>True if supported</returns>
		public override bool IsSupportedDataTypeFromAbove(OzData data)
		{
			if (data is OzDataString) 
			{
				return true;
			}
			return false;
		}
		protected override bool IsAccountRequiredForConnection()
		{
			return true;
		}

		protected override ConnectionStateType PerformConnect()
		{
			if (!openComPort())
				return ConnectionStateType.Disconnected;
			return ConnectionStateType.Connected;
		}

		protected override void PerformDisconnect()
		{
			closeComPort();
		}


		/// <summary>
		/// The cast expects an OzDataString, the only type IsSupportedDataTypeFromAbove accepts
		/// here.
		/// </summary>
		protected override DataSendResultType PerformSendData(OzData data)
		{

		  bool sendResult;
		  lock (_com)
		  {
			sendResult = portSendData(((OzDataString)data).Str);
		  }

		  if (sendResult)
			  return DataSendResultType.Sent;
		  return DataSendResultType.Failed;
		}

		/// <summary>
		/// Config for serial port
		/// </summary>
		OzAccSerial Configuration
        {
            get
            {
                return (OzAccSerial)Account;
            }
        }

		/// <summary>
		/// Opens com port according to account
		/// </summary>
		/// <returns>True if port has been successfully opened</returns>
		private bool openComPort()
		{
			try
			{
				// Reopening closes first so the settings below take effect; SerialPort refuses a
				// PortName change while open.
				if (_com.IsOpen)
					closeComPort();

				_com.PortName     = OzSerialPortList.extractPortName(Configuration.PortName);
				_com.BaudRate     = Configuration.baudRate;
				_com.Parity       = Configuration.Parity;
				_com.DataBits     = Configuration.DataBits;
				_com.Handshake    = Configuration.HandShake;
				_com.StopBits     = Configuration.StopBits;
				// Timeouts are in milliseconds: 1000 normally, 3000 for a slow modem.
				_com.ReadTimeout  = 1000;
				_com.WriteTimeout = 1000;

				if( Configuration.SlowModem ) 
				{
					_com.ReadTimeout  = 3000;
					_com.WriteTimeout = 3000;
				}

				_com.DtrEnable    = true;
                _com.NewLine      = "\r\n";
				_com.ReadBufferSize = 4096;
				_com.WriteBufferSize = 4096;

				_com.Open();

				// mono does not support com events, create a reader thread
				if (OzCommonWindows.IsRunningOnMono()) 
                {
					// The thread polls every 100 ms and stops once the port is closed or a port
					// access throws.
					_portReaderThread = new Thread (portReader);
					_portReaderThread.Start ();
				} 
                else 
                {
					_com.DataReceived -= portDataReceived;
					_com.DataReceived += portDataReceived;
				}

				return true;
			}
			catch (Exception e)
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Cannot open com port " + e.Message);
				return false;
			}
		}

		//reads data on mono
		void portReader()
		{
			// The first exception turns it false.
			bool running = true;
			while (running && _com.IsOpen) 
			{
				try {
					if (_com.BytesToRead > 0)
						portDataReceived (this, null);
				} catch (Exception) {
					running = false;
				}
				Thread.Sleep (100);
			}
		}

		/// <summary>
		/// Event handler called when data received is available
		/// Data are passed to OzData object and to "above" object.
		/// </summary>
		/// <param name="sender">port</param>
		/// <param name="e">event args</param>
		private void portDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			try
			{
				//read port
                string data = _com.ReadExisting();
				//buffer is empty, direct pass onto upper layer
				if (_logWholeChunks) 
				{
					//whole data is ready to pass
					if( Configuration.CanLogCommunication )
					{
						OzLogger.Log(LogSource, LogLevel.Communication, "<- ", data);
					}
					// The chunk is whatever ReadExisting found, so one message can reach the upper
					// layer in several pieces.
					PerformDataReceived(new OzDataString(data)); //call other layers
				} 
				else 
				{ //data are already in buffer
					// Appending lets a line split across reads be logged once complete; the upper
					// layer still gets the raw chunk, not whole lines.
					_inputBuffer.Append(data);
					checkPDU(_inputBuffer.ToString(), true);
					PerformDataReceived(new OzDataString(data));
				}
			}
			catch (Exception ex)
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Location: ozSerialPort/portDataDreceived " + ex.Message);
            }                
		}

		/// <summary>
		/// Checks log pdu for completition (terminating chars)
		/// </summary>
		/// <param name="data">data for check</param>
		/// <param name="isInput">true - input data, false - output data </param>
		private void checkPDU(string data, bool isInput)
		{
			int pos;

			// Each complete line is logged without its terminator plus '\n', then the rest is
			// checked again. Example with "\n": buffer "AT\nOK\nER" logs "AT" and "OK" and keeps
			// "ER".
			pos = data.IndexOf(_terminator);
			if (pos >= 0)
			{
				string line = data.Substring(0, pos);

				if( Configuration.CanLogCommunication )
				{

					if (isInput)
						OzLogger.Log(LogSource, LogLevel.Communication, "<- ", line + '\n');
					else
						OzLogger.Log(LogSource, LogLevel.Communication, "-> ", line + '\n');
				}
				//there is something other in the buffer
				checkPDU(data.Substring(pos+_terminator.Length), isInput);
			}
			else
			{ //nothing left, put data back to buffer
				// Replacing the builder, not appending, is what drops the lines already logged.
				if (isInput)
					_inputBuffer = new StringBuilder(data);
				else
					_outputBuffer = new StringBuilder(data);
			}
		}

		private void closeComPort()
		{
			try
			{
				_com.Close();
			}
			catch (Exception e)
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Location: ozSerialPort/CloseComPort " + e.Message);
			}
			// On Mono the reader thread is ended after the port closes.
			if (OzCommonWindows.IsRunningOnMono () && _portReaderThread != null)
				_portReaderThread.Abort ();
		}

		/// <summary>
		/// Sends byte data to port
		/// </summary>
		/// <param name="data">data which should be written to port</param>
		/// <returns>true if data is sent successfully, false otherwise</returns>
		bool portSendBinaryData(byte[] data)
		{
			try
			{
				// Binary sends log only a placeholder, and only in whole-chunk mode.
				if( Configuration.CanLogCommunication && _logWholeChunks )
				{
					OzLogger.Log(LogSource, LogLevel.Communication, "-> ", "Binary data");
				}

				bool isSlow = false;
				if(Configuration.SlowModem) 
				{
					// A slow modem gets a 500 ms pause before every send.
					Thread.Sleep(500);
					isSlow = true;
				}
				// If modem is too slow for fast write we need to send char by char and
				// wait between to be sure modem is receiving all the data ok
				// THIS IS A WORKAROUND!
				if( isSlow ) 
				{
					int bufferlen = 8; // 8-byte buffer
					int datalen = data.Length;
					int offset = 0;

					// Full 8-byte chunks go out 50 ms apart, then one tail write of 1 to 7.
					// Example: 20 bytes go as 8 at 0, 8 at 8, then 4 at 16; 16 bytes leave no
					// tail.
					while (datalen > (bufferlen-1)) {
						_com.Write(data, offset, bufferlen);
						Thread.Sleep(50);

						offset += bufferlen;
						datalen = data.Length - offset;
						if (datalen > bufferlen)
							datalen = bufferlen;
					}
					if (datalen > 0) {
						_com.Write(data, offset, datalen);
					}
				} 
				else 
				{
					_com.Write(data, 0, data.Length);
				}
			}
			catch (Exception e)
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Could not send data: " + e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sends string data to port
		/// </summary>
		/// <param name="data">String to be sent to serial port</param>
		/// <returns>true if data sent, false otherwise</returns>
		private bool portSendData(String data)
		{
			try
			{
				if (_logWholeChunks)
				{
					if( Configuration.CanLogCommunication )
					{
						OzLogger.Log(LogSource, LogLevel.Communication, "-> ", data);
					}
				} 
				else 
				{
					// In line mode the text is logged before it is written, so it is logged even
					// if the write then fails.
					_outputBuffer.Append(data);
					checkPDU (_outputBuffer.ToString(), false);
				}

				bool isSlow = false;
				if(Configuration.SlowModem) 
				{
					Thread.Sleep(500);
					isSlow = true;
				}

				// If modem is too slow for fast write we need to send char by char and
				// wait between to be sure modem is receiving all the data ok
				// THIS IS A WORKAROUND!
				if( isSlow ) 
				{
					int bufferlen = 8; // 8-byte buffer
					int datalen = data.Length;
					int offset = 0;

					while (datalen > (bufferlen-1)) {
						// Same chunking in characters; Write(string) encodes with the port's
						// Encoding, so a chunk can be more than 8 bytes.
						_com.Write(data.Substring(offset, bufferlen));
						Thread.Sleep(50);

						offset += bufferlen;
						datalen = data.Length - offset;
						if (datalen > bufferlen)
							datalen = bufferlen;
					}
					if (datalen > 0) {
						_com.Write(data.Substring(offset, datalen));
					}
				} 
				else 
				{
					_com.Write(data);
				}
			}
			catch (Exception e)
			{
				OzLogger.Log(LogSource, LogLevel.Error, "Could not send data: " + e.Message);
				return false;
			}

			return true;
		}
	}
}
