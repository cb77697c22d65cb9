using System;
using OzCommon;
using System.Globalization;

namespace OzCommon
{
    /// <summary>
    /// Provides cached highly efficient current time reading functions. May return a time
    /// falling behind the real value by a fixed time interval without querying Windows
    /// system timer.
    /// </summary>
    public static class OzDateTimeLazy
    {
        private const int UPDATE_INTERVAL = 800;

        private static volatile string dateTimeString;
        private static volatile int lastUpdate;
        private static volatile int totalSeconds;

        /// <summary>
        /// Ticks at last cache update moment.
        /// </summary>
        public static int LastUpdate { get { return lastUpdate; } }

        /// <summary>
        /// Updates the cache.
        /// </summary>
        private static void Update()
        {
            int now = Environment.TickCount;
            if (now - lastUpdate > UPDATE_INTERVAL || now - lastUpdate < 0)
            {
                lastUpdate = now;
                dateTimeString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                totalSeconds = (int)OzCommonDate.DateTimeToUnix(DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Gets the current local time.
        /// </summary>
        public static DateTime Now
        {
            get
            {
                Update();
                return OzCommonDate.UnixToDateTime(totalSeconds).ToLocalTime();
            }
        }

        /// <summary>
        /// Gets the current local time.
        /// </summary>
        public static string NowString
        {
            get
            {
                Update();
                return dateTimeString;
            }
        }

        /// <summary>
        /// Gets the current time in whole Unix seconds.
        /// </summary>
        public static long UnixNow
        {
            get
            {
                Update();
                return totalSeconds;
            }
        }

        /// <summary>
        /// Performs one synchronous cache update just to be sure everything is OK.
        /// </summary>
        static OzDateTimeLazy()
        {
            lastUpdate = Environment.TickCount;
            dateTimeString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            totalSeconds = (int)OzCommonDate.DateTimeToUnix(DateTime.UtcNow);
        }
    }

}
