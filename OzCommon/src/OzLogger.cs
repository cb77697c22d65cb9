using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO.Compression;

using OzCommon;

using Environment = System.Environment;

using ozSupportedHttp;

namespace OzCommon
{
	/// <summary>
	/// Summary description for ozLogger.
	/// </summary>
	public class OzLogger : OzThreadModule
	{
		private const int WM_LOG_BASE = 4000;
		public const int WM_LOG_ADD = 4195;
		public const int WM_LOG_LISTLATEST = 4196;
		public const int WM_LOG_CLOSE = 4197;
		public const int WM_LOG_READ_LOGCACHE_TOHTML = 4198;
		public const int WM_LOG_READ_LOGCACHE = 4199;
		public const int WM_LOG_SETHEADER = 4204;

		public bool	LogToConsole; 
		public OnLogWriteType OnLogWrite;

		private StreamWriter sw;
		private FileInfo fi;

		public bool LogDate
		{
			get;set;
		}

		public string Filename
		{
			get;private set;
		}

		public string ShortFilename
		{
			get
			{
				return this.fn + ".txt";
			}
		}

		public string LogDirectory;

		public int LogMaxFileSize;
		public int LogHistoryCount;
		public int LogLinesBeforeCheckSize;
		public bool ZipRotatedFiles
		{
			get;private set;
		}

		readonly string productname = "";
		readonly string productversion = "";
		readonly string osversion = "";
		readonly string fn = "";

		public int DefaultLogMaxFileSize = 8000;
		public int DefaultLogHistoryCount = 8;
		public int DefaultLogLinesBeforeCheckSize = 20;

		// for repeated line detection
		int writtenLines = System.Int32.MaxValue - 10000;
		string lastLogMsg = "";
		int lastLogCount = 0;

		readonly ArrayList logCache = new ArrayList();
		const int LogCacheSize = 100;

		enum LogFormat { Html = 1, Text };

		public OzErrorLog Error;

		/******************************************
		 * 
		 *  Public MEMBER FUNCTIONS
		 * 
		 ******************************************/
		
		// Constructor/destructors
		public OzLogger(string productName, string productVersion, string fn)
			: base("Logger: " + fn)
		{
			// default empty filename
			this.Filename = "";

			this.LogDate = true;

			this.productname = productName;
			this.productversion = productVersion;
			this.osversion = OzCommonWindows.OzGetOsVersion(true);

			this.fn = fn;

			this.Error = new OzErrorLog(this);
		}

		public void Init(ozHashtable settings)
		{
			// set these first, for the openLogFile...
			Configure(settings);

			// fix OS dependent separators
			LogDirectory = LogDirectory.Replace("\\", OzCommonStrings.FileSep).Replace("/", OzCommonStrings.FileSep);

			// normal file
			Regex regex = new Regex(@"[A-Za-z][:]");
			// specified full path
			if (regex.Match(this.fn).Success)
			{
				this.Filename = this.fn;
			}
			else
			{
				this.Filename = LogDirectory + OzCommonStrings.FileSep + this.fn + ".txt";
			}

			// need to create the directory??
			string dirResult;
			if ( !OzCommonWindows.OzCreateDirIfNe(LogDirectory, out dirResult) )
			{
				LogEvent("Unable to create directory '" + LogDirectory + "'. " + dirResult,
					EventLogEntryType.Error, 11);
				// Opening is still attempted below even after this failure; OpenLogFile stops the
				// module again if it fails.
				Stopped = true;
			}

			// open the file
			OpenLogFile(Filename, true);

			// notify 
			Log("Logging started. (" + this.productname + ") " + productversion + " - running on: " + osversion);
		}

		void Configure(ozHashtable settings)
		{
			string errorStr = string.Empty;
			Configure(settings, ref errorStr);
		}

