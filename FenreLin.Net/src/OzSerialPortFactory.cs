using System.Collections.Generic;
using System.IO.Ports;

namespace FenreLin.Net
{
	/// <summary>
	/// Keeps one handler per port name for the whole process.
	/// </summary>
	public static class OzSerialPortFactory
	{
		#region Properties
		
		public static Dictionary<string, OzConnHandler> RegisteredPorts
		{
			get; set;
		}
		#endregion
		
		static OzSerialPortFactory()
		{
			RegisteredPorts = new Dictionary<string, OzConnHandler>();
		}

		/// <summary>
		/// Method to make sure serial ports are singletons and we keep connected is logical
        /// </summary>
		/// <param name="serialPort">Serial port.</param>
		public static void RegisterPort(OzConnHandler serialPort)
		{
			// Add throws ArgumentException if the name is already registered.
			RegisteredPorts.Add(serialPort.Account.Name, serialPort); // Quick access to all my ports
			OzSerialPortList.RegisterPort(serialPort.Account.Name);   // But application may not know yet
		}

		/// <summary>
		/// Creates the serial instance.
		/// </summary>
		/// <returns>The serial instance.</returns>
		/// <param name="acc">Acc.</param>
		public static OzConnHandler CreateSerialInstance(OzAcc acc)
		{
			OzConnHandler serial;
			
			if (RegisteredPorts.ContainsKey(acc.Name))
			{
				serial = RegisteredPorts[acc.Name];
				// The caller's account replaces the stored one, so all holders of this handler see
				// the new settings.
				serial.Account = acc; // Overwrite configuration if it changed
				return serial;
			}
			
			// Ports created here are not passed to OzSerialPortList, unlike RegisterPort.
			serial = new OzSerialPort(acc);
			RegisteredPorts.Add(acc.Name, serial);
			return serial;
		}

		/// <summary>
		/// Creates the serial instance.
        /// </summary>
		/// <returns>The serial instance.</returns>
		/// <param name="accMan">Acc man.</param>
		/// <param name="acc">Acc.</param>
		public static OzConnHandler CreateSerialInstance(OzAccMan accMan, OzAcc acc)
		{
			OzConnHandler ser = CreateSerialInstance(acc);
			// Overwrites any manager set on a reused handler.
			ser.AccountManager = accMan;
			
			return ser;
		}

	}
}
