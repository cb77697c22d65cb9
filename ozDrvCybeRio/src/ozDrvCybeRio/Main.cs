/*
 * Sends SMS through the EmxService SOAP SendSMS operation and keeps a WebServiceHost for incoming
 * notifications. OnInit fills the connection description and, only when SmsServer is present,
 * creates Error and the service host and sets the static Instance. OnInit must therefore run
 * before OnConfigure, OnConnect, OnDisconnect or OnSubmit, because they use Error, _serviceHost or
 * SmsServer. OnConfigure copies the settings into private fields and gives the host its listen
 * URL, and OnConnect and OnDisconnect start and stop the host. OnSubmit splits the message into
 * 160-character parts, builds one EmxSendSmsRequest from the stored fields, and turns the response
 * into a queue result code.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OzCommon;
using ozConnectionAPI;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.ServiceModel;
using System.ServiceModel.Description;
using ozDrvCybeRio.EmxServiceReference;
using ozDrvCybeRio;

namespace ozDrvCybeRio
{
    public class Main : OzConnectionEventsImpl
    {
        /// <summary>
        /// Allowed values for tContentType, checked in OnConfigure with "0" as the default;
        /// OnSubmit later parses the chosen value as a byte.
        /// </summary>
        private static readonly ArrayList ContentTypeArrayList = new ArrayList{ "0", "1", "2", "4", "8" };
        /// <summary>
        /// Allowed values for tReceiptMethod, "0" to "7", with "0" as the default in OnConfigure.
        /// </summary>
        private static readonly ArrayList ReceiptMethodArrayList = new ArrayList { "0", "1", "2", "3", "4", "5", "6", "7" };
        
        /// <summary>
        /// Set in OnInit, and only when SmsServer is not null, so it stays null otherwise and holds
        /// the most recently initialised driver.
        /// </summary>
        public static Main Instance;
        /// <summary>
        /// Created in OnInit and shared with the WebServiceHost; OnSubmit reports every send step
        /// through it.
        /// </summary>
        public OzError Error;

        private OzDrvCybeRio_ConfigForm _form;
        private WebServiceHost _serviceHost;
        private string _sendUrl;
        private string _listenUrl;
        private string _userName;
        private string _password;
        private string _contentType;
        private string _receiptMethod;
        private string _costCentreId;
        private string _pricePoint;
        private string _customBillingTag1;
        private string _customBillingTag2;
        private string _submitAt;
        private string _expireAt;
        private string _expireAfter;
        private string _antisocialStart;
        private string _antisocialEnd;
        private string _customerId;
        private string _serviceId;
        private string _overriddenId;
        private bool _flashMessage;
        private bool _includeEmptyParams;
        /// <summary>
        /// _includeEmptyParams decides whether OnSubmit sends optional values that are empty or do
        /// not parse, using 0 for numbers and the raw string for text.
        /// </summary>
        private bool _overrideId;
        
        public override void OnInit()
        {
            this.Description.ServiceProviderConnectionName = "UK, CybeRio Connection";
            this.Description.ServiceProviderConnectionDescription = "The CybeRio connection allows you to connect to O2 service provider to send messages. This service provider is not capable of receiving incoming messages from O2, only notifications.";
            this.Description.ServiceProviderProtocol = "CybeRio";
            this.Description.Page = "IP SMS connections, service provider specific (SMS)";
            this.Description.LicenceName = "O2T";
            this.Description.Order = 20;

            // Without a SmsServer none of Error, _serviceHost or Instance is created.
            if (this.SmsServer != null)
            {
                this.Error = new OzError(this.SmsServer.Logwriter);
                // Only a default; OnConfigure replaces it with tIncludeEmptyValues, which is
                // itself on by default.
                this._includeEmptyParams = true;
                this._serviceHost = new WebServiceHost(this.Error);
                Instance = this;
            }
        }

        public override System.Windows.Forms.Form OnGetConfigformControl()
        {
            // The form is built on the first call, and every later call returns that same
            // instance.
            return this._form ?? (this._form = new OzDrvCybeRio_ConfigForm());
        }

        public override string OnGetConfigFormControlName()
        {
            return "OzDrvCybeRio.OzDrvCybeRio_ConfigForm";
        }

        public override int OnConnect()
        {
            // The host listens on the address given to it by SetBaseaddress in OnConfigure, so
            // configuration has to come before connecting.
            this._serviceHost.Start();
            return base.OnConnect();
        }

        public override void OnDisconnect()
        {
            this._serviceHost.Stop();
            base.OnDisconnect();
        }

        public override string OnGetNiceName()
        {
            return this.SmsServer.NiceName;
        }

        public override void OnConfigure(OzCommon.ozHashtable settings, StringBuilder error)
        {
            OzValueProperties prop;

            // Each lookup passes the setting key, the settings table, a default where one is
            // given, and the shared error builder, then copies the resulting value into a field.
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tSendUrl", settings, "http://0.0.0.0/soap/emx2ws.asmx", error);
            this._sendUrl = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "tOverrideId", settings, error);
            this._overrideId = prop.GetBoolParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tOverriddenId", settings, "", error);
            this._overriddenId = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tUserNameCredential", settings, "", error);
            this._userName = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tListenUrl", settings, "http://0.0.0.0:2511/receiveSMSNotification", error);
            this._listenUrl = prop.GetStringParamValue;
            // The password key has no leading "t", unlike the other settings, and its default is
            // an empty string.
            prop = OzValueValidator.CheckValue(this.SmsServer.Logwriter, "PasswordCredential", settings, null, "", false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this._password = prop.GetStringParamValue;
            // A stored password carries the "_ENC_" prefix, and Substring(5) strips exactly those
            // five characters before decrypting, so _password always ends up as plain text.
            if (this._password.StartsWith("_ENC_"))
            {
                this._password = OzCypher.Decrypt(this._password.Substring(5), true);
            }
            // The plain password is encrypted again and written back with the prefix, so the
            // settings table only holds the encrypted form. Since an encrypted value is decrypted
            // first, repeated configures never add a second prefix. An empty password is left
            // untouched.
            if (settings.ContainsKey("PASSWORDCREDENTIAL") && this._password.Length > 0)
            {
                settings["PASSWORDCREDENTIAL"] = "_ENC_" + OzCypher.Encrypt(this._password, true);
                prop.ParamValue = settings["PASSWORDCREDENTIAL"];
            }
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCustomerId", settings, "", error);
            this._customerId = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tServiceId", settings, "", error);
            this._serviceId = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValue(this.SmsServer.Logwriter, "tContentType", settings, ContentTypeArrayList, "0", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this._contentType = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValue(this.SmsServer.Logwriter, "tReceiptMethod", settings, ReceiptMethodArrayList, "0", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this._receiptMethod = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCostCentreID", settings, "", error);
            this._costCentreId = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tPricePoint", settings, "", error);
            this._pricePoint = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCustomBillingTag1", settings, "", error);
            this._customBillingTag1 = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tCustomBillingTag2", settings, "", error);
            this._customBillingTag2 = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tSubmitAt", settings, "", error);
            this._submitAt = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tExpireAt", settings, "", error);
            this._expireAt = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tExpireAfter", settings, "", error);
            this._expireAfter = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tAntisocialStart", settings, "", error);
            this._antisocialStart = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOptDef(this.SmsServer.Logwriter, "tAntisocialEnd", settings, "", error);
            this._antisocialEnd = prop.GetStringParamValue;
            prop = OzValueValidator.CheckValueOnOffOff(this.SmsServer.Logwriter, "tFlashMessage", settings, error);
            this._flashMessage = prop.GetBoolParamValue;
            prop = OzValueValidator.CheckValueOnOffOn(this.SmsServer.Logwriter, "tIncludeEmptyValues", settings, error);
            this._includeEmptyParams = prop.GetBoolParamValue;
            // Only the address is set here; the host starts listening later, in OnConnect.
            this._serviceHost.SetBaseaddress(this._listenUrl);

            // The base call comes after every field is assigned.
            base.OnConfigure(settings, error);
        }

        public override int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
        {
            try
            {
                // MessageId is replaced by at most eight digits with no leading zero, so the
                // int.Parse below always fits in an int, since 99,999,999 is below int.MaxValue.
                sms.MessageId = ToIntID(Guid.NewGuid().ToString());
                int custMessageId = int.Parse(sms.MessageId);
                // The part count is 160-character blocks rounded up: 161 characters give 2 parts
                // and an empty message gives 0, which sends an empty details array.
                int messageCount = this.GetMessageCount(sms.MessageData);
                EmxSendSmsRequest request = new EmxSendSmsRequest
                                                {
                                                    username = this._userName,
                                                    password = this._password,
                                                    txSmsMessageDetails = new EmxTxSmsMessageDetails[messageCount]
                                                };
                
                // Optional parameters
                int intValue;
                // When the setting does not parse and empty values are included, TryParse has
                // already set intValue to 0, so 0 is what gets sent.
                if (int.TryParse(this._customerId, out intValue) || this._includeEmptyParams)
                {
                    request.customerId = intValue;
                }
                // The service ID follows the same rule as the customer ID above.
                if (int.TryParse(this._serviceId, out intValue) || this._includeEmptyParams)
                {
                    request.serviceId = intValue;
                }
                
                // ChopMessageData takes the leading 160 characters from messagePart through ref on
                // each pass, so the parts go out in order. All parts share one custMessageId and
                // custMessageRef.
                string messagePart = sms.MessageData;
                for (int i = 0; i < messageCount; i++)
                {
                    // The sender is replaced by _overriddenId only when override is on and that ID
                    // is not empty; otherwise sms.Sender is used.
                    request.txSmsMessageDetails[i] = new EmxTxSmsMessageDetails
                    {
                        custMessageId = custMessageId,
                        custMessageRef = sms.MessageId,
                        messageText = ChopMessageData(ref messagePart),
                        numericDestination = sms.Receiver,
                        smsMmsOriginator = new EmxSmsMmsOriginator()
                        {
                            internationalPhoneNumber = this._overrideId && !string.IsNullOrEmpty(this._overriddenId) ? this._overriddenId : sms.Sender
                        },
                        txSmsAttributes = new EmxTxSmsMessageAttribs()
                        {
                            flashMessage = this._flashMessage,
                            flashMessageSpecified = true,
                            custBillingRef1 = this._customBillingTag1,
                            custBillingRef2 = this._customBillingTag2
                        }
                    };

                    // Optional parameters
                    if (int.TryParse(this._costCentreId, out intValue) || this._includeEmptyParams)
                    {
                        // Setting the matching ...Specified flag makes XmlSerializer write the
                        // value element, and without it the element is left out.
                        // flashMessageSpecified is always true, so the flash flag is always sent.
                        request.txSmsMessageDetails[i].txSmsAttributes.costCentreId = intValue;
                        request.txSmsMessageDetails[i].txSmsAttributes.costCentreIdSpecified = true;
                    }
                    // Content type and receipt method reuse byteValue, so each value is assigned
                    // before the next TryParse overwrites it.
                    byte byteValue;
                    if (byte.TryParse(this._contentType, out byteValue) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.contentType = byteValue;
                        request.txSmsMessageDetails[i].txSmsAttributes.contentTypeSpecified = true;
                    }
                    short shortValue;
                    // Price point is parsed as a short, so a value such as "40000" fails to parse.
                    // It is then left out, or sent as 0 when empty values are included.
                    if (short.TryParse(this._pricePoint, out shortValue) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.pricePoint = shortValue;
                        request.txSmsMessageDetails[i].txSmsAttributes.pricePointSpecified = true;
                    }
                    if (byte.TryParse(this._receiptMethod, out byteValue) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.receiptMethod = byteValue;
                        request.txSmsMessageDetails[i].txSmsAttributes.receiptMethodSpecified = true;
                    }
                    // The string attributes have no Specified flag; with empty values included, an
                    // empty string is assigned as it stands.
                    if (!string.IsNullOrEmpty(this._submitAt) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.submitAt = this._submitAt;
                    }
                    if (!string.IsNullOrEmpty(this._expireAt) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.expireAt = this._expireAt;
                    }
                    if (!string.IsNullOrEmpty(this._expireAfter) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.expireAfter = this._expireAfter;
                    }
                    if (!string.IsNullOrEmpty(this._antisocialStart) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.antisocialStart = this._antisocialStart;
                    }
                    if (!string.IsNullOrEmpty(this._antisocialEnd) || this._includeEmptyParams)
                    {
                        request.txSmsMessageDetails[i].txSmsAttributes.antisocialEnd = this._antisocialEnd;
                    }
                }

                // The send is logged before the call, with MSGID set to the generated message ID.
                this.Error.Report(OzError.OZDRVCYBERIO_INFO_MSGSENDING, "MSGID", sms.MessageId, "MSG", sms.Receiver + ";" + sms.MessageData);
                // A null response falls through to the final ProtocolError return without setting
                // errorCode or errorMessage.
                EmxSendSmsResponse response = ImplSmsSend.SendSmsText(request, this._sendUrl);
                if (response != null)
                {
                    // A response without a result array is reported as NORESULT.
                    if (response.txSmsMessageResult == null)
                    {
                        errorMessage = this.Error.Report(OzError.OZDRVCYBERIO_ERROR_NORESULT);
                        errorCode = OzError.OZDRVCYBERIO_ERROR_NORESULT;
                        return (int)OzQueueItemResultCode.ProtocolError;
                    }
                    
                    // The first rejected part, else the first part, decides the result.
                    EmxTxSmsMessageResult responseResult = Array.Find(response.txSmsMessageResult, r => r.status.value < 0) ?? response.txSmsMessageResult[0];
                    // A status value of zero or more counts as success. For example, part statuses
                    // 0 and -3 select the -3 part, which fails the submit. An empty result array
                    // makes the [0] index throw, and that ends in the catch below.
                    if (responseResult.status.value < 0)
                    {
                        errorMessage = this.Error.Report(OzError.OZDRVCYBERIO_ERROR_NEGATIVERESULT, "MSGID", responseResult.status.value.ToString(), "MSG", responseResult.status.code + " " + responseResult.status.text);
                        errorCode = OzError.OZDRVCYBERIO_ERROR_NEGATIVERESULT;
                        return (int)OzQueueItemResultCode.ProtocolError;
                    }

                    this.Error.Report(OzError.OZDRVCYBERIO_INFO_MSGSENDINGSUCCESS, "MSGID", responseResult.status.value.ToString(), "MSG", responseResult.status.code + " " + responseResult.status.text);
                    // The provider's mtMessageId becomes the callback ID, formatted in invariant
                    // culture; if the element was absent it keeps its default of 0.
                    sms.CallbackId = responseResult.mtMessageId.ToString(CultureInfo.InvariantCulture);
                    return (int)OzQueueItemResultCode.OK;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a parse failure or a missing status, is turned into the
                // sending error and the method returns ProtocolError.
                errorMessage = this.Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORWHILESENDING, "MSG", e.Message);
                errorCode = OzError.OZDRVCYBERIO_ERROR_ERRORWHILESENDING;
            }
            // Reached after a caught exception or a null response.
            return (int)OzQueueItemResultCode.ProtocolError;
        }

        /// <summary>
        /// Each character's code modulo 10 becomes one digit: '3' (51) gives 1, 'a' (97) gives 7
        /// and '-' (45) gives 5. A leading '0' is turned into '1', and only the last eight digits
        /// are kept. A 36-character GUID string therefore always yields eight digits between
        /// 10,000,000 and 99,999,999, and an empty input returns "".
        /// </summary>
        private string ToIntID(string strMessageID)
        {
            string strIDClean = "";
            foreach (Char c in strMessageID)
            {
                strIDClean += "" + (c % 10);
            }

            // This first check matters only for inputs of eight digits or fewer; longer ones are
            // cut and checked again below.
            if (strIDClean.Length > 0 && strIDClean[0] == '0')
            {
                strIDClean = "1" + strIDClean.Substring(1);
            }
            if (strIDClean.Length > 8)
            {
                strIDClean = strIDClean.Substring(strIDClean.Length - 8);
                // Truncation can expose a new leading zero, so the replacement is repeated on the
                // last eight digits.
                if (strIDClean[0] == '0')
                {
                    strIDClean = "1" + strIDClean.Substring(1);
                }
            }

            return strIDClean;
        }
        /// <summary>
        /// Returns the first 160 UTF-16 characters and leaves the rest in message. A 200-character
        /// input returns 160 and leaves 40, while 160 or fewer returns everything and leaves "".
        /// </summary>
        private string ChopMessageData(ref string message)
        {
            if (message.Length > 160)
            {
                string buf = message.Substring(0, 160);
                message = message.Substring(160);
                return buf;
            }

            string ret = message;
            message = "";
            return ret;
        }

        private int GetMessageCount(string message)
        {
            // The result is Length / 160 rounded up: 320 gives 2, 321 gives 3 and 0 gives 0.
            if ((message.Length % 160) != 0)  
                return (message.Length / 160 ) + 1;
            return (message.Length / 160);
        }
    }
}