		void Configure(ozHashtable settings, ref string errorStr)
		{
			if (errorStr == null)
				errorStr = "";

			OzValueProperties oProperties;
			oProperties = OzValueValidator.CheckValue(this, "LogDirectory", settings, null,
				OzCommonWindows.OzExeDir() + "Logs", true, true, false, OzValueValidator.ValueCheckGeneral, false, null);
			LogDirectory = oProperties.GetStringParamValue;

			// A value of 0 is allowed through the greater-than checks as a bypass value.
			ArrayList bypassValues = new ArrayList{ 0 };

			oProperties = OzValueValidator.CheckValue(this, "LogMaxFileSize",
				settings, bypassValues, DefaultLogMaxFileSize, true, true, false, OzValueValidator.ValueCheckBypassInt32Greater, true, null);
			LogMaxFileSize = oProperties.GetInt32ParamValue;

			oProperties = OzValueValidator.CheckValue(this, "LogHistoryCount",
				settings, bypassValues, DefaultLogHistoryCount, true, true, false, OzValueValidator.ValueCheckBypassInt32GreaterEqual, true, null);
			LogHistoryCount = oProperties.GetInt32ParamValue;

			oProperties = OzValueValidator.CheckValue(this, "LogLinesBeforeCheckSize",
				settings, bypassValues, DefaultLogLinesBeforeCheckSize, true, true, false, OzValueValidator.ValueCheckBypassInt32Greater, true, null);
			LogLinesBeforeCheckSize = oProperties.GetInt32ParamValue;

			oProperties = OzValueValidator.CheckValueOnOffOn(this, "ZipRotatedFiles",
				settings, null);
			ZipRotatedFiles = oProperties.GetBoolParamValue;
		}

		// logging member functions
		public void Log(string logmessage)
		{
			Log("", logmessage);
		}

		// logging member functions
		public void Log(string prefix, string logmessage)
		{
			// send to Logger
			if (LogDate)
				PostMessage(this, WM_LOG_ADD, AddDateFormat(prefix, logmessage.Replace('\0', ' ')), null, false);
			else
				PostMessage(this, WM_LOG_ADD, prefix + logmessage.Replace('\0', ' '), null, false);
		}

		/// <summary>
		/// Every kind of line break is first mapped to a marker and then to Environment.NewLine.
		/// This stops "\r\n" from becoming two breaks.
		/// </summary>
		static string AddDateFormat(string prefix, string logmessage)
		{
			string dt = OzDateTimeLazy.NowString;

			// encode existing newlines
			logmessage = logmessage.Replace(Environment.NewLine, @"__NL__");
			// reencode cr and nl if not encoded
			logmessage = logmessage.Replace("\r", @"__NL__");
			logmessage = logmessage.Replace("\n", @"__NL__");
			// restore newlines as Environment.NewLine
			logmessage = logmessage.Replace(@"__NL__", Environment.NewLine);

			// add a timestamp before each line to keep it as one report

			// trim first two cr/nl on the right
			logmessage = logmessage.TrimEnd(Environment.NewLine.ToCharArray());
			// and put date after each newline
			logmessage = logmessage.Replace(Environment.NewLine, Environment.NewLine + dt + " - " + prefix);

			return dt + " - " + prefix + logmessage;
		}

		public void LogReadLogCacheToHtml(StringBuilder sb, int? maxLines = -1)
		{
			if (maxLines == null || (int)maxLines < 0)
				ReadLogCache(LogFormat.Html, sb);
			else
				ReadLogCache(LogFormat.Html, sb, (int)maxLines);
		}

