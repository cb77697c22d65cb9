/*
 * Connects the SMS server to a web-service SMS provider. OnInit describes the connection and, when
 * an SmsServer is present, creates the error reporter, two listening hosts (one for incoming
 * messages, one for delivery receipts), the shared registry and the throttling primitives.
 * OnConfigure reads every setting, gives the hosts their base addresses and registers this
 * connection in the static Instances map, so it must run after OnInit and before OnConnect starts
 * the hosts. OnSubmit builds charging data and SMPP parameters, escapes the text and sends it
 * through ImplSmsSend.sendSms. When forced waiting is enabled, it calls SetEventLock to pause
 * between submissions.
 */
using System;
using System.Windows.Forms;
using ozConnectionAPI;
using OzCommon;
using System.Text;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using ozDrvSunrise;
using ozDrvSunrise.SendSmsService;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;

namespace ozDrvSunrise
{
    /// <summary>
    /// The framework drives this connection through the overridden OzConnectionEventsImpl members.
    /// Configuration state lives in instance fields, while Instance and Instances are static and
    /// shared by every connection of this type.
    /// </summary>
    public class Main : OzConnectionEventsImpl
    {
        public OzError myError;
        public static Main Instance;
        /// <summary>
        /// Keys are the user name, the server phone number, and that number with a leading digit
        /// removed. The first connection to register a key keeps it, and later ones do not replace
        /// it.
        /// </summary>
        public static Dictionary<string, Main> Instances;
        private OzDrvSunrise_ConfigForm form;
        private OzWebServiceHost_notifySmsReception receiveMessageHost;
        private OzWebServiceHost_notifySmsDeliveryReceipt receiveNotificationHost;

        private string sendUrl;
        private string receiveMessageUrl;
        private string receiveNotificationUrl;
        private string userName;
        private string password;
        private string senderID;
        private string correlator;
        private bool requestDeliveryReport;
        private bool senderIdOverride;
        private bool includeSmppParameters;
        private string chAmount;
        private string chCode;
        private string chDescription;
        private string smServiceType;
        private string smSourceAddrTon;
        private string smSourceAddrNpi;
        private string smDestAddrTon;
        private string smDestAddrNpi;
        private string smEsmClass;
        private string smProtocolId;
        private string smPriorityFlag;
        private string smDataCoding;
        private string smSmDefaultMsgId;
        private string smScheduleDeliveryTime;
        private string smValidityPeriod;
        private bool smReceiptedMessageId;

        /// <summary>
        /// Created signalled in OnInit. SetEventLock resets it only for the length of a pause and
        /// sets it again afterwards.
        /// </summary>
        private ManualResetEvent waitEvent;
        private bool forceWait;
        private int forceWaitSeconds;
        private object objectLock;
        /// <summary>
        /// Counts submissions made with forced waiting on since the last pause. SetEventLock resets
        /// it to zero under objectLock.
        /// </summary>
        private int submittedMessages;
        /// <summary>
        /// Time of the most recent submission made with forced waiting on. SetEventLock compares it
        /// against the wait interval.
        /// </summary>
        private DateTime lastSent;
        private string smAdditionalParameters;

        #region Connection Events

        /// <summary>
        /// Creates the form on first use and returns that same instance on every later call.
        /// </summary>
        public override Form OnGetConfigformControl()
        {
            if (form == null)
            {
                form = new OzDrvSunrise_ConfigForm();
            }

            return form;
        }

        /// <summary>
        /// Must match the full type name of the form class returned by OnGetConfigformControl.
        /// </summary>
        public override string OnGetConfigFormControlName()
        {
            return "ozDrvSunrise.OzDrvSunrise_ConfigForm";
        }

