using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.ServiceModel.Channels;
using OzCommon;
using ozConnectionAPI;
using ozDrvSunrise.SendSmsService;

[MessageContract(IsWrapped = false)]
[GeneratedCode("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
//-- DO NOT CHANGE THIS LINE -->(Category-40)
public class notifySmsDeliveryReceiptResponse1
{
    [System.ServiceModel.MessageBodyMember(Namespace="http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local", Order=0)]
    public notifySmsDeliveryReceiptResponse notifySmsDeliveryReceiptResponseElement;
    
    public notifySmsDeliveryReceiptResponse1()
    {
    }
    
    public notifySmsDeliveryReceiptResponse1(notifySmsDeliveryReceiptResponse notifySmsDeliveryReceiptResponseElement)
    {
        this.notifySmsDeliveryReceiptResponseElement = notifySmsDeliveryReceiptResponseElement;
    }
}


namespace ozDrvSunrise
{
    //-- DO NOT CHANGE THE NAMESPACE ON THE FOLLOWING LINE -->(Category-10)--
    public class Main : OzConnectionEventsImpl
    {
        //-- DO NOT CHANGE THE FOLLOWING LINES -->(Category-30)
        public OzError myError;

        public override Form OnGetConfigformControl()
        {
            if (form == null)
                form = new OzDrvSunrise_ConfigForm();

            return form;
        }

        public override string OnGetConfigFormControlName()
        {
            return "ozDrvSunrise.OzDrvSunrise_ConfigForm";

            //-- DO NOT CHANGE THE ABOVE NAMESPACE -->(Category-50)--
        }

        //-- END OF THE PART YOU SHOULD NOT CHANGE -->(Category-90)

        /// <summary>
        /// This method is called as soon as the driver is loaded into memory i.e. when the Oz manager adds the connection
        /// </summary>
        ///
        public override void OnInit()
        {
            Description.ServiceProviderConnectionName = "Switzerland, Sunrise Connection";
            Description.ServiceProviderConnectionDescription = "The Sunrise (Switzerland) connection allows you to connect to the Sunrise service provider for sending and receiving SMS messages. To use this service you need an account (username and password) provided by Sunrise.";
            Description.ServiceProviderProtocol = "Sunrise";

            Description.Page = "IP SMS connections, service provider specific (SMS)";

            Description.LicenceName = "SSC";
            Description.Order = 20;
            if (SmsServer != null)
            {
                myError = new OzError(SmsServer.Logwriter);
                receiveMessageHost = new OzWebServiceHost_notifySmsReception { MyError = myError };
                receiveNotificationHost = new OzWebServiceHost_notifySmsDeliveryReceipt { MyError = myError };


                Instance = this;
                Instances = Instances ?? new Dictionary<string, Main>();
                waitEvent = new System.Threading.ManualResetEvent(true);
                objectLock = new object();
                submittedMessages = 0;
            }
        }


        /// <summary>
        /// This method is called with the content of the related XML element
        /// </summary>
        /// [Connection] XML element is passed through the OzCommon.ozHashtable parameter
        /// [Settings]   XML element is passed through the System.Text.StringBuilder  parameter
        ///
        public override void OnConfigure(ozHashtable settings, System.Text.StringBuilder error)
        {
            var prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "UsernameHTTP", settings, "username", error);
            userName = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "PasswordHTTP", settings, "password", error);
            password = prop.GetStringParamValue;
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                myError.Report(5519);
            }
            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "SubmitURL", settings,
                                                            "https://api01.sunrise.ch/PUBLIC_MAIN_SmsLink_0_1v0_WS/SendSmsBinding", error);
            sendUrl = prop.GetStringParamValue;

            //Receive Message section
            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "ReceiveMessageUrl", settings, "http://0.0.0.0:2500/notifySmsReception",
                                                            error);
            receiveMessageUrl = prop.GetStringParamValue;

            //Receive Notification Section
            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "ReceiveNotificationUrl", settings,
                                                            "http://0.0.0.0:2501/notifySmsDeliveryReceipt", error);
            receiveNotificationUrl = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "PHONENUMBER", settings, "+441234567",
                                                            error);
            senderID = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCollerator", settings, "Correlator",
                                                            error);
            correlator = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDescription", settings, null, error);
            chDescription = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tAmount", settings, null, error);
            chAmount = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCode", settings, null, error);
            chCode = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSourceAddrTon", settings, null, error);
            smSourceAddrTon = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSourceAddrNpi", settings, null, error);
            smSourceAddrNpi = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDestAddrTon", settings, null, error);
            smDestAddrTon = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDestAddrNpi", settings, null, error);
            smDestAddrNpi = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tEsmClass", settings, null, error);
            smEsmClass = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tProtocolId", settings, null, error);
            smProtocolId = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tPriorityFlag", settings, null, error);
            smPriorityFlag = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tScheduleDeliveryTime", settings, null, error);
            smScheduleDeliveryTime = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDataCoding", settings, null, error);
            smDataCoding = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSmDefaultMsgId", settings, null, error);
            smSmDefaultMsgId = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tReceiptedMessageId", settings, null, error);
            smReceiptedMessageId = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tServiceType", settings, null, error);
            smServiceType = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tValidityPeriod", settings, null, error);
            smValidityPeriod = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "IncludeSmppParameters", settings, error);
            includeSmppParameters = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "RequestDeliveryReports", settings, error);
            requestDeliveryReport = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tAdditionalSmppParameters", settings, null, error);
            smAdditionalParameters = prop.GetStringParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "IDOVERRIDE", settings, error);
            senderIdOverride = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tForceWait", settings, error);
            forceWait = prop.GetBoolParamValue;

            prop = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tForceWaitSeconds", settings, null, error);
            forceWaitSeconds = prop.GetInt32ParamValue;

            receiveMessageHost.SetBaseaddress(receiveMessageUrl);
            receiveNotificationHost.SetBaseaddress(receiveNotificationUrl);

            var keys = new List<string>
                            {
                                userName,
                                SmsServer.PhoneNum,
                                Regex.Replace(SmsServer.PhoneNum, "^[0-9]", "")
                            };
            foreach (var key in keys.Where(key => !Instances.ContainsKey(key)))
            {
                Instances.Add(key, this);
            }

            base.OnConfigure(settings, error);
        }

        /// <summary>
        /// A connection that is shut down takes its numbers out of the routing table.
        /// </summary>
        public override void OnShutdown()
        {
            foreach (var key in Instances.Where(pair => pair.Value == this).Select(pair => pair.Key).ToList())
            {
                Instances.Remove(key);
            }
            base.OnShutdown();
        }

        public override bool SendSegmented()
        {
            return false;
        }

        public override string OnGetNiceName()
        {
            return SmsServer.NiceName;
        }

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
        /// This method is called to send a message
        /// </summary>
        /// [ozConnectionAPI.OzConnectionSMS env] the message environment
        /// [ref int errorCode] The error code will be set to the OzErrors value if the function returns 1
        /// [ref String ErrorMessage] The error message will be set in case of an error (Return code 1)
        /// <returns>1 on error, 0 on success</returns>
        public override int OnSubmit(OzConnectionSMS env, ref int errorCode, ref string errorMessage)
        {
            if (forceWait && submittedMessages > 0)
            {
                SetEventLock(forceWaitSeconds);
            }

            if (forceWait)
            {
                lock (objectLock)
                {
                    submittedMessages++;
                    lastSent = DateTime.Now;
                }
            }

            myError.Report(5526, "MSGID", env.MessageId, "MSG", string.Format("{0};{1}", env.Receiver, env.MessageData));
            var recipients = new[] { env.Receiver };
            var messageText = env.MessageData;
            var senderStr = senderIdOverride ? senderID.Replace("+", "") : env.Sender.Replace("+", "");
            ChargingInformation ci = null;
            try
            {
                if (!string.IsNullOrEmpty(chAmount))
                    ci = new ChargingInformation { amount = decimal.Parse(chAmount), amountSpecified = true, code = chCode, currency = "CHF", description = chDescription };
            }
            catch (Exception ex)
            {
                myError.Report(5518, "MSG", ex.Message);
            }
            var parameters = new List<SmppParam>
                                 {
                                     new SmppParam { key = "SERVICE_TYPE", @string = smServiceType },
                                     new SmppParam { key = "SOURCE_ADDR_TON", @string = smSourceAddrTon },
                                     new SmppParam { key = "SOURCE_ADDR_NPI", @string = smSourceAddrNpi },
                                     new SmppParam { key = "DEST_ADDR_TON", @string = smDestAddrTon },
                                     new SmppParam { key = "DEST_ADDR_NPI", @string = smDestAddrNpi },
                                     new SmppParam { key = "ESM_CLASS", @string = smEsmClass },
                                     new SmppParam { key = "PROTOCOL_ID", @string = smProtocolId },
                                     new SmppParam { key = "PRIORITY_FLAG", @string = smPriorityFlag },
                                     new SmppParam { key = "SCHEDULE_DELIVERY_TIME", @string = smScheduleDeliveryTime },
                                     new SmppParam { key = "VALIDITY_PERIOD", @string = smValidityPeriod },
                                     new SmppParam { key = "DATA_CODING", @string = smDataCoding },
                                     new SmppParam { key = "SM_DEFAULT_MSG_ID", @string = smSmDefaultMsgId }

                                 };
            if (smReceiptedMessageId)
            {
                parameters.Add(new SmppParam { key = "RECEIPTED_MESSAGE_ID", @string = env.MessageId });
            }

            if (!string.IsNullOrEmpty(smAdditionalParameters))
            {
                try
                {
                    var splitted = smAdditionalParameters.Split(';');
                    foreach (var parameter in splitted)
                    {
                        try
                        {
                            var param = parameter.Split(':');
                            parameters.Add(new SmppParam { key = param[0].Trim(), @string = param[1].Trim() });
                        }
                        catch
                        {
                            myError.Report(5517);
                        }
                    }
                }
                catch
                {
                    myError.Report(5516);
                }

            }

            if (!includeSmppParameters)
            {
                parameters.RemoveAll(item => string.IsNullOrEmpty(item.@string));
            }
            try
            {
                var result = ImplSmsSend.sendSms(this, userName, password, sendUrl, recipients, senderStr, ci, messageText, correlator, requestDeliveryReport, parameters.ToArray())[0];
                if (result.messageInfo[0].submitResult == "OK")
                {
                    myError.Report(5527, "MSGID", env.MessageId, "MSG", result.messageInfo[0].submitResultDesc);
                    return (int)OzQueueItemResultCode.OK;
                }
                errorMessage = myError.Report(5528, "MSGID", env.MessageId, "MSG", result.messageInfo[0].submitResultDesc);
                errorCode = 5528;
                return (int)OzQueueItemResultCode.ProtocolError;
            }
            catch (Exception ex)
            {
                myError.Report(5506, "MSGID", env.MessageId, "MSG", ex.Message);
                errorMessage = ex.Message;
                errorCode = 5506;
                return (int)OzQueueItemResultCode.ProtocolError;
            }
        }

        private void SetEventLock(int stopInterval)
        {
            if (lastSent.AddSeconds(stopInterval) > DateTime.Now)
            {
                myError.Report(5533, "MSG", forceWaitSeconds + "");

                waitEvent.Reset();
                waitEvent.WaitOne(stopInterval * 1000 + 1);

            }
            lock (objectLock)
            {

                submittedMessages = 0;
            }

            waitEvent.Set();
        }

        private OzDrvSunrise_ConfigForm form = null;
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

        private System.Threading.ManualResetEvent waitEvent;
        private bool forceWait;
        private int forceWaitSeconds;
        private object objectLock;
        private int submittedMessages;
        private DateTime lastSent;

        public static Main Instance;
        public static Dictionary<string, Main> Instances;
        private string smAdditionalParameters;
    }


}