		protected override void OnMessage(OzThreadMessage threadMessage)
		{
			switch (threadMessage.MessageId)
			{
				// logging cases
				case WM_LOG_ADD:
					LogToFile((string)threadMessage.MessageParam1);
					break;
				case WM_LOG_CLOSE:
					Close();
					break;
				case WM_LOG_SETHEADER:
					logFileHeader = (string)threadMessage.MessageParam1;
					break;
				case WM_LOG_READ_LOGCACHE_TOHTML:
					LogReadLogCacheToHtml((StringBuilder)threadMessage.MessageParam1, (int)threadMessage.MessageParam2);
					break;
				case WM_LOG_READ_LOGCACHE:
					LogReadLogCache((StringBuilder)threadMessage.MessageParam1, (int)threadMessage.MessageParam2);
					break;
				default:
					base.OnMessage(threadMessage); 
					break;
			}
		}

		void LogToFile(string msg)
		{
			try
			{
				// split file when it gets large enough
				if (writtenLines > LogLinesBeforeCheckSize)
				{
					// check on file size 
					CheckFileSizeAndRotate();

					writtenLines = 0;
				}

				// if the last msg was the same.. just increase repeat counter...
				if (CompareWoDate(lastLogMsg, msg) == 0)
				{
					// lastLogCount is the number of repeats after the first occurrence. The first
					// line was already written when it arrived as a new message.
					lastLogCount++;
					lastLogMsg = msg;

					// From the second repeat on, the cache line is replaced in place, so the cache
					// shows one line with a running count instead of one line per repeat.
					if (lastLogCount > 1)
					{
						UpdateLogCache(lastLogMsg + "(Repeated " + lastLogCount + " times)" + OzCommonStrings.Eol, true);
					}

					if (lastLogCount == 1)
					{
						UpdateLogCache(lastLogMsg + OzCommonStrings.Eol);
					}
				}
				else
				{
					// need to close up this one with an accurate count of repeated messages
					if ( lastLogCount > 1 )
					{
						// first the old one
						string lastMsg = lastLogMsg + "(Repeated " + lastLogCount + " times)";
						if (LogToConsole)
							System.Console.WriteLine(lastMsg);

						if (OnLogWrite != null)
							OnLogWrite(lastMsg);

						// write out repeated msg with count 
						sw.WriteLine(lastMsg);
						// force write to disk on extremely serious errors
						sw.Flush();
						writtenLines++;

						UpdateLogCache(lastMsg + OzCommonStrings.Eol, true);
					}
					else if (lastLogCount == 1)
					{
						// need to close up this one with an accurate count of repeated messages
						if (LogToConsole)
							System.Console.WriteLine(lastLogMsg);

						if (OnLogWrite != null)
							OnLogWrite(lastLogMsg);

						// normal but not repeated, write it out
						sw.WriteLine(lastLogMsg);
						// force write to disk on extremely serious errors
						sw.Flush();
						writtenLines++;

						UpdateLogCache(lastLogMsg + OzCommonStrings.Eol, true);
					}				

					if (LogToConsole)
						System.Console.WriteLine(msg);

					if (OnLogWrite != null)
						OnLogWrite(msg);

					// now the new one
					// normal but not repeated, write it out
					if (sw == null)
					{
						LogEvent("Cannot write file: " + Filename + Environment.NewLine + "File is not opened.",
							EventLogEntryType.Error, 20);
						Stopped = true;
						Close();
						return;
					}
					sw.WriteLine(msg);

					UpdateLogCache(msg + OzCommonStrings.Eol);

					// force write to disk on extremely serious errors
					sw.Flush();
					writtenLines++;

					// reset the repeat counter...
					lastLogCount = 0;
					lastLogMsg = msg;
				}
			}
			catch (Exception e)
			{
				LogEvent("Cannot write file: " + Filename + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 20);
				Stopped = true;
				Close();
			}
		}

		// returns 0 if both strings are identical minus the timestamp beginning "... - ..."
		static int CompareWoDate(string s1, string s2)
		{
			int s1sep = s1.IndexOf(" - ");
			int s2sep = s2.IndexOf(" - ");

			if (s1sep != -1 && s2sep != -1)
				return s1.Substring(s1.IndexOf(" - ") + 3).CompareTo(s2.Substring(s2.IndexOf(" - ") + 3));
			else if (s2sep != -1)
				return s1.CompareTo(s2.Substring(s2.IndexOf(" - ") + 3));
			else if (s1sep != -1)
				return s1.Substring(s1.IndexOf(" - ") + 3).CompareTo(s2);
			else
				return s1.CompareTo(s2);
		}

