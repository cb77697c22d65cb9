/*
 * Caches the current time and its formatted strings so frequent callers avoid repeated formatting,
 * refreshing them at most once per UPDATE_INTERVAL milliseconds of Environment.TickCount. Every
 * public time getter calls Update first, which rebuilds the local time, the invariant string, the
 * MySQL-style string and the Unix seconds together under a lock. The static constructor forces the
 * first refresh so the values are set before any read. The conversion helpers between DateTime and
 * Unix seconds use the epoch field.
 */
namespace FenreLin
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;

	public static class OzDateTimeLazy
	{
		private const int UPDATE_INTERVAL = 800;
		private static object syncObj = new object();
		private static DateTime dateTime;

		private static volatile string dateTimeString;
		private static volatile string dateTimeMySQLString;


		/// <summary>
		/// Tick of the last refresh; int subtraction against TickCount keeps giving the elapsed
		/// time across the counter's wrap.
		/// </summary>
		private static volatile int lastUpdate = Environment.TickCount;
		private static volatile int totalSeconds;

		public static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);


		public static int DaySecCount = 86400;

		public static string[] Days = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
		public static string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "okt", "nov", "dec" };

		private static DateTime _appStart = DateTime.Now;

		public static int LastUpdate
		{
			get
			{
				return lastUpdate;
			}
		}

		private static void Update()
		{
			int now = Environment.TickCount;
			// Refresh when more than 800 ms have passed, or when the difference is negative,
			// meaning lastUpdate is ahead of the tick read here.
			if (((now - lastUpdate) > UPDATE_INTERVAL) || (now - lastUpdate < 0))
			{
				// Checked again inside the lock so threads that waited behind another thread's
				// refresh return without repeating it.
				lock (syncObj)
				{
					// Await other thread check
					if (((now - lastUpdate) <= UPDATE_INTERVAL) && (now - lastUpdate >= 0))
						return;

					lastUpdate = now;
					dateTime = DateTime.Now;
					dateTimeString = dateTime.ToString(CultureInfo.InvariantCulture);
					dateTimeMySQLString = dateTime.ToString("yyyy-MM-dd H:mm:ss");
					// Unix seconds come from UTC, while dateTime and the strings use local time.
					totalSeconds = (int)DateTimeToUnix(DateTime.UtcNow);
				}
			}
		}

		public static DateTime Now
		{
			get
			{
				Update();
				return dateTime;
			}
		}

		public static string NowString
		{
			get
			{
				Update();
				return dateTimeString;
			}
		}

		public static string NowMySQLString
		{
			get
			{
				Update();
				return dateTimeMySQLString;
			}
		}

		public static long UnixNow
		{
			get
			{
				Update();
				return totalSeconds;
			}
		}

		static OzDateTimeLazy()
		{
			// Initialize the lazy evaluator, so time is correct when used immediately
			lastUpdate = Environment.TickCount - UPDATE_INTERVAL - 1;

			// lastUpdate was pushed back by UPDATE_INTERVAL + 1 ms above, so this first call
			// passes the interval check and fills every cached value.
			Update();
		}

		public static DateTime UnixToDateTime(double unixt)
		{
			return epoch.AddSeconds(unixt);
		}

		public static long DateTimeToUnix(DateTime dt)
		{
			// Casting to long truncates toward zero, so 1.9 seconds after the epoch gives 1.
			return (long)(dt - epoch).TotalSeconds;
		}

		/// <summary>
		/// Builds a header-style date: weekday, day, lower-case month from Months, year and time,
		/// then the offset as signed hours from zz with a literal 00 appended, so an offset of +2
		/// hours gives +0200.
		/// </summary>
		public static string ToEmailDate(DateTime dt)
		{
			string ds = string.Empty;

			switch (dt.DayOfWeek)
			{
			case DayOfWeek.Monday:
				ds = "Mon";
				break;

			case DayOfWeek.Tuesday:
				ds = "Tue";
				break;

			case DayOfWeek.Wednesday:
				ds = "Wed";
				break;

			case DayOfWeek.Thursday:
				ds = "Thu";
				break;

			case DayOfWeek.Friday:
				ds = "Fri";
				break;

			case DayOfWeek.Saturday:
				ds = "Sat";
				break;

			case DayOfWeek.Sunday:
				ds = "Sun";
				break;
			}

			// Month is 1-based, so it is shifted down by one to index Months.
			int month = dt.Month - 1;
			string ms = Months[month];

			return ds + dt.ToString(", d ") + ms + " " + dt.ToString("yyyy HH:mm:ss zz") + "00";
		}

		public static string NowStringAsFileName
		{
			get
			{
				Update();

				// Spaces, colons, dots, slashes and backslashes become underscores, so a time part
				// 9:05:03 becomes 9_05_03.
				return Regex.Replace(dateTimeMySQLString, @"[ :.-/\\\\]", "_");
			}
		}

		public static DateTime ApplicationStart()
		{
			// _appStart is set during type initialization, so this normally returns that stored
			// moment.
			if (_appStart == DateTime.MinValue)
				_appStart = DateTime.Now;

			return _appStart;
		}
	}
}
