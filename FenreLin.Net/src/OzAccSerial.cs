using System.IO.Ports;

namespace FenreLin.Net
{
	/// <summary>
	/// Serial settings. name() returns PortName, so factories and handlers key on the port name.
	/// </summary>
	public class OzAccSerial : OzAcc
	{
		/// <summary>
		/// The name.
		/// </summary>
		/// <returns></returns>
		protected override string name()
		{
    		return PortName;
		}

		/// <summary>
		/// Name of the port (can be file name as well)
		/// </summary>
		[OzResource(typeof(OzSerialPortList))]
		public string PortName = "/dev/ttyUSB0";

		/// <summary>
		/// Parity, remember that fixed parity with 7 databits limits character set
		/// 
		/// If you nbeed binary data and want to transfer data as string command set use	7, Even (to use full extended ascii set)
		/// </summary>
		public Parity Parity;
		
		/// <summary>
		/// Same default as OzBaudRateList.defaultValue.
		/// </summary>
		[OzResource(typeof(OzBaudRateList))]
		public int baudRate = 115200;
		
		/// <summary>
		/// With Parity and HandShake at their zero values (None), the defaults are 115200 baud,
		/// 8N1, no handshake.
		/// </summary>
		public int DataBits = 8;
		public StopBits StopBits = StopBits.One;

		/// <summary>
		/// flag which identifies slow modems, which will do weird reads
		/// </summary>
		public bool SlowModem;

		/// <summary>
		/// Handle shaking, once supported it will need to deal with RSC/CTS stuff if used
		/// </summary>
		/// <value>
		/// The hand shake.
		/// </value>
		public Handshake HandShake;
		
		/// <summary>
		/// The port argument replaces the PortName initializer.
		/// </summary>
		public OzAccSerial (string port) : base(port)
		{
			this.PortName = port;
		}
	}
}