		void CheckFileSizeAndRotate()
		{
			// if in use emergency init... just init default locations and file
			if (fi == null)
				Init(new ozHashtable());

			// still no FileInfo available.. give up
			if (fi == null)
				return;

			// check size
			fi.Refresh();

			// rotate files
			if (fi.Length > LogMaxFileSize * 1024)
			{
				// rotate files
				Close();
				RotateLogs(ZipRotatedFiles);
				FlushHeader();
			}
		}

		void FlushHeader()
		{
			string logfilestarter = "Rotated log file. (" + this.productname + " " + productversion + 
				" - running on: " + osversion + ")" + Environment.NewLine + logFileHeader;

			// The header always holds the fixed starter text, so this early return never happens
			// here.
			if (string.IsNullOrEmpty(logfilestarter))
				return;

			try
			{
				sw.WriteLine((LogDate) ? AddDateFormat("", logfilestarter) : logfilestarter);
				sw.Flush();
			}
			catch (Exception)
			{
			}
		}

		void RotateLogs(bool useZip)
		{
			string ext = useZip ? ".zip" : "";
			// The oldest slot is named with the zip extension only when zipping, so a plain file
			// left in that slot from a run without zipping is not deleted here.
			string oldestFile = Filename + "." + LogHistoryCount + ext;
			if (File.Exists(oldestFile))
				DeleteFile(oldestFile);
			// Walk the history from the oldest kept slot down, so each file moves into a slot that
			// was just emptied. With LogHistoryCount 8, .7 goes to .8 first and .1 to .2 last, so
			// nothing is overwritten before it has moved.
			for (int i = LogHistoryCount - 1; i > 0; i--)
			{
				string fn1 = Filename + "." + i;
				// When zipping, a plain rotated file left in a slot is compressed and removed
				// first. The plain and .zip checks below then move whichever form is present.
				if (useZip && File.Exists(fn1))
				{
					Zip(fn1);
					if (File.Exists(fn1 + ".zip"))
						DeleteFile(fn1);
				}
				// Both the plain and the .zip form of the target slot are cleared, because
				// File.Move throws when the destination already exists.
				string fn2 = Filename + "." + (i + 1);
				if (File.Exists(fn2))
					DeleteFile(fn2);
				if (File.Exists(fn2 + ".zip"))
					DeleteFile(fn2 + ".zip");
				if (File.Exists(fn1))
					MoveFile(fn1, fn2);
				if (File.Exists(fn1 + ".zip"))
					MoveFile(fn1 + ".zip", fn2 + ".zip");
			}
			if (useZip)
				Zip(Filename);
			if (useZip && !File.Exists(Filename + ".zip"))
				ext = "";
			// With LogHistoryCount 0 the current file is not moved. The reopen below truncates it,
			// so no history is kept.
			if (LogHistoryCount > 0)
				MoveFile(Filename + ext, Filename + ".1" + ext);

			// reopen default filename
			OpenLogFile(Filename, false);
		}

		static void Zip(string fileName)
		{
			try
			{
				// A failure while zipping removes the partial archive, so the caller can see that
				// no .zip exists and keep the source file.
				using (ZipStorer zip = ZipStorer.Create(fileName + ".zip", ""))
				{
					FileInfo fi = new FileInfo(fileName);
					zip.AddFile(ZipStorer.Compression.Deflate, fileName, fi.Name, string.Empty);
				}
			}
			catch (Exception)
			{
				try
				{
					File.Delete(fileName + ".zip");
				}
				catch (Exception)
				{
				}
			}
		}

