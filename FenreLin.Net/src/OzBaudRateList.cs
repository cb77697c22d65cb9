/*
 * Supplies twelve baud rates, fastest first, plus 115200 as the default.
 */
namespace FenreLin.Net
{
	public static class OzBaudRateList
	{
        public static int[] getResources()
		{
			return new int[] { 230400, 115200, 57600, 56000, 38400, 28800, 19200, 14400, 9600, 4800, 2400, 1200 };
		}

		public static int defaultValue()
		{
			return 115200;
		}
	}
}