        public override void OnInit()
        {
            this.Description.ServiceProviderConnectionName = "Switzerland, Sunrise Connection";
            this.Description.ServiceProviderConnectionDescription =
                "The Sunrise (Switzerland) connection allows you to connect to the Sunrise service provider for sending and receiving SMS messages. " +
                "To use this service you need an account (username and password) provided by Sunrise.";
            this.Description.ServiceProviderProtocol = "Sunrise";
            this.Description.Page = "IP SMS connections, service provider specific (SMS)";
            this.Description.LicenceName = "SSC";
            this.Description.Order = 20;
            // OnConfigure and OnSubmit use myError, the hosts, Instances and the lock objects
            // created below, so they need an instance initialised while SmsServer was set.
            if (this.SmsServer != null)
            {
                this.myError = new OzError(this.SmsServer.Logwriter);
                this.receiveMessageHost = new OzWebServiceHost_notifySmsReception() { MyError = this.myError };
                this.receiveNotificationHost = new OzWebServiceHost_notifySmsDeliveryReceipt() { MyError = this.myError };
                Main.Instance = this;
                // The shared registry is created by the first OnInit and kept, so registrations made by
                // connections configured before this one remain. Instance, however, points
                // to the most recently initialised connection.
                if (Main.Instances == null)
                {
                    Main.Instances = new Dictionary<string, ozDrvSunrise.Main>();
                }
                // Starts signalled (true), so no pause is in effect until SetEventLock resets it.
                this.waitEvent = new ManualResetEvent(true);
                this.objectLock = new object();
                this.submittedMessages = 0;
            }
        }

        public override void OnConfigure(ozHashtable settings, StringBuilder error)
        {
            OzValueProperties prop;

            // Each setting is read with a fallback value. Any validation message is appended to
            // the shared error builder instead of stopping the method.
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "UsernameHTTP", settings, "username", error);
            this.userName = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "PasswordHTTP", settings, "password", error);
            this.password = prop.GetStringParamValue;