		void OpenLogFile(string newFilename, bool append)
		{
			// The fields are cleared first so that after a failure, sw and fi are null, and the
			// size check and write paths can detect that.
			sw = null;
			fi = null;
			try
			{
				// The file is written as UTF-16, which is what Encoding.Unicode produces.
				sw = new StreamWriter(newFilename, append, Encoding.Unicode);
				fi = new FileInfo(newFilename);
			}
			catch (Exception e)
			{
				// no log file, just put this msg in the event log
				// dont use the normal Log...
				LogEvent("Cannot open file: " + newFilename + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 10);
				Stopped = true;
			}
		}

		void DeleteFile(string filename)
		{
			try
			{
				File.Delete(filename);
			}
			catch (Exception e)
			{
				// no log file, just put this msg in the event log
				// dont use the normal Log...
				LogEvent("Cannot delete file: " + filename + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 40);
                Stopped = true;
			}
		}

		void MoveFile(string filename1, string filename2)
		{
			try
			{
				// move old to new 
				File.Move(filename1, filename2);
			}
			catch (Exception e)
			{
				// no log file, just put this msg in the event log
				// dont use the normal Log...
				LogEvent("Cannot move file: " + filename1 + " to " + filename2 + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 50);
				Stopped = true;
			}
		}

		public override void Stop()
		{
			// notify 
			Log("Logging stopped.");

			// post message to self to close the file it was opened in a different Thread
			PostMessage(this, WM_LOG_CLOSE, null, null, false);

			// stop this thread last
			base.Stop();
		}

		public void Close()
		{
			try
			{
				if (sw != null) 
					sw.Close();
				else
					LogEvent("Cannot close file: " + Filename + Environment.NewLine + "File is not opened.",
						EventLogEntryType.Error, 30);
			}
			catch (Exception e)
			{
				LogEvent("Cannot close file: " + Filename + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 30);
				Stopped = true;
			}
		}

		protected override void Execute()
		{
			Stopped = false;

			try
			{
				// signal that thread is created
				ModuleStarted.Set();
			}
			catch (Exception e )
			{
				LogEvent("Logger/execute/moduleStarted.Set : FAILURE" + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 58);
				// terminate this module
				Stopped = true;
			}

			// start your tasks here
			while (!Stopped)
			{
				try
				{
					GetMessages();
				}
				catch (Exception e )
				{
					LogEvent("Logger/execute/getMessage : FAILURE" + Environment.NewLine + e.ToString(), 
						EventLogEntryType.Error, 60);
					Stopped = true;
				}
			}

			try
			{
				// signal that thread is terminated
				ModuleStopped.Set();
			}
			catch (Exception e)
			{
				LogEvent("Logger/execute/moduleStopped.Set : FAILURE" + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 59);
				// terminate this module
				Stopped = true;
			}
		}	

		public void LogEvent(string msg, EventLogEntryType eletype, int id)
		{
		}

		public void PrintTableDiff(string title, ozHashtable newtable, ozHashtable oldtable)
		{
			try
			{
				OzDisplayTable t = new OzDisplayTable();
				t.FromHashtableDiffWithoutLoc(newtable, oldtable);
				StringBuilder sb = new StringBuilder("");
				t.Print(sb);
				// These lines are already stamped with DateTime.Now, so they skip AddDateFormat
				// even when LogDate is set.
				PostMessage(this, WM_LOG_ADD, DateTime.Now.ToString() + " - " + title + Environment.NewLine + 
					DateTime.Now.ToString() + " - " +
					sb.ToString().TrimEnd(OzCommonStrings.Eol.ToCharArray()).
					Replace(OzCommonStrings.Eol, Environment.NewLine + DateTime.Now.ToString() + " - "), null, false);
			}
			catch (Exception e)
			{
				LogEvent("Logger/printTable : FAILURE" + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 57);
				Stopped = true;
			}
		}

