/*
 * Connects the SMS server to an SMSC through ParlayX SOAP services: it reads settings, sends
 * outgoing messages, and runs two local web service hosts that receive delivery receipts and
 * incoming messages. OnInit creates the hosts and receiver objects, and OnConfigure loads settings
 * and sets the hosts' base addresses. OnConnect starts the hosts and registers for incoming SMS
 * notifications, and OnShutdown unregisters and stops them. Every outgoing call carries a header
 * whose password is an MD5 of the provider id, the password and a timestamp. The link id and the
 * correlator are shared state: header inspection of inbound requests updates the link id under
 * _objectLock, and the correlator feeds both registration and delivery report strings.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ServiceModel;

using OzCommon;
using ozConnectionAPI;
using telviVan;
using SendSmsService = telviVan.SendSmsService;
using SmsNotificationManagerService = telviVan.SmsNotificationManagerService;
using SmsNotificationReceiverService = telviVan.SmsNotificationReceiverService;

namespace TelviVan
{
    public class Main : OzConnectionEventsImpl
    {
        TelviVan_ConfigForm _form;
		WebServiceHost _notificationHost;
        WebServiceHost _messageHost;

		public OzError Error;
        ImplSmsNotification_NofitySmsDeliveryReceipt _deliveryReceiptObj;
        ImplSmsNotification_NotifySmsReception _notifySmsReceptionObj;

        string _sendUrl;
        string _receiveNotificationUrl;
        string _receiveMessageUrl;
        string _spId;
        string _spPassword;
        string _serviceId;
		string _serviceSubscriptionAddress;
		string _paymentAddress;
        string _senderName;
        string _description;
        string _code;
        string _currency;
        int _amount;
        bool _requestDeliveryReport;
        bool _appendChargingInformation;
        /// <summary>
        /// Records whether registration succeeded. OnConnect reads and sets it under _objectLock,
        /// and a successful stop clears it.
        /// </summary>
        bool _startSmsNotificationIssued;
        string _correlator;
        object _objectLock;

        /// <summary>
        /// Local time as 14 digits, from year down to seconds. Each call site takes one value and
        /// uses it both in the header and in the password hash, so the two always agree.
        /// </summary>
        string TimeStamp { get { return DateTime.Now.ToString("yyyyMMddHHmmss"); } }

		public override void OnInit()
        {
			Description.ServiceProviderConnectionName = "SAG ParlayX SOAP/XML Service Provider";
            Description.ServiceProviderConnectionDescription = "SAG ParlayX SOAP/XML Service Provider uses ParlayX Web Services to connect to the SMSC of your choice. You can send and receive incoming SMSes or notifications with this service provider";
            Description.ServiceProviderProtocol = "SagParlayX";
			Description.Page = "IP SMS connections (SMS)";
			Description.LicenceName = "SAG";
            Description.Order = 20;

			// The error log, the lock, the receivers and both hosts exist only when SmsServer is
			// present here. The other overrides use them without null checks.
			if (SmsServer != null)
            {
                Error = new OzError(SmsServer.Logwriter);
                _objectLock = new object();
                _startSmsNotificationIssued = false;
                _notifySmsReceptionObj = new ImplSmsNotification_NotifySmsReception(this);
                _deliveryReceiptObj = new ImplSmsNotification_NofitySmsDeliveryReceipt(this);
                // Receipts go to the host built on the delivery receipt object and incoming
                // messages to the host built on the reception object. Both hosts get this instance
                // to call back into.
                _notificationHost = new WebServiceHost(typeof(SmsNotification_NofitySmsDeliveryReceipt), this._deliveryReceiptObj, this);
                _messageHost = new WebServiceHost(typeof(SmsNotification_NofitySmsReception), this._notifySmsReceptionObj, this);
                
            }
		}

		public override Form OnGetConfigformControl()
		{
			// Created on first request and reused afterwards.
			return (_form ?? (_form = new TelviVan_ConfigForm()));
		}

		public override string OnGetConfigFormControlName()
		{
			return "TelviVan.TelviVan_ConfigForm";
		}

        public override int OnConnect()
        {
            // Both hosts are started before the registration call, which names _receiveMessageUrl
            // as the endpoint for incoming SMS.
            _messageHost.Start();
            _notificationHost.Start();

            lock (_objectLock)
            {
                // Registration runs once unless tForceStartSmsNotification is on. The flag stays
                // false after a failed attempt, so the next connect tries again.
                if (!_startSmsNotificationIssued || _forceStartSmsNotification)
                {
					_startSmsNotificationIssued = IssueStartSmsNotification();
                }
            }

            return base.OnConnect();
        }

        public override void OnDisconnect()
        {
            _messageHost.Stop();
            _notificationHost.Stop();

            base.OnDisconnect();
        }

        public override void OnShutdown()
        {
            // Unregisters with the SMSC before stopping the local hosts. A failed stop is only
            // reported, and shutdown continues.
            IssueStopSmsNotification();
            OnDisconnect();
            base.OnShutdown();
        }

        /// <summary>
        /// These settings are loaded by OnConfigure. _forceStartSmsNotification is also read by
        /// OnConnect, and _overrideLinkId by SetLinkId.
        /// </summary>
        bool _overrideLinkId;
        string _smsServiceActivationNumber;
        string _smsNotificationUrl;
        string _criteria;
        bool _forceStartSmsNotification;
        bool _autoGenerateCorrelator;
        bool _useConfigCorrelator;
        bool _useBothCorrelator;
        bool _useUserSenderName;

        public override void OnConfigure(ozHashtable settings, StringBuilder error)
        {
            base.OnConfigure(settings, error);

            // Every setting follows the same pattern: validate it with a default, report problems
            // into error, then copy the typed value into a field.
            OzValueProperties v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSendUrl", settings, "http://0.0.0.0:2555/soap/sendSms", error);
            _sendUrl = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tIncomingNotificationUrl", settings, "http://0.0.0.0:2556/notifySmsDeliveryReceipt", error);
			_receiveNotificationUrl = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tIncomingMessageUrl", settings, "http://0.0.0.0:2557/notifySmsReception", error);
            _receiveMessageUrl = v.GetStringParamValue;
            
			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSpId", settings, "", error);
            _spId = v.GetStringParamValue;

            //Force encryption for SpPassword
            v = OzValueValidator.CheckValue(SmsServer.Logwriter, "PasswordSpPassword", settings, null, "", false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            // A stored value that starts with _ENC_ is decrypted here, so _spPassword holds the
            // plain value that the hash calls need.
            _spPassword = v.GetStringParamValue;
            if (_spPassword.StartsWith("_ENC_"))
            {
                _spPassword = OzCypher.Decrypt(_spPassword.Substring(5), true);
            }
            // A non-empty password is written back encrypted under the upper-case key, so the
            // settings keep the _ENC_ form from then on. An empty password is left as it is.
            if (settings.ContainsKey("PASSWORDSPPASSWORD"))
            {
                if (_spPassword.Length > 0)
                {
                    settings["PASSWORDSPPASSWORD"] = "_ENC_" + OzCypher.Encrypt(_spPassword, true);
                    v.ParamValue = settings["PASSWORDSPPASSWORD"];
                }
            }
            
			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tServiceId", settings, "", error);
            _serviceId = v.GetStringParamValue;

            v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tServiceSubscriptionAddress", settings, "", error);
            _serviceSubscriptionAddress = v.GetStringParamValue;

            v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tPaymentAddress", settings, "", error);
            _paymentAddress = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSenderName", settings, "", error);
            _senderName = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDescription", settings, "", error);
            _description = v.GetStringParamValue;

            v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tAmount", settings, "", error);
            // _amount takes effect in OnSubmit only when it is above zero.
            _amount = v.GetInt32ParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCurrency", settings, "", error);
            _currency = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCode", settings, "", error);
            _code = v.GetStringParamValue;

            v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCorrelator", settings, "", error);
            _correlator = v.GetStringParamValue;


            v = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tSendReceiptRequest", settings, error);
            _requestDeliveryReport = v.GetBoolParamValue;

			v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tAppendChargingInformation", settings, error);
            _appendChargingInformation = v.GetBoolParamValue;

            //Override linkid if it has already been set
            v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tOverrideLinkid", settings, error);
            _overrideLinkId = v.GetBoolParamValue;

            //service activation number
			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSmsServiceActivationNumber", settings, "", error);
            _smsServiceActivationNumber = v.GetStringParamValue;

            //notificationurl
			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSmsNotificationUrl", settings, "http://0.0.0.0:2555/SmsNotificationManagerService/services/SmsNotificationManager", error);
            _smsNotificationUrl = v.GetStringParamValue;

			v = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCriteria", settings, "", error);
            _criteria = v.GetStringParamValue;

            v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tForceStartSmsNotification", settings, error);
            _forceStartSmsNotification = v.GetBoolParamValue;
            
			v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tAutoGenerateCorrelator", settings, error);
            _autoGenerateCorrelator = v.GetBoolParamValue;

			v = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tUseConfigCorrelator", settings, error);
            _useConfigCorrelator = v.GetBoolParamValue;

			v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tUseBothCorrelator", settings, error);
            _useBothCorrelator = v.GetBoolParamValue;

			v = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tUseUserSenderName", settings, error);
            _useUserSenderName = v.GetBoolParamValue;

			// This is only a warning at configure time. OnSubmit still refuses every message with
			// 5708 while this combination stays configured.
			if (_appendChargingInformation && string.IsNullOrEmpty(_description))
            {
                Error.Report(5723);
            }

			//Incoming notifications
			this._notificationHost.SetBaseaddress(this._receiveNotificationUrl);
			this._messageHost.SetBaseaddress(this._receiveMessageUrl);
        }
        
		public override int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
        {
            try
            {
                //Convert messageid to integer
                sms.MessageId = ToIntID(sms.MessageId);
                // The numeric id also becomes the callback id and, below, the receipt correlator,
                // so a delivery receipt's correlator equals this message's id.
                sms.CallbackId = sms.MessageId;

				SendSmsService.sendSms request = new SendSmsService.sendSms();
				// One recipient per request, with the receiver wrapped as a tel: address.
				request.addresses = new string[] { String.Format("tel:{0}", sms.Receiver) };
				request.message = sms.MessageData;
				
				// The sending user's name takes priority over the configured sender name. With
				// neither, senderName stays unset.
				if (_useUserSenderName)
				{
					request.senderName = sms.Username;
				}
				else if (!string.IsNullOrEmpty(_senderName))
				{
					request.senderName = _senderName;
				}
                if (_appendChargingInformation)
                {
                    if (string.IsNullOrEmpty(_description))
                    {
                        errorMessage = Error.Report(5708);//Appendchargingoption on, but no description provided.
                        errorCode = 5708;
                        return (int)OzQueueItemResultCode.ProtocolError;
                    }
                    SendSmsService.ChargingInformation charging = new SendSmsService.ChargingInformation();
                    charging.description = _description;
                    charging.amount = _amount;
                    // amountSpecified decides whether amount is serialized at all. For example, an
                    // amount of 0 or below is left out, while description, code and currency are
                    // still sent.
                    charging.amountSpecified = (_amount > 0);
                    charging.code = _code;
                    charging.currency = _currency;
                    request.charging = charging;
                }

                if (_requestDeliveryReport)
                {
                    SendSmsService.SimpleReference reference = new SendSmsService.SimpleReference();
                    // The SMSC is asked to send the receipt to _receiveNotificationUrl, which the
                    // delivery receipt host serves, tagged with this correlator.
                    reference.correlator = sms.MessageId;
                    reference.endpoint = _receiveNotificationUrl;
                    reference.interfaceName = "SmsNotification";
                    request.receiptRequest = reference;
                }

                string timeStamp = TimeStamp;
                SendSmsService.RequestSOAPHeader header = new SendSmsService.RequestSOAPHeader();
                header.spId = _spId;
                // The password is sent as the upper-case hex MD5 of spId, password and timestamp
                // joined together. The timestamp travels in the same header so the receiver can
                // rebuild the hash.
                header.spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp);
                header.serviceId = _serviceId;
                header.timeStamp = timeStamp;
                // OA and FA fall back to the receiver when no subscription or payment address is
                // configured; for example, receiver 123 gives tel:123 for both.
                header.OA = String.IsNullOrEmpty(_serviceSubscriptionAddress) ? String.Format("tel:{0}", sms.Receiver) : String.Format("tel:{0}", _serviceSubscriptionAddress);
                header.FA = String.IsNullOrEmpty(_paymentAddress) ? String.Format("tel:{0}", sms.Receiver) : String.Format("tel:{0}", _paymentAddress);
                // Uses the latest link id taken from inbound headers. It stays null until one has
                // arrived.
                header.linkid = _linkId;

                // HTTP 500 replies come back as exceptions carrying the SMSC's reason and end up
                // in the catch below as 5709.
                SendSmsService.sendSmsResponse result = ImplSmsSend.SendSms(request, _sendUrl, header, this);
                if (result != null)
                {
                    if (!String.IsNullOrEmpty(result.result))
                    {
						// A non-empty result counts as accepted and is kept on the message in
						// TagOptional.
						sms.TagOptional = result.result;
                        errorMessage = Error.Report(5733, "MSG", result.result);
                        errorCode = 5733;
                        return (int)OzQueueItemResultCode.OK; //Ok
                    }
                    else
                    {
						errorMessage = Error.Report(5709, "MSG", "Unknown error has occured.");
                        errorCode = 5709;
                        return (int)OzQueueItemResultCode.ProtocolError; //try later, because result is unknown
                    }
                }
                else
                {
                    errorMessage = Error.Report(5709, "MSG", "Empty response received from server.");
                    errorCode = 5709;
                    return (int)OzQueueItemResultCode.ProtocolError; //try later
                }
            }
            catch (Exception e)
            {
                // Every failure, whether a network error or a parsed SMSC fault, maps to 5709 and
                // ProtocolError instead of reaching the caller.
                errorMessage = Error.Report(5709, "MSG", e.Message);
                errorCode = 5709;
                return (int)OzQueueItemResultCode.ProtocolError; //try later
            }
        }
        
        string _linkId;
        /// <summary>
        /// Called by the message inspector for each inbound request that carries a link id. The
        /// first value is kept, and later values replace it only when tOverrideLinkid is on.
        /// </summary>
        public void SetLinkId(string linkId)
        {
            lock (_objectLock)
            {
                // This branch is also taken when the incoming value is null or empty, so such a
                // value can be stored and reported as well.
                if (String.IsNullOrEmpty(_linkId))
                {
                    _linkId = linkId;
					Error.Report(5734, "MSG", _linkId);
                    return;
                }
                if (_overrideLinkId)
                {
                    _linkId = linkId;
					Error.Report(5734, "MSG", _linkId);
                }
            }
        }


        /// <summary>
        /// Builds the semicolon-separated receipt text from the address with its first four
        /// characters (the tel: prefix) dropped, the correlators and the status. For example,
        /// tel:123 with correlator 4567 and status DeliveredToTerminal gives
        /// 123;4567;DeliveredToTerminal. tUseBothCorrelator takes precedence over
        /// tUseConfigCorrelator. The address must be at least four characters long, or Substring
        /// throws.
        /// </summary>
        public string GetDeliveryReportString(SmsNotificationReceiverService.notifySmsDeliveryReceiptRequest request)
        {
            if (_useBothCorrelator)
            {
                return String.Format("{0};{1};{2};{3}", request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4), request.notifySmsDeliveryReceipt.correlator, _correlator, request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
            }

            if (_useConfigCorrelator)
            {
                return String.Format("{0};{1};{2}", request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4), _correlator, request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
            }

            return String.Format("{0};{1};{2}", request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4), request.notifySmsDeliveryReceipt.correlator, request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
        }
        
        /// <summary>
        /// Read under the same lock that SetLinkId writes under.
        /// </summary>
        public string GetLinkId()
        {
            lock (_objectLock)
            {
                return _linkId;
            }
        }

        bool IssueStartSmsNotification()
        {
            try
            {
				Error.Report(5735, "MSG", "startSmsNotification");
                SmsNotificationManagerService.startSmsNotification notification = new SmsNotificationManagerService.startSmsNotification();

                if (_autoGenerateCorrelator)
                {
                    // The generated value replaces the configured correlator and is what
                    // IssueStopSmsNotification sends later, so start and stop use the same value.
                    _correlator = GenerateCorrelator();
                }
                
                SmsNotificationManagerService.SimpleReference reference = new SmsNotificationManagerService.SimpleReference();
                reference.correlator = _correlator;
                // Incoming SMS are to be delivered to the message host's URL.
                reference.endpoint = _receiveMessageUrl;
                reference.interfaceName = "notifySmsReception";

                notification.reference = reference;

                notification.smsServiceActivationNumber = _smsServiceActivationNumber;
                // An empty criteria setting is sent as null rather than as an empty string.
                notification.criteria = String.IsNullOrEmpty(_criteria) ? null : _criteria;

                string timeStamp = TimeStamp;
                SendSmsService.RequestSOAPHeader header = new SendSmsService.RequestSOAPHeader();
                header.spId = _spId;
                header.spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp);
                header.serviceId = _serviceId;
                header.timeStamp = timeStamp;

                // The header uses the send service's type, although the call goes to the
                // notification manager URL.
                SmsNotificationManagerService.startSmsNotificationResponse result = ImplStartNotification.SendStartNotification(notification, _smsNotificationUrl, header, this);
                if (result != null)
                {
                    return true;
                }
                else
                {
                    Error.Report(5711, "MSG", "No result received from SMSC");
                    return false;
                }
            }
            catch (Exception e)
            {
                // A failure whose message contains Duplicate counts as success, so OnConnect sets
                // the flag and no 5711 is logged.
                if (e.Message.Contains("Duplicate"))
                {
                    return true;
                }
                Error.Report(5711, "MSG", e.Message);
                return false;
            }
        }

        bool IssueStopSmsNotification()
        {
            try
            {
				Error.Report(5735, "MSG", "stopSmsNotification");
                SmsNotificationManagerService.stopSmsNotification notification = new SmsNotificationManagerService.stopSmsNotification();
                // Sends whatever _correlator holds now, which is the value generated at start when
                // auto generation is on.
                notification.correlator = this._correlator;
                
                string timeStamp = TimeStamp;
                SendSmsService.RequestSOAPHeader header = new SendSmsService.RequestSOAPHeader();
                header.spId = _spId;
                header.spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp);
                header.serviceId = _serviceId;
                header.timeStamp = timeStamp;

                SmsNotificationManagerService.stopSmsNotificationResponse result = ImplStartNotification.SendStopNotification(notification, _smsNotificationUrl, header, this);
                if (result != null)
                {
                    // Clearing the flag lets a later OnConnect register again.
                    _startSmsNotificationIssued = false;
                    return true;
                }
                else
                {
                    Error.Report(5712, "MSG", "No result received from SMSC");
                    return false;
                }
            }
            catch (Exception e)
            {
                Error.Report(5712, "MSG", e.Message);
                return false;
            }
        }

        //ParlayX requires int transactionid.
        string ToIntID(string strMessageID)
        {
            // An empty id gives an empty result, because the loop never runs and both leading-zero
            // checks need digits.
            string strSeedResult = "";
            //Reduce every character to a number from 0 - 9
            foreach (char ch in strMessageID)
            {
                char c = ch;
                // Each character becomes its code modulo 10, one digit per character. For example,
                // 'a' (97) gives 7 and '1' (49) gives 9, so a1 becomes 79.
                c %= (char)10;
                strSeedResult += (int)c;
            }

            //Assure the first digit is not a zero
            if (strSeedResult.Length > 0 && strSeedResult[0] == '0') strSeedResult = '1' + strSeedResult.Substring(1,strSeedResult.Length-1);

            //Keep only the last 8 digits
            if (strSeedResult.Length > 8)
            {
                // For example, 0123456789 maps to 8901234567. The last 8 digits are 01234567, and
                // the leading-zero rule turns that into 11234567.
                strSeedResult = strSeedResult.Substring(strSeedResult.Length - 8);
                if (strSeedResult[0] == '0') strSeedResult = '1' + strSeedResult.Substring(1, strSeedResult.Length - 1);
            }

                //Return the result
            return strSeedResult;
        }

        string GenerateCorrelator()
        {
            string strResult = System.Guid.NewGuid().ToString();
            // A GUID string is 36 characters long, so ToIntID returns 8 digits and the first 5 are
            // kept.
            strResult = ToIntID(strResult).Substring(0,5);
            return strResult;
        }

        /// <summary>
        /// Encoding.ASCII replaces each non-ASCII character with '?' before hashing. The result is
        /// always 32 upper-case hex characters, two per hash byte.
        /// </summary>
        string CalculateMd5Hash(string input)
        {
            // Create a new instance of the MD5 object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array
            byte[] data = Encoding.ASCII.GetBytes(input);

            // Hash the data.
            byte[] hashbytes = md5Hasher.ComputeHash(data);

            // Build the final string by converting each byte
            // into hex and appending it to a StringBuilder
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashbytes.Length; i++)
            {
                sb.Append(hashbytes[i].ToString("X2"));
            }
            
            // Return the hexadecimal string.
            return sb.ToString();
        }

        /// <summary>
        /// Splits off the first 160 characters and leaves the rest in message. For example, 200
        /// characters returns 160 and leaves 40, while 160 or fewer are returned whole and message
        /// becomes empty.
        /// </summary>
        string ChopMessageData(ref string message)
        {
            if (message.Length > 160)
            {
                string result = message.Substring(0, 160);
                message = message.Substring(160);
                return result;
            }

            string r = message;
            message = "";
            return r;
        }

        /// <summary>
        /// Counts 160-character parts, rounding up: 161 gives 2, 320 gives 2, and an empty message
        /// gives 0.
        /// </summary>
        int GetMessageCount(string message)
        {
            if (message.Length%160 != 0)
            {
                return (message.Length/160)+1;
            }
            return (message.Length/160);
        }
    }
}
