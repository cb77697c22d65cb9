/*
 * Carries one line of captured process output and its log level to event handlers.
 */
using System;

namespace FenreLin
{
	public class LogDataEventArgs : EventArgs
	{
		public string LogData
		{
			get;
			private set;
		}
		public LogLevel Level
		{
			get;
			private set;
		}

		public LogDataEventArgs(string log, LogLevel level)
		{
			this.LogData = log;
			this.Level = level;
		}
	}

}