            // Reports 5519 when either credential ends up empty, but configuration still carries
            // on reading the remaining settings.
            if (String.IsNullOrEmpty(this.userName) || String.IsNullOrEmpty(this.password))
            {
                this.myError.Report(5519);
            }

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "SubmitURL", settings,
                                            "https://api01.sunrise.ch/PUBLIC_MAIN_SmsLink_0_1v0_WS/SendSmsBinding",
                                            error);
            this.sendUrl = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "ReceiveMessageUrl", settings,
                                "http://0.0.0.0:2500/notifySmsReception",
                                error);
            this.receiveMessageUrl = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "ReceiveNotificationUrl", settings,
                            "http://0.0.0.0:2501/notifySmsDeliveryReceipt",
                            error);
            this.receiveNotificationUrl = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "PHONENUMBER", settings,
                "+441234567",
                error);
            this.senderID = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCollerator", settings,
            "Correlator",
            error);
            this.correlator = prop.GetStringParamValue;

            // The charging and SMPP values fall back to null. OnSubmit skips charging when the
            // amount is empty, and drops empty SMPP values unless IncludeSmppParameters is on.
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tDescription", settings, null, error);
            this.chDescription = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tAmount", settings, null, error);
            this.chAmount = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCode", settings, null, error);
            this.chCode = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tSourceAddrTon", settings, null, error);
            this.smSourceAddrTon = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tSourceAddrNpi", settings, null, error);
            this.smSourceAddrNpi = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tDestAddrTon", settings, null, error);
            this.smDestAddrTon = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tDestAddrNpi", settings, null, error);
            this.smDestAddrNpi = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tEsmClass", settings, null, error);
            this.smEsmClass = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tProtocolId", settings, null, error);
            this.smProtocolId = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tPriorityFlag", settings, null, error);
            this.smPriorityFlag = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tScheduleDeliveryTime", settings, null, error);
            this.smScheduleDeliveryTime = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tDataCoding", settings, null, error);
            this.smDataCoding = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tSmDefaultMsgId", settings, null, error);
            this.smSmDefaultMsgId = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tReceiptedMessageId", settings, null, error);
            this.smReceiptedMessageId = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tServiceType", settings, null, error);
            this.smServiceType = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tValidityPeriod", settings, null, error);
            this.smValidityPeriod = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "IncludeSmppParameters", settings, error);
            this.includeSmppParameters = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "RequestDeliveryReports", settings, error);
            this.requestDeliveryReport = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tAdditionalSmppParameters", settings, null, error);
            this.smAdditionalParameters = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "IDOVERRIDE", settings, error);
            this.senderIdOverride = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "tForceWait", settings, error);
            this.forceWait = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tForceWaitSeconds", settings, null, error);
            // Read as whole seconds. SetEventLock converts the value to milliseconds for the wait.
            this.forceWaitSeconds = prop.GetInt32ParamValue;

            // Only the base addresses are set here. The hosts start listening in OnConnect and
            // stop in OnDisconnect.
            receiveMessageHost.SetBaseaddress(receiveMessageUrl);
            receiveNotificationHost.SetBaseaddress(receiveNotificationUrl);

            // The regex strips just one leading digit: "41791234567" becomes "1791234567", while
            // "+41791234567" is unchanged because '+' is not a digit. In that second case the last
            // two keys are equal. Because Where is evaluated lazily, the duplicate is skipped once
            // the first copy has been added.
            var keys = new List<string> { this.userName, this.SmsServer.PhoneNum, Regex.Replace(this.SmsServer.PhoneNum, @"^[0-9]", "") };

            foreach (var key in keys.Where(key => !Instances.ContainsKey(key)))
            {
                Instances.Add(key, this);
            }

            base.OnConfigure(settings, error);
        }

        public override bool SendSegmented()
        {
            return false;
        }

        public override string OnGetNiceName()
        {
            return SmsServer.NiceName;
        }

        /// <summary>
        /// Both listeners are started before the base connect runs, and the base result is returned
        /// unchanged.
        /// </summary>
        public override int OnConnect()
        {
            receiveMessageHost.Start();
            receiveNotificationHost.Start();
            return base.OnConnect();
        }

        public override void OnDisconnect()
        {
            receiveMessageHost.Stop();
            receiveNotificationHost.Stop();

            base.OnDisconnect();
        }

        /// <summary>
        /// Returns 0 when the provider answers "OK" and 1 otherwise. errorCode and errorMessage are
        /// only filled when sending throws.
        /// </summary>
        public override int OnSubmit(OzConnectionSMS env, ref int errorCode, ref string errorMessage)
        {
            // The first submission after a reset never pauses. Only once a message has been
            // counted does SetEventLock decide whether to wait.
            if (this.forceWait && this.submittedMessages > 0)
            {
                this.SetEventLock(this.forceWaitSeconds);
            }

            if (this.forceWait)
            {
                // The counter and timestamp are updated together under the lock that SetEventLock
                // uses when clearing the counter.
                lock (this.objectLock)
                {
                    this.submittedMessages++;
                    this.lastSent = DateTime.Now;
                }
            }

            // Logs the receiver and the unescaped text before any processing.
            myError.Report(5526, "MSGID", env.MessageId, "MSG", string.Format("{0};{1}", env.Receiver, env.MessageData));
            var recipients = new[] { env.Receiver };
            var messageData = env.MessageData;
            // Uses the configured sender when the override is on, otherwise the message's own
            // sender. Every "+" is removed in both cases, so "+41791234567" is sent as
            // "41791234567".
            var senderId = this.senderIdOverride ? this.senderID.Replace("+", "") : env.Sender.Replace("+", "");
            ChargingInformation chargingInformation = null;
            List<SmppParam> smppParameters;

            // Charging information is attached only when an amount is configured. The currency is
            // fixed to CHF, and decimal.Parse uses the current culture.
            if (!String.IsNullOrEmpty(this.chAmount))
            {
                try
                {
                    chargingInformation = new ChargingInformation() { amount = decimal.Parse(this.chAmount), amountSpecified = true, code = this.chCode, currency = "CHF", description = this.chDescription };
                }
                catch (Exception ex)
                {
                    // On a parse failure the error is reported and the message is still sent,
                    // without charging information.
                    myError.Report(5518, "MSG", ex.Message);
                }
            }
            // Twelve fixed SMPP keys are filled straight from configuration, so their values may
            // be null or empty at this point.
            smppParameters = new List<SmppParam> {
                new SmppParam(){key = "SERVICE_TYPE", @string = this.smServiceType},
                new SmppParam(){key = "SOURCE_ADDR_TON", @string = this.smSourceAddrTon},
                new SmppParam(){key = "SOURCE_ADDR_NPI", @string = this.smSourceAddrNpi},
                new SmppParam(){key = "DEST_ADDR_TON", @string = this.smDestAddrTon},
                new SmppParam(){key = "DEST_ADDR_NPI", @string = this.smDestAddrNpi},
                new SmppParam(){key = "ESM_CLASS", @string = this.smEsmClass},
                new SmppParam(){key = "PROTOCOL_ID", @string = this.smProtocolId},
                new SmppParam(){key = "PRIORITY_FLAG", @string = this.smPriorityFlag},
                new SmppParam(){key = "SCHEDULE_DELIVERY_TIME", @string = this.smScheduleDeliveryTime},
                new SmppParam(){key = "VALIDITY_PERIOD", @string = this.smValidityPeriod},
                new SmppParam(){key = "DATA_CODING", @string = this.smDataCoding},
                new SmppParam(){key = "SM_DEFAULT_MSG_ID", @string = this.smSmDefaultMsgId}
            };

            if (this.smReceiptedMessageId)
            {
                // Sends the local message id as the value of this parameter.
                smppParameters.Add(new SmppParam() { key = "RECEIPTED_MESSAGE_ID", @string = env.MessageId });
            }

            if (!String.IsNullOrEmpty(this.smAdditionalParameters))
            {
                try
                {
                    // Expected format is "KEY:value;KEY2:value2". An entry without ':' (including
                    // the empty one left by a trailing ';') fails on keyval[1], is reported as
                    // 5517 and is skipped, while the other entries are still added. Text after a
                    // second colon is lost: "A:b:c" yields key "A" with value "b".
                    string[] smParameters = this.smAdditionalParameters.Split(';');
                    foreach (string smParameter in smParameters)
                    {
                        try
                        {
                            var keyval = smParameter.Split(':');
                            smppParameters.Add(new SmppParam() { key = keyval[0].Trim(), @string = keyval[1].Trim() });
                        }
                        catch
                        {
                            this.myError.Report(5517);
                        }
                    }
                }
                catch
                {
                    this.myError.Report(5516);
                }
            }

            // With the option off, every parameter with a null or empty value is removed,
            // including additional ones. With it on, all of them are sent as they are.
            if (!this.includeSmppParameters)
            {
                smppParameters.RemoveAll(item => String.IsNullOrEmpty(item.@string));
            }

            try
            {
                // "&" must be replaced first. Otherwise the ampersands in the entities added later
                // would be escaped again, turning "<" into "&amp;lt;" instead of "&lt;". For
                // example, "a<b & c" becomes "a&lt;b &amp; c".
                messageData = messageData
                    .Replace("&", "&amp;")
                    .Replace("\"", "&quot;")
                    .Replace("'", "&apos;")
                    .Replace("<", "&lt;")
                    .Replace(">", "&gt;");
            }
            catch{}

            try
            {
                // sendSms returns an array of results. Only the first is read, matching the single
                // recipient. Its first messageInfo entry must equal "OK" exactly, with case and
                // spacing as given. Any exception thrown here, including an empty result array,
                // falls into the catch below.
                var submitResult = ImplSmsSend.sendSms(this, this.userName, this.password, this.sendUrl, recipients, senderId, chargingInformation, messageData, correlator, requestDeliveryReport, smppParameters.ToArray())[0];
                
                if (submitResult.messageInfo[0].submitResult == "OK")
                {
                    myError.Report(5527, "MSGID", env.MessageId, "MSG", submitResult.messageInfo[0].submitResultDesc);
                    return 0;
                }
                else
                {
                    myError.Report(5528, "MSGID", env.MessageId, "MSG", submitResult.messageInfo[0].submitResultDesc);
                    return 1;
                }
            }
            catch (Exception ex)
            {
                myError.Report(5506, "MSGID", env.MessageId, "MSG", ex.Message);
                errorMessage = ex.Message;
                errorCode = 5506;
                return 1;
            }
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// Pauses only if fewer than stopInterval seconds have passed since lastSent, and then
        /// waits the full interval rather than the remaining time. With an interval of 5 and the
        /// last send 2 s ago, the thread blocks about 5001 ms, not 3 s. With an interval of 0 it
        /// never waits.
        /// </summary>
        private void SetEventLock(int stopInterval)
        {
            if (this.lastSent.AddSeconds(stopInterval) > DateTime.Now)
            {
                // Logs the configured seconds, not the time actually remaining.
                this.myError.Report(5533, "MSG", "" + this.forceWaitSeconds);
                // Resetting just before waiting makes WaitOne run to its timeout unless another
                // thread sets the event meanwhile.
                this.waitEvent.Reset();

                this.waitEvent.WaitOne((stopInterval * 1000) + 1);
            }

            lock (this.objectLock)
            {
                // Clearing the counter means the next submission will not pause until one more
                // message has been sent.
                this.submittedMessages = 0;
            }

            // Signals the event again whether or not a pause happened, leaving it in its initial
            // state.
            this.waitEvent.Set();
        }

        #endregion

    }
}