		public void PrintTable(string title, ozHashtable table, bool locationinfo)
		{
			try
			{
				OzDisplayTable t = new OzDisplayTable();
				if (locationinfo)
					t.FromHashtable(table);
				else
					t.FromHashtableWithoutLoc(table);
				StringBuilder sb = new StringBuilder("");
				t.Print(sb);
				PostMessage(this, WM_LOG_ADD,
					DateTime.Now.ToString() + " - " + title +
					Environment.NewLine + DateTime.Now.ToString() + " - " +
					sb.ToString().TrimEnd(OzCommonStrings.Eol.ToCharArray()).
					Replace(OzCommonStrings.Eol, Environment.NewLine + DateTime.Now.ToString() + " - "), null, false);
			}
			catch (Exception e)
			{
				LogEvent("Logger/printTable : FAILURE" + Environment.NewLine + e.ToString(),
					EventLogEntryType.Error, 57);
				Stopped = true;
			}
		}

		void UpdateLogCache(string logCacheEntry, bool overwriteLastLine = false)
		{
			// Replacing a line only removes the newest entry, which lets a growing repeat count
			// keep to one cache line.
			if (overwriteLastLine && logCache.Count > 0)
			{
				// remove the last line from the log cache
				logCache.RemoveAt(logCache.Count - 1);
			}

			logCache.Add(logCacheEntry);

			// The cache keeps at most LogCacheSize (100) lines and drops the oldest first.
			while (logCache.Count > LogCacheSize)
			{
				// remove the first line from the log cache
				logCache.RemoveAt(0);
			}
		}

		void ReadLogCache(LogFormat logFormat, StringBuilder sb)
		{
			ReadLogCache(logFormat, sb, logCache.Count);
		}

		void ReadLogCache(LogFormat logFormat, StringBuilder sb, int maxlines)
		{
			if (maxlines > logCache.Count)
				maxlines = logCache.Count;

			// Only the newest maxlines entries are returned. A count above the cache size returns
			// the whole cache.
			for (int i = logCache.Count - maxlines; i < logCache.Count; ++i)
			{
				string logCachedLine = logCache[i].ToString();

				if (logFormat == LogFormat.Html)
					logCachedLine = logCachedLine.Replace("<", "&lt;");

				sb.Append(logCachedLine);
			}
		}

		public void Reconfigure(ozHashtable preferences)
		{
			Configure(preferences);
		}

		public void LogHttpRequest(ozSupportedHttpListenerContext context)
		{
			// use string builder for performance (and less memory usage)
			StringBuilder sb = new StringBuilder();
			LogHttpRequest(context, sb);
		}

		public void LogHttpRequest(ozSupportedHttpListenerContext context, StringBuilder log)
		{
			// need to read out the stream before constructing the headers!!
			// so this reads the stream and then puts it back into a nice "readable" status
			string postQueryString = "";
			if (context.Request.InputStream != Stream.Null)
			{
				// The request body has to be read before the headers are logged. It is then
				// written back and rewound so later readers see it from the start.
				postQueryString = new StreamReader(context.Request.InputStream).ReadToEnd();
				// and submit the received string as normal: query = Request.InputStream...
				if (postQueryString.Length > 0)
				{
					// need to redo this for the other servers that will look at it...
					context.Request.InputStream.Position = 0;
					// The StreamWriter is not flushed or disposed here, so the data that reaches
					// the stream depends on its buffering.
					new StreamWriter(context.Request.InputStream).Write(postQueryString);
					context.Request.InputStream.Position = 0;
				}
			}

			LogHttpRequest(context, log, postQueryString);
		}

