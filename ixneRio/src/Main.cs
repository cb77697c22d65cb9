/*
 * Runs an RSS-to-SMS service inside the SMS server host. OnInit builds the settings and timestamp
 * file paths from the server's config directory, loads saved settings if that file exists,
 * registers the settings menu item and starts scheduling. ScheduleFeedReader arms a timer every
 * downloadInterval minutes and also runs TimerTick at once; TimerTick reads the last-sent date
 * from the timestamp file, has ParseRss send one SMS per newer feed item, and writes the newest
 * sent date back. Posting the settings form saves and applies the settings, and when the feed
 * address changes it sends only the newest item and stores that item's date. The settings fields,
 * the timer and the timestamp file are shared by all these paths.
 */
#region Using directives

using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Timers;
using System.Xml;
using ozApplicationAPI;

#endregion

namespace ixneRio
{
    /// <summary>
    /// The host calls the overridden On... handlers; SmsServer supplies the config directory, form
    /// loading and saving, logging and message sending.
    /// </summary>
    public class Main : OzApplicationEventsImpl
    {
        /// <summary>
        /// Form identifier passed to LoadForm and SaveForm and returned under the formName key; it
        /// equals the namespace-qualified name of ConfigForm.
        /// </summary>
        private const string ConfigFormName = "ixneRio.ConfigForm";
        private string configDir = "";
        private string configFileName = "";
        /// <summary>
        /// Holds the publication date of the newest item already sent; TimerTick reads and rewrites
        /// it, and OnFormPost rewrites it when the feed URL changes.
        /// </summary>
        private string timestampfile = "";
        /// <summary>
        /// One timer is reused on every reschedule; with no SynchronizingObject set,
        /// System.Timers.Timer raises Elapsed on a thread-pool thread.
        /// </summary>
        private readonly Timer timer = new Timer();
        private bool useProxyServer;

        #region settings defaults

        private string rssUrl = "http://news.google.com/?output=rss";
        private string recipient = "+442134567";
        private string proxyUrl = "http://127.0.0.1:8080";
        private string proxyUsername = "";
        private string proxyPassword = "";
        /// <summary>
        /// Minutes between feed checks; ScheduleFeedReader converts it to milliseconds, and zero or
        /// a negative value leaves the timer stopped.
        /// </summary>
        private int downloadInterval = 30;

        #endregion

        #region configform settings

        /// <summary>
        /// Keys are looked up in upper case (TBFEEDURL and so on), so the table passed in must use
        /// upper-case keys. A missing key yields an empty string through GetString, and that empty
        /// string replaces the default value.
        /// </summary>
        private void SetConfigData(Hashtable configData)
        {
            recipient = GetString(configData["tbRecipient".ToUpper()]);
            rssUrl = GetString(configData["tbFeedUrl".ToUpper()]);
            proxyUrl = GetString(configData["tbProxyAddress".ToUpper()]);
            proxyUsername = GetString(configData["tbProxyUsername".ToUpper()]);
            proxyPassword = GetString(configData["tbProxyPassword".ToUpper()]);
            // Only the exact string "on" enables the proxy; an absent key or any other value turns
            // it off.
            useProxyServer = String2Bool(GetString(configData["cbProxyUse".ToUpper()]));

            var interval = GetString(configData["tbRefreshInterval".ToUpper()]);
            // An empty or non-numeric interval such as "" or "abc" falls back to 30 minutes, while
            // a negative number such as "-5" parses and later disables scheduling.
            try
            {
                downloadInterval = int.Parse(interval);
            }
            catch
            {
                downloadInterval = 30;
            }
        }

        /// <summary>
        /// Builds the table of current values using mixed-case control names as keys, with the
        /// proxy flag as "on" or "off" and the interval as text, for example "30".
        /// </summary>
        private Hashtable GetConfigData()
        {
            return
                new Hashtable()
                    {
                        {"tbRecipient", recipient},
                        {"tbFeedUrl", rssUrl},
                        {"tbProxyAddress", proxyUrl},
                        {"tbProxyUsername", proxyUsername},
                        {"tbProxyPassword", proxyPassword},
                        {"cbProxyUse",Bool2String(useProxyServer)},
                        {"tbRefreshInterval", downloadInterval.ToString()},
                    };
        }

