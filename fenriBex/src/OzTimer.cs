/*
 * Measures elapsed wall-clock time against 1000 numbered markers, each holding the DateTime.Now
 * ticks of its last reset. All markers are reset at construction, so each one starts from the
 * creation time.
 */
using System;

namespace fenriBex {
	/// <summary>
	/// Timer class for performance measurement.
	/// </summary>
		public class OzTimer {
			public long StartTime = DateTime.Now.Ticks;
			private const int MarkerCount = 1000;
			public long[] Markers = new long[MarkerCount];

			public OzTimer() {
				for (int i=0;i<MarkerCount;i++) {
				ResetMarker(i);
				}
			}

			public String TimerMessage(String message) {
				return TimerMessage(0,message);
			}
			public String TimerMessage(int marker,String message) {
                return (message + " (" + (TimerValue(marker) / 1000.0) + " sec)");
			}
            public string TimerMessageReset(int marker, string message)
            {
                string ret = (message + " (" + (TimerValue(marker) / 1000.0) + " sec)");
                ResetMarker(marker);
                return ret;
            }

            public void ResetMarker() {
			ResetMarker(0);
			}
			public void ResetMarker(int marker) {
				Markers[marker] = DateTime.Now.Ticks;
			}
			/// <summary>
			/// A tick is 100 ns, so a difference of 25,000,000 ticks gives 2500 ms, which the
			/// message methods show as 2.5 sec. A marker outside 0 to 999 throws
			/// IndexOutOfRangeException.
			/// </summary>
			public double TimerValue(int marker) {
			long elapsedTicks = DateTime.Now.Ticks - Markers[marker];
			TimeSpan elapsedSpan = new TimeSpan(elapsedTicks);
			return elapsedSpan.TotalMilliseconds;
			}
	}
}