		public void LogHttpRequest(ozSupportedHttpListenerContext context, StringBuilder log, string postQueryString)
		{
			// use string builder for performance (and less memory usage)
			log.Remove(0, log.Length);
			// configure the object to the open server, fill it with data
			log.Append("HTTP request received from " + context.Request.RemoteEndPoint + Environment.NewLine);

			// this is to force the message on top of the full message, 
			Log(log.ToString());

			log.Append(context.Request.HttpMethod + " " + context.Request.RawUrl + " HTTP/" +
				context.Request.ProtocolVersion + Environment.NewLine);

			log.Append(context.Request.Headers.ToString());

			// now log it with a prefix to show later where it came from
			if (log.Length > 0)
				Log("<- ", log.ToString());

			// reuse the object and prepare it to log the query string
			log.Remove(0, log.Length);

			// put in some headers we need to reply
			if (!String.IsNullOrEmpty(context.Request.UserAgent))
				log.Append("User-Agent: " + context.Request.UserAgent + Environment.NewLine);

			// add post query data to log
			if (postQueryString != "")
				log.Append(Environment.NewLine + postQueryString);

			// log to file
			if (log.Length > 0)
			{
				Log("<- ", log.ToString());
			}
		}

		public void LogHttpResponse(ozSupportedHttpListenerContext context, StringBuilder log, string responsemsg)
		{
			// use string builder for performance (and less memory usage)
			log.Remove(0, log.Length);
			// just some info as to what goes on
			log.Append("Returning HTTP response to " + context.Request.RemoteEndPoint +
				Environment.NewLine);

			// this is to force the timestamp on top of the full message
			Log(log.ToString());

			log.Append("HTTP/" + context.Response.ProtocolVersion + " " + context.Response.StatusCode + " " +
				context.Response.StatusDescription + Environment.NewLine);

			log.Append(context.Response.Headers.ToString());

			// now log it with a prefix to show later where it came from
			Log("-> ", log.ToString());

			// reuse the object and put in the response string
			log.Remove(0, log.Length);

			// add response string to log
			log.Append("Date: " + DateTime.Now.ToUniversalTime().ToString("R") + Environment.NewLine);

			log.Append(responsemsg);

			// now log it with a prefix to show later where it came from
			Log("-> ", log.ToString());
		}

		public void LogHttpRequest(HttpWebRequest request, StringBuilder log, string postData, string postQueryString)
		{
			// constuct the thing
			log.Remove(0, log.Length);

			log.Append(request.Method + " " + request.RequestUri.PathAndQuery + " HTTP/" +
				request.ProtocolVersion + Environment.NewLine);

			log.Append(request.Headers.ToString());

			log.Append(postData);

			// now log it with a prefix to show later where it came from
			Log("-> ", log.ToString());

			// reuse the object and prepare it to log the query string
			log.Remove(0, log.Length);

			// add post query data to log - query defined by system to specified Url
			if (postQueryString != "")
				log.Append(Environment.NewLine + postQueryString);

			// log to file
			if (log.Length > 0)
			{
				Log("-> ", log.ToString());
			}
		}

		public void LogHttpResponse(HttpWebResponse response, StringBuilder log, string resultmsg)
		{
			// use string builder for performance (and less memory usage)
			log.Remove(0, log.Length);

			log.Append("HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " " +
				response.StatusDescription + Environment.NewLine);

			log.Append(response.Headers.ToString());

			// now log it with a prefix to show later where it came from
			Log("<- ", log.ToString());

			// reuse the object and put in the response string
			log.Remove(0, log.Length);

			// When there is no body, only the status and headers are logged.
			if (String.IsNullOrEmpty(resultmsg))
				return;

			// add response string to log
			log.Append(resultmsg);

			// now log it with a prefix to show later where it came from
			Log("<- ", log.ToString());
		}

		public void SetHeader(string headerString)
		{
			PostMessage(this, WM_LOG_SETHEADER, headerString, null, false);
		}

		public void LogReadLogCache(StringBuilder sb, int? maxLines = -1)
		{
			if (maxLines == null || (int)maxLines < 0)
				ReadLogCache(LogFormat.Text, sb);
			else
				ReadLogCache(LogFormat.Text, sb, (int)maxLines);
		}

		string logFileHeader = "";
	}
}