        #endregion

        /// <summary>
        /// Event handler: called when the server starts.
        /// </summary>
        public override void OnInit()
        {
            // Settings go to rsstosms.txt and the last-sent date goes to rssrefresh.txt, both in
            // the server's config directory.
            configDir = SmsServer.GetConfigDir();
            configFileName = configDir + Path.DirectorySeparatorChar + "rsstosms.txt";
            timestampfile = configDir + Path.DirectorySeparatorChar + "rssrefresh.txt";
            Hashtable data = null;
            // Without a saved settings file, the field defaults stay in effect.
            if (new FileInfo(configFileName).Exists)
            {
                SmsServer.LoadForm(ConfigFormName, configFileName, out data);
                SetConfigData(data);
            }

            RegisterMenuItems();
            // ScheduleFeedReader runs an immediate feed check, so SMS messages can be sent during
            // OnInit.
            ScheduleFeedReader();
        }

        /// <summary>
        /// Tells which tabs of the config form are visible
        /// </summary>
        /// <returns></returns>
        public override bool OnGetConfigFormTabVisibility(string tabName)
        {
            // Hides the host's General and ServicePeriod tabs; every other name, including unknown
            // ones, is shown.
            switch (tabName)
            {
                case "General":
                    return false;
                case "ServicePeriod":
                    return false;
                case "Logging":
                    return true;
                case "Advanced":
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The server calls this function to gather general data from the service
        /// </summary>
        /// <returns></returns>
        public override OzApplicationDescription OnGetDescription()
        {
            var desc = new OzApplicationDescription();
            desc.ServiceName = "RSS to SMS";
            desc.ServiceIcon80X56 = "rss.gif";
            desc.ServiceDescription =
                "The RSS to SMS service checks an RSS feed periodically and sends it's contents as sms messages to a predefined phone number or to a subscription list. It has build in intelligence that makes sure that downloaded RSS news is not sent out twice. " +
                "<a href='http://docs.example/index.php?owpn=881'>http://docs.example/index.php?owpn=881</a>";
            desc.ServiceDescriptionShort = "RSS to SMS service.";
            desc.ServiceGroup = "Application interfaces";
            desc.LicenceName = "RSS";

            return desc;
        }

        /// <summary>
        /// Registers the service's config form
        /// </summary>
        private void RegisterMenuItems()
        {
            // This caption must equal the string that OnMenuItemClick and OnFormPost compare
            // against, because both dispatch on it.
            SmsServer.RegisterMenuItem("RSS to SMS settings", true, true);
        }

        /// <summary>
        /// Called when a menu item of this service is clicked.
        /// For the settings menu item the config form with the current settings is returned.
        /// </summary>
        /// <param name="menuItemName"></param>
        /// <returns></returns>
        public override object OnMenuItemClick(string menuItemName)
        {
            if (menuItemName == "RSS to SMS settings")
            {
                return GetFormWithSettings();
            }
            // Any other menu item gets an empty string instead of a settings table.
            return "";
        }

        /// <summary>
        /// Called when the config form is submitted.
        /// Saves and applies the settings; if the feed address changed, the latest news entry is sent.
        /// </summary>
        /// <param name="postData"></param>
        /// <param name="menuItemName"></param>
        /// <returns></returns>
        public override object OnFormPost(Hashtable postData, string menuItemName)
        {
            if (menuItemName == "RSS to SMS settings")
            {
                // The raw post data is saved before it is applied, so the next OnInit loads
                // exactly what was posted.
                SmsServer.SaveForm(ConfigFormName, configFileName, postData);
                // The URL is captured before SetConfigData overwrites it; rssUrl cannot be null
                // afterwards because GetString turns missing values into empty strings.
                string oldUrl = rssUrl;
                SetConfigData(postData);

                if (!rssUrl.Equals(oldUrl))
                {
                    // dt starts at DateTime.MinValue, so every item with a valid date counts as
                    // newer. With justLastNews set, ParseRss sends only the newest item and sets
                    // dt to that item's date. Storing dt makes the immediate check in
                    // ScheduleFeedReader skip everything already in the feed.
                    DateTime dt = new DateTime();
                    if (ParseRss(rssUrl, ref dt, true))
                    {
                        // The file is overwritten, not appended, in DateTime's default text form,
                        // which TimerTick reads back with DateTime.Parse.
                        StreamWriter sw = new StreamWriter(timestampfile, false);
                        sw.WriteLine(dt);
                        sw.Close();
                    }
                }
                // Applies a changed interval and runs an immediate check with the new settings.
                ScheduleFeedReader();
                return GetFormWithSettings();
            }
            return "";
        }

        /// <summary>
        /// Returns the current settings plus a formName entry holding ConfigFormName; both the menu
        /// click and the form post return this table.
        /// </summary>
        public Hashtable GetFormWithSettings()
        {
            Hashtable data = GetConfigData();
            data.Add("formName", ConfigFormName);
            return data;
        }

        /// <summary>
        /// Event handler: called when the server shuts down
        /// </summary>
        public override void OnShutdown()
        {
            Log("Shutdown");
            // Stopping prevents further ticks, but a tick already in progress runs to its end.
            if (timer != null)
            {
                if (timer.Enabled)
                {
                    timer.Stop();
                }
            }
        }

        /// <summary>
        /// Stops any running timer, then, for a positive interval, sets the period, subscribes
        /// TimerTick, starts the timer and runs one check at once. Any exception, including one
        /// from the Interval setter, is logged rather than thrown.
        /// </summary>
        private void ScheduleFeedReader()
        {
            try
            {
                if (timer.Enabled)
                    timer.Stop();
                if (downloadInterval > 0)
                {
                    // Converts minutes to milliseconds: 30 gives 30*1000*60 = 1,800,000. From
                    // 35,792 minutes up, the int product overflows to a negative number, the
                    // setter throws, and the catch below logs the error.
                    timer.Interval = downloadInterval * 1000 * 60;
                    // Removing before adding keeps exactly one TimerTick subscription however
                    // often scheduling repeats; removing a handler that is not attached does
                    // nothing.
                    timer.Elapsed -= TimerTick;
                    timer.Elapsed += TimerTick;
                    timer.Start();
                    // Passing the timer as sender matters because TimerTick ignores other senders,
                    // and the first check runs synchronously instead of waiting a full interval.
                    TimerTick(timer, null);

                    // ParseRss stops the timer when an item's date cannot be parsed, so Enabled is
                    // checked after the first run to report that case.
                    if (timer.Enabled)
                    {
                        Log(string.Format("RSS feed download interval: {0} min.", downloadInterval));
                        // The password is not written to the log.
                        if (useProxyServer)
                        {
                            Log(string.Format("Proxy Address: {0}", proxyUrl));
                            Log(string.Format("Proxy Username: {0}", proxyUsername));
                        }
                    }
                    else
                    {
                        Log("Timer error.");
                    }
                }
                else
                {
                    Log("Refresh interval is empty.");
                }
            }
            catch (Exception e)
            {
                Log(string.Format("Exception @ scheduleFeadReader(): {0}", e.Message));
                LogLow(string.Format("StackTrace @ scheduleFeadReader(): {0}", e.StackTrace));
            }
        }

        /// <summary>
        /// If the timestamp file is missing or cannot be parsed, the current time is used, so a
        /// first run sends only items published after that moment.
        /// </summary>
        private void TimerTick(Object sender, EventArgs eArgs)
        {
            try
            {
                // Only the class's own timer triggers a check, whether it comes from Elapsed or
                // from the direct call in ScheduleFeedReader.
                if (sender == timer)
                {
                    DateTime timestamp;
                    try
                    {
                        StreamReader sr = new StreamReader(timestampfile);
                        string text = sr.ReadToEnd();
                        sr.Close();
                        timestamp = DateTime.Parse(text);
                    }
                    catch (Exception)
                    {
                        timestamp = DateTime.Now;
                    }

                    // On success, ParseRss has moved timestamp to the newest date it sent, or left
                    // it unchanged when nothing was newer. On failure, the file is left as it was.
                    if (ParseRss(rssUrl, ref timestamp, false))
                    {

                        StreamWriter sw = new StreamWriter(timestampfile, false);
                        sw.WriteLine(timestamp);
                        sw.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Log(string.Format("Exception @ timerTick: {0}", e.Message));
                LogLow(string.Format("StackTrace @ timerTick: {0}", e.StackTrace));
            }
        }

        /// <summary>
        /// Downloads and loads the feed, walks its rss/channel/item elements and compares each
        /// item's pubDate with from. In normal mode each newer item becomes its own SMS and from
        /// ends at the newest date sent. With justLastNews set, only the newest item is sent and
        /// from becomes its date. Returns false on download, XML or date errors, with from
        /// unchanged.
        /// </summary>
        private bool ParseRss(string feed, ref DateTime from, bool justLastNews)
        {
            try
            {
                int sent = 0;
                int overall = 0;

                XmlDocument responseXML;
                // stamp tracks the newest date sent, starting at from; fromBackup keeps the
                // starting value for the log; maxDate starts at DateTime.MinValue.
                DateTime stamp = from;
                DateTime fromBackup = from;
                DateTime maxDate = new DateTime();
                try
                {
                    XmlTextReader reader;
                    // With a proxy, WebClient fetches the bytes using the proxy credentials and
                    // they are wrapped in a MemoryStream; without one, XmlTextReader opens the URL
                    // itself.
                    if (useProxyServer)
                    {

                        WebProxy proxy = new WebProxy(proxyUrl);
                        proxy.Credentials = new NetworkCredential(proxyUsername, proxyPassword);
                        WebClient client = new WebClient();
                        client.Proxy = proxy;

                        reader = new XmlTextReader(new MemoryStream(client.DownloadData(feed)));
                    }
                    else
                    {
                        reader = new XmlTextReader(feed);
                    }
                    reader.DtdProcessing = DtdProcessing.Ignore;

                    responseXML = new XmlDocument();
                    responseXML.Load(reader);
                }
                catch (Exception e)
                {
                    Log(string.Format("Error while downloading RSS feed {0}. Using proxy: {1}", feed, useProxyServer));
                    Log(string.Format("Exception @ ParseRSS: {0}", e.Message));
                    LogLow(string.Format("StackTrace @ ParseRSS: {0}", e.StackTrace));
                    return false;
                }
                OzApplicationSMS lastNews = new OzApplicationSMS();
                // Only items under a root rss element and its channel children are read, so a feed
                // with any other root, such as Atom, yields zero items.
                foreach (XmlNode rssNode in responseXML.ChildNodes)
                {
                    if (rssNode.Name.Equals("rss"))
                    {
                        foreach (XmlNode channelNode in rssNode.ChildNodes)
                        {
                            if (channelNode.Name.Equals("channel"))
                            {
                                foreach (XmlNode itemNode in channelNode.ChildNodes)
                                {
                                    if (itemNode.Name.Equals("item"))
                                    {
                                        overall++;

                                        string strPubDate = "";
                                        try
                                        {
                                            // A missing pubDate makes the indexer return null, and
                                            // a missing title on a newer item fails the same way.
                                            // Either one, or a malformed date, ends in the catch
                                            // below, which stops the timer and aborts the run
                                            // without updating from, so items already sent in this
                                            // run stay newer than the stored date.
                                            strPubDate = itemNode["pubDate"].InnerText;
                                            // The comparison is strict, so an item dated exactly
                                            // at from is not resent. DateTime.Parse converts a
                                            // date that carries an offset to local time, matching
                                            // the local time stored in the file.
                                            if (ParsePubDate(strPubDate) > from)
                                            {
                                                if (justLastNews)
                                                {
                                                    // Keeps the latest item; for newer items dated
                                                    // 10:00, 12:00 and 11:00, the 12:00 item ends up in
                                                    // lastNews.
                                                    if (maxDate < ParsePubDate(strPubDate))
                                                    {
                                                        maxDate = ParsePubDate(strPubDate);
                                                        lastNews.MessageData = ParsePubDate(strPubDate) + " - " +
                                                                               itemNode["title"].InnerText;
                                                        lastNews.Receiver = recipient;
                                                    }
                                                }
                                                else
                                                {
                                                    var msg = new OzApplicationSMS();
                                                    msg.MessageData = ParsePubDate(strPubDate) + " - " +
                                                                      itemNode["title"].InnerText;
                                                    msg.Receiver = recipient;

                                                    SmsServer.SendMessage(msg);
                                                    sent++;

                                                    // With from at 09:00 and items at 10:00 and 11:00,
                                                    // two messages are sent and stamp ends at 11:00.
                                                    if (stamp < ParsePubDate(strPubDate))
                                                    {
                                                        stamp = ParsePubDate(strPubDate);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            Log("Invalid Time format: " + strPubDate);
                                            timer.Stop();
                                            Log("Service stoped");
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (justLastNews)
                {
                    SmsServer.SendMessage(lastNews);
                    from = maxDate;
                    Log(string.Format("Modified RSS URL, downloaded {0} news entries, sending latest news entry as SMS. Last news entry was published at {1}.", overall, maxDate));
                }
                else
                {
                    from = stamp;
                    // Placeholders {1} and {3} both take sent, {2} the date before this run, and
                    // {4} the feed URL.
                    Log(string.Format("Downloaded {0} news entries from {4}, {1} news enteries were published after the last SMS notification ({2}). Sending {3} news entries as SMS.", overall, sent, fromBackup, sent, rssUrl));
                }
                return true;
            }
            catch (Exception e)
            {
                Log(string.Format("Exception @ ParseRSS: {0}", e.Message));
                LogLow(string.Format("StackTrace @ ParseRSS: {0}", e.StackTrace));
                return false;
            }
        }

        #region logging functions

        private void Log(string message)
        {
            // Log writes only when the host allows message logging, while LogLow is used for stack
            // traces and writes only when communication logging is allowed.
            if (SmsServer.CanLogMsgs)
            {
                SmsServer.Log(message);
            }
        }

        private void LogLow(string message)
        {
            if (SmsServer.CanLogComm)
            {
                SmsServer.Log(message);
            }
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Converting bool values to string values
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private static string Bool2String(bool b)
        {
            // Bool2String and String2Bool round-trip through "on" and "off", the values
            // GetConfigData stores and SetConfigData reads.
            if (!b)
            {
                return "off";
            }
            return "on";
        }

        private static bool String2Bool(string s)
        {
            return s == "on";
        }

        /// <summary>
        /// Parses an RSS pubDate (RFC 822), whose zone may also be one of the RFC 822 zone names.
        /// </summary>
        private static DateTime ParsePubDate(string s)
        {
            // Names and offsets alternate in the array, so the loop steps by two. A trailing name
            // is swapped for its numeric offset because DateTime.Parse reads offsets but not these
            // names, so a value ending "04:00:00 EST" becomes one ending "04:00:00 -0500".
            string[] zones = {"UT", "+0000", "EST", "-0500", "EDT", "-0400", "CST", "-0600", "CDT", "-0500", "MST", "-0700", "MDT", "-0600", "PST", "-0800", "PDT", "-0700"};
            s = s.Trim();
            for (int i = 0; i < zones.Length; i += 2)
            {
                // The leading space stops a name from matching inside a longer one, so " CEST"
                // does not match " EST".
                if (s.EndsWith(" " + zones[i]))
                {
                    // Only the name is cut, leaving the space before the appended offset.
                    s = s.Substring(0, s.Length - zones[i].Length) + zones[i + 1];
                }
            }
            // The invariant culture parses English day and month names whatever the server culture
            // is; bad input throws FormatException, which ParseRss catches.
            return DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string GetString(object o)
        {
            // A null or missing entry becomes an empty string, but a non-string value throws
            // InvalidCastException to the caller.
            var result = (string) o;
            if (result == null)
            {
                return "";
            }
            return result;
        }

        #endregion
    }
}
