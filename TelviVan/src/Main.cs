/*
 * Implements an SMS connection that sends messages to a SOAP sendSms service and receives delivery
 * receipts and incoming messages through two local web service hosts. OnInit creates the error
 * reporter, the lock and both hosts. OnConfigure reads every setting and points the hosts at their
 * URLs. OnConnect starts the hosts and registers for incoming SMS once, and OnShutdown unregisters
 * before stopping them. SetLinkId, GetLinkId and GetDeliveryReportString are public and share the
 * link id and correlator with the sending code, with the link id guarded by _objectLock.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using telviVan.SendSmsService;
using telviVan.SmsNotificationManagerService;
using OzCommon;
using ozConnectionAPI;

namespace TelviVan
{
	// -----------------------------------------------------------------------------------------------
	// this is the main class that represents the connection

	public class Main : OzConnectionEventsImpl
	{
		// protected attributes used in the implementation
		//---------------------------------------------------------------------------
		private telviVan.TelviVan_ConfigForm _form;

		/// <summary>
		/// Both hosts are created only in OnInit when SmsServer is present. They are started and
		/// stopped together by OnConnect and OnDisconnect.
		/// </summary>
		private telviVan.WebServiceHost _notificationHost;
		private telviVan.WebServiceHost _messageHost;

		public telviVan.OzError Error;

		private telviVan.ImplSmsNotification_NofitySmsDeliveryReceipt _deliveryReceiptObj;
		private telviVan.ImplSmsNotification_NotifySmsReception _notifySmsReceptionObj;

		private string _sendUrl;
		private string _receiveNotificationUrl;
		private string _receiveMessageUrl;

		private string _spId;
		private string _spPassword;
		private string _serviceId;

		private string _serviceSubscriptionAddress;
		private string _paymentAddress;

		private string _senderName;
		private string _description;
		private string _code;
		private string _currency;

		/// <summary>
		/// Stays null until SetLinkId first stores a value, and is copied into the header of every
		/// sendSms request.
		/// </summary>
		private string _linkId;

		private int _amount;

		private bool _requestDeliveryReport;
		private bool _appendChargingInformation;
		/// <summary>
		/// Set to true after a successful start notification and cleared after a successful stop,
		/// so OnConnect does not register twice.
		/// </summary>
		private bool _startSmsNotificationIssued;

		// Start SMS notification attributes
		//---------------------------------------------------------------------------
		private string _correlator;

		/// <summary>
		/// Guards _linkId and the start-notification check in OnConnect.
		/// </summary>
		private object _objectLock;

		private bool _overrideLinkId;

		private string _smsServiceActivationNumber;
		private string _smsNotificationUrl;
		private string _criteria;

		private bool _forceStartSmsNotification;
		private bool _autoGenerateCorrelator;
		private bool _useConfigCorrelator;
		private bool _useBothCorrelator;
		private bool _useUserSenderName;

		/// <summary>
		/// Local time as 14 digits with no separators; callers read it once per request, so the
		/// header timestamp and the hashed password use the same value.
		/// </summary>
		private string TimeStamp
		{
			get { return DateTime.Now.ToString("yyyyMMddHHmmss"); }
		}


		// Called by the host to initialize the connection
		//---------------------------------------------------------------------------
		public override void OnInit()
		{	// obligatory: setting info in this connection's description
			Description.ServiceProviderConnectionName        = "SAG ParlayX SOAP/XML Service Provider";
			Description.ServiceProviderConnectionDescription =
				"SAG ParlayX SOAP/XML Service Provider uses ParlayX Web Services to connect to the SMSC of your choice."
				+ " You can send and receive incoming SMSes or notifications with this service provider";
			Description.ServiceProviderProtocol = "SagParlayX";
			Description.Page      = "IP SMS connections (SMS)";
			Description.LicenceName = "SAG";
			Description.Order = 20;

			// Without a server only the description is set, and the error reporter, lock and hosts
			// stay null, which the other methods need.
			if (SmsServer != null)
			{
				// A OzError instance is needed for error reporting
				Error = new telviVan.OzError(SmsServer.Logwriter);

				_objectLock = new object();
				
				_startSmsNotificationIssued = false;
		
				_notifySmsReceptionObj = new telviVan.ImplSmsNotification_NotifySmsReception(this);
				_deliveryReceiptObj = new telviVan.ImplSmsNotification_NofitySmsDeliveryReceipt(this);

				// Each host receives the service contract type, the object that handles calls, and
				// this connection.
				_notificationHost = new telviVan.WebServiceHost(typeof(telviVan.SmsNotification_NofitySmsDeliveryReceipt), _deliveryReceiptObj, this);
				_messageHost = new telviVan.WebServiceHost(typeof(telviVan.SmsNotification_NofitySmsReception), _notifySmsReceptionObj, this);
			}
		}

		// Called by the host to get a config form.
		//---------------------------------------------------------------------------
		public override Form OnGetConfigformControl()
		{
			if (_form == null) // lazy instantiation
			{
				_form = new telviVan.TelviVan_ConfigForm();
			}
			return _form;
		}

		// Called by the host to get the name of the configuration form control
		//---------------------------------------------------------------------------
		public override string OnGetConfigFormControlName()
		{
			return "TelviVan.TelviVan_ConfigForm";
		}

		// Called by the host to issue the connection wants to go online 
		//---------------------------------------------------------------------------
		public override int OnConnect()
		{
			// The hosts are started before registration, so the reception endpoint named in the
			// start notification is already being served.
			_messageHost.Start();
			_notificationHost.Start();

			lock (_objectLock)
			{
				// The flag holds the result of the last attempt, so a failed registration is
				// retried on the next connect, and the force option re-registers every time.
				if (!_startSmsNotificationIssued || _forceStartSmsNotification)
				{
					_startSmsNotificationIssued = IssueStartSmsNotification();
				} 
			}
			

			return base.OnConnect();
		}

		// Called by the host to information the connection wants to go offline 
		//---------------------------------------------------------------------------
		public override void OnDisconnect()
		{
			_messageHost.Stop();
			_notificationHost.Stop();

			base.OnDisconnect();
		}

		// Called by the host to issue the connection is shutting down
		//---------------------------------------------------------------------------
		public override void OnShutdown()
		{
			// Unregistration comes before the hosts are stopped; its result is ignored, and a
			// failure is only reported.
			IssueStopSmsNotification();

			OnDisconnect();

			base.OnShutdown();
		}

		// Called by the host to give configuration info for the connection
		//---------------------------------------------------------------------------
		public override void OnConfigure(OzCommon.ozHashtable settings, StringBuilder error)
		{
			base.OnConfigure(settings, error);

			// Common configurations
			//
			OzValueProperties props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSendUrl", settings, "http://0.0.0.0:2555/soap/sendSms", error);
			_sendUrl = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tIncomingNotificationUrl", settings, "http://0.0.0.0:2556/notifySmsDeliveryReceipt", error);
			_receiveNotificationUrl = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tIncomingMessageUrl", settings, "http://0.0.0.0:2557/notifySmsReception", error);
			_receiveMessageUrl = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSpId", settings, "", error);
			_spId = props.GetStringParamValue;

			props = OzValueValidator.CheckValue(SmsServer.Logwriter, "PasswordSpPassword", settings, null, "",
					false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
			_spPassword = props.GetStringParamValue;

			// A stored value starting with "_ENC_" is decrypted after removing that 5-character
			// prefix.
			if (_spPassword.StartsWith("_ENC_"))
			{
				_spPassword = OzCypher.Decrypt(_spPassword.Substring(5), true);
			}

			// Encrypt in UI:
			// Replace the plain text password with the encrypted password
			if (settings.ContainsKey("PASSWORDSPPASSWORD"))
				if (_spPassword.Length > 0)
				{
					// A non-empty password in the settings is written back encrypted with the
					// prefix, so a plain value entered in the form is saved in encrypted form; an
					// empty password leaves the entry unchanged.
					settings["PASSWORDSPPASSWORD"] = "_ENC_" + OzCypher.Encrypt(_spPassword, true);
					props.ParamValue = settings["PASSWORDSPPASSWORD"];
				}

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tServiceId", settings, "", error);
			_serviceId = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tServiceSubscriptionAddress", settings, "", error);
			_serviceSubscriptionAddress = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tPaymentAddress", settings, "", error);
			_paymentAddress = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSenderName", settings, "", error);
			_senderName = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tDescription", settings, "", error);
			_description = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tAmount", settings, "", error);
			_amount = props.GetInt32ParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCurrency", settings, "", error);
			_currency = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCode", settings, "", error);
			_code = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCorrelator", settings, "", error);
			// This configured value can be replaced by a generated one in
			// IssueStartSmsNotification when auto-generation is on.
			_correlator = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tSendReceiptRequest", settings, error);
			// Delivery receipt requests default to on, and the charging and link id override
			// options default to off.
			_requestDeliveryReport = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tAppendChargingInformation", settings, error);
			_appendChargingInformation = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tOverrideLinkid", settings, error);
			_overrideLinkId = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSmsServiceActivationNumber", settings, "", error);
			_smsServiceActivationNumber = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSmsNotificationUrl", settings, "http://0.0.0.0:2555/SmsNotificationManagerService/services/SmsNotificationManager", error);
			_smsNotificationUrl = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCriteria", settings, "", error);
			_criteria = props.GetStringParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tForceStartSmsNotification", settings, error);
			_forceStartSmsNotification = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tAutoGenerateCorrelator", settings, error);
			_autoGenerateCorrelator = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tUseConfigCorrelator", settings, error);
			// Defaults to on; GetDeliveryReportString chooses its output format from this and the
			// next flag.
			_useConfigCorrelator = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tUseBothCorrelator", settings, error);
			_useBothCorrelator = props.GetBoolParamValue;

			props = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tUseUserSenderName", settings, error);
			_useUserSenderName = props.GetBoolParamValue;

			// Logic check

			if (_appendChargingInformation && string.IsNullOrEmpty(_description))
			{
				// This is only reported, and configuration continues; OnSubmit then refuses each
				// message with its own error while the combination remains.
				Error.Report(5723);
			}

			// Base addresses are set at the end of every configure call, but the hosts only listen
			// once OnConnect starts them.
			_notificationHost.SetBaseaddress(_receiveNotificationUrl);
			_messageHost.SetBaseaddress(_receiveMessageUrl);
		}

		public override int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
		{
			try
			{
				// The message id is reduced to at most 8 digits and also used as the callback id,
				// and the delivery receipt correlator below uses the same value.
				sms.MessageId = ToIntID(sms.MessageId);
				sms.CallbackId = sms.MessageId;

				sendSms request = new sendSms();
				// Exactly one receiver is sent, prefixed with "tel:".
				request.addresses = new string[] { string.Format("tel:{0}", sms.Receiver) };
				request.message = sms.MessageData;

				// The user name wins whenever the option is on, even if it is empty; otherwise a
				// configured sender name is used, and with neither the field stays unset.
				if (_useUserSenderName)
				{
					request.senderName = sms.Username;
				}
				else if (!String.IsNullOrEmpty(_senderName))
				{
					request.senderName = _senderName;
				}

				if (_appendChargingInformation)
				{
					if (string.IsNullOrEmpty(_description))
					{
						errorMessage = Error.Report(5708);
						errorCode = 5708;
						return (int)OzQueueItemResultCode.ProtocolError;
					}

					telviVan.SendSmsService.ChargingInformation chargingInformation = new telviVan.SendSmsService.ChargingInformation();
					chargingInformation.description = _description;
					chargingInformation.amount = _amount;
					// By the XmlSerializer "Specified" convention, an amount of zero or less is
					// left out of the message.
					chargingInformation.amountSpecified = _amount > 0;
					chargingInformation.code = _code;
					chargingInformation.currency = _currency;

					request.charging = chargingInformation;
				}

				if (_requestDeliveryReport)
				{
					telviVan.SendSmsService.SimpleReference deliveryNotificationReference = new telviVan.SendSmsService.SimpleReference();
					deliveryNotificationReference.correlator = sms.MessageId;
					// Receipts are directed to the delivery receipt host's URL, carrying the
					// message id as correlator.
					deliveryNotificationReference.endpoint = _receiveNotificationUrl;
					deliveryNotificationReference.interfaceName = "SmsNotification";

					request.receiptRequest = deliveryNotificationReference;
				}

				// The timestamp is read once, so the header field and the value hashed into the
				// password match.
				string timeStamp = TimeStamp;

				telviVan.SendSmsService.RequestSOAPHeader header = new telviVan.SendSmsService.RequestSOAPHeader();
				header.spId = _spId;
				// The password is sent as the uppercase hex MD5 of spId, password and timestamp
				// joined; for spId "a", password "b" and timestamp T, the text "abT" is hashed.
				header.spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp);
				header.serviceId = _serviceId;
				header.timeStamp = timeStamp;

				// OA and FA fall back to the receiver's number when their addresses are not
				// configured.
				header.OA = string.IsNullOrEmpty(_serviceSubscriptionAddress) ? string.Format("tel:{0}", sms.Receiver) : string.Format("tel:{0}", _serviceSubscriptionAddress);
				header.FA = string.IsNullOrEmpty(_paymentAddress) ? string.Format("tel:{0}", sms.Receiver) : string.Format("tel:{0}", _paymentAddress);
				// Carries the link id last stored by SetLinkId, or null if none has been stored.
				header.linkid = _linkId;

				//Do the actual send
				sendSmsResponse response = telviVan.ImplSmsSend.SendSms(request, _sendUrl, header, this);

				if (response != null)
				{
					// Only a non-empty result counts as success; it is kept in TagOptional and
					// reported, while an empty result or a null response gives ProtocolError with
					// code 5709.
					if (!String.IsNullOrEmpty(response.result))
					{
						sms.TagOptional = response.result;
						errorMessage = Error.Report(5733, "MSG", response.result);
						errorCode = 5733;

						return (int)OzQueueItemResultCode.OK;
					}
					errorMessage = Error.Report(5709, "MSG", "Unknown error has occured.");
					errorCode = 5709;

					return (int)OzQueueItemResultCode.ProtocolError;
				}
				errorMessage = Error.Report(5709, "MSG", "Empty response received from server.");
				errorCode = 5709;

				return (int)OzQueueItemResultCode.ProtocolError;
			}
			catch (Exception ex)
			{
				// Any exception, including one thrown while converting the id or building the
				// request, becomes ProtocolError with code 5709 and the exception text.
				errorMessage = Error.Report(5709, "MSG", ex.Message);
				errorCode = 5709;

				return (int)OzQueueItemResultCode.ProtocolError;
			}
		}

		/// <summary>
		/// Whenever the stored link id is null or empty, the incoming value is stored; after that,
		/// a new value replaces it only when override is on, and each stored value is reported.
		/// </summary>
		public void SetLinkId(string linkId)
		{
			lock (_objectLock)
			{
				if (String.IsNullOrEmpty(_linkId))
				{
					this._linkId = linkId;
					Error.Report(5734, "MSG", this._linkId);
				}
				else if (_overrideLinkId)
				{
					this._linkId = linkId;

					Error.Report(5734, "MSG", this._linkId);
				}
			}
		}

		/// <summary>
		/// Substring(4) drops the four characters of the "tel:" prefix, and an address shorter than
		/// four characters throws. The "both" option takes precedence over the config-correlator
		/// option, and without either one the receipt's own correlator is used.
		/// </summary>
		public string GetDeliveryReportString(telviVan.SmsNotificationReceiverService.notifySmsDeliveryReceiptRequest request)
		{
			if (_useBothCorrelator)
			{	// Both correlator
				// for example: 36201230987;0001234567;12301239871098741234;DeliveredToNetwork
				return string.Format(
				"{0};{1};{2};{3}",
				request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4),
				request.notifySmsDeliveryReceipt.correlator,
				_correlator,
				request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
			}
			else if (!_useConfigCorrelator)
			{
				// for example: 36201230987;12301239871098741234;DeliveredToNetwork
				return string.Format(
				"{0};{1};{2}",
				request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4),
				request.notifySmsDeliveryReceipt.correlator,
				request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
			}
			else
			{
				// for example: 36201230987;0001234567;DeliveredToNetwork
				return string.Format(
				"{0};{1};{2}",
				request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4),
				_correlator,
				request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
			}
		}

		/// <summary>
		/// The value is read under the same lock that SetLinkId writes under.
		/// </summary>
		public string GetLinkId()
		{
			string linkId;

			lock (_objectLock)
			{
				linkId = _linkId;
			}

			return linkId;
		}

		// Helper methods
		//---------------------------------------------------------------------------
		private bool IssueStartSmsNotification()
		{
			try
			{
				Error.Report(5735, "MSG", "startSmsNotification");

				// With auto-generation on, every registration gets a fresh correlator, which the
				// stop request and GetDeliveryReportString then use.
				if (_autoGenerateCorrelator)
				{
					_correlator = GenerateCorrelator();
				}

				startSmsNotification smsNotificationRequest = new startSmsNotification();
				smsNotificationRequest.reference = new telviVan.SmsNotificationManagerService.SimpleReference();
				smsNotificationRequest.reference.correlator = _correlator;
				smsNotificationRequest.reference.endpoint = _receiveMessageUrl;
				smsNotificationRequest.reference.interfaceName = "notifySmsReception";
				smsNotificationRequest.smsServiceActivationNumber = _smsServiceActivationNumber;

				// An empty criteria value is sent as null instead of an empty string.
				smsNotificationRequest.criteria = string.IsNullOrEmpty(_criteria) ? null : _criteria;

				var timeStamp = TimeStamp;

				// The header type from the send service is reused here, with only credentials,
				// service id and timestamp filled in.
				var header = new telviVan.SendSmsService.RequestSOAPHeader
				{
					spId = _spId,
					spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp),
					serviceId = _serviceId,
					timeStamp = timeStamp
				};

				startSmsNotificationResponse response = telviVan.ImplStartNotification.SendStartNotification(smsNotificationRequest, _smsNotificationUrl, header, this);

				// Any non-null response counts as success; its content is not inspected.
				if (response != null)
				{
					return true;
				}

				Error.Report(5711, "MSG", "No result received from SMSC");

				return false;
			}
			catch (Exception ex)
			{
				// An exception whose message contains "Duplicate" (case-sensitive) is treated as
				// success, so OnConnect marks the notification as issued and does not retry it.
				if (ex.Message.Contains("Duplicate"))
				{
					return true;
				}
				
				Error.Report(5711, "MSG", ex.Message);
				return false;
			}
		}

		private bool IssueStopSmsNotification()
		{
			try
			{
				Error.Report(5735, "MSG", "stopSmsNotification");

				stopSmsNotification smsNotificationRequest = new stopSmsNotification();
				// The current correlator is used, which is the generated one when auto-generation
				// is on.
				smsNotificationRequest.correlator = _correlator;

				var timeStamp = TimeStamp;

				var header = new telviVan.SendSmsService.RequestSOAPHeader
				{
					spId = _spId,
					spPassword = CalculateMd5Hash(_spId + _spPassword + timeStamp),
					serviceId = _serviceId,
					timeStamp = timeStamp
				};

				stopSmsNotificationResponse response = telviVan.ImplStartNotification.SendStopNotification(smsNotificationRequest, _smsNotificationUrl, header, this);

				if (response != null)
				{
					// The flag is cleared only when the stop succeeds, so a failed stop leaves
					// OnConnect believing the registration is still active.
					_startSmsNotificationIssued = false;
					
					return true;
				}

				Error.Report(5712, "MSG", "No result received from SMSC");

				return false;
			}
			catch (Exception ex)
			{
				Error.Report(5712, "MSG", ex.Message);

				return false;
			}
		}
		
		/// <summary>
		/// Each character's code modulo 10 is appended as one digit; for example, "ab" gives
		/// 97%10=7 and 98%10=8, so "78". A leading zero becomes 1, longer results keep their last 8
		/// digits with the leading digit fixed again, and empty input gives an empty string.
		/// </summary>
		private string ToIntID(string strMessageID)
		{
			string strRet = "";
			foreach (char c in strMessageID)
			{
				// decimal digit
				strRet += c % 10;
			}
			// leading should not be zero
			if ((strRet.Length > 0) && strRet[0] == '0') strRet = "1" + strRet.Substring(1);
			// take the last 8 chars (that's all the protocol can handle)
			if (strRet.Length > 8)
			{
				strRet = strRet.Substring(strRet.Length - 8);
				// leading should not be zero
				if (strRet[0] == '0') strRet = "1" + strRet.Substring(1);
			}

			return strRet;
		}

		private string GenerateCorrelator()
		{
			// A GUID string has 36 characters, giving 36 digits cut to the last 8, of which the
			// first 5 are kept, so the first digit is never zero.
			return ToIntID(Guid.NewGuid().ToString()).Substring(0,5);
		}

		/// <summary>
		/// Returns 32 uppercase hex characters; the input is ASCII-encoded, so any non-ASCII
		/// character is hashed as '?'.
		/// </summary>
		private string CalculateMd5Hash(string input)
		{
			// step 1, calculate MD5 hash from input
			MD5 md5 = System.Security.Cryptography.MD5.Create();
			byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);

			// step 2, convert byte array to hex string
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("X2"));
			}

			return sb.ToString();
		}

		// One SMS = 160 chars
		private string ChopMessageData(ref string message)
		{
			string chopped;
			// Removes the first 160 characters from message and returns them; a message of 160
			// characters or fewer is returned whole and message becomes empty.
			if (message.Length > 160)
			{
				chopped = message.Substring(0, 160);
				message = message.Substring(160);
				return chopped;
			}
			else
			{
				chopped = message;
				message = "";
				return chopped;
			}
		}

		/// <summary>
		/// Rounds the length up to whole 160-character parts: 161 gives 2, 320 gives 2, and an
		/// empty string gives 0.
		/// </summary>
		private int GetMessageCount(string message)
		{
			if ((message.Length % 160) != 0)
			{
				return (message.Length / 160) + 1;
			}
			return message.Length / 160;
		}
	}
}
