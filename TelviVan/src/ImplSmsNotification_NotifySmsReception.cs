/*
 * Receives incoming SMS over WCF and copies the sender, receiver, text and correlator into an
 * OzConnectionSMS, which is handed to the shared Main instance's SmsServer through
 * MessageReceived. A missing request is only reported, and an empty acknowledgement is always
 * returned.
 */
using System;
using System.ServiceModel;

using OzCommon;
using ozConnectionAPI;
using TelviVan;

namespace telviVan
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single)]
    public class ImplSmsNotification_NotifySmsReception : SmsNotification_NofitySmsReception
    {
        Main _mainInstance;

        public ImplSmsNotification_NotifySmsReception(Main mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public SmsNotificationReceiverService.notifySmsReceptionResponse1 notifySmsReception(SmsNotificationReceiverService.notifySmsReceptionRequest request)
        {
            if(request == null || request.notifySmsReception == null)
            {
                _mainInstance.Error.Report(5710);//NullReference in notifySmsReception
			}
			else
            {
                OzConnectionSMS mo = new OzConnectionSMS();
                mo.MessageId = request.notifySmsReception.correlator;
                // Both addresses lose their first four characters; one shorter than that makes
                // Substring throw before MessageReceived is reached.
                mo.Sender = request.notifySmsReception.message.senderAddress.Substring(4);
                mo.MessageData = request.notifySmsReception.message.message;
                mo.Receiver = request.notifySmsReception.message.smsServiceActivationNumber.Substring(4);
                // TagOptional and Userstr each take the result of a separate GetLinkId call.
                mo.TagOptional = _mainInstance.GetLinkId();
                mo.Userstr = _mainInstance.GetLinkId();

                _mainInstance.SmsServer.MessageReceived(mo);
            }

            return new SmsNotificationReceiverService.notifySmsReceptionResponse1 { notifySmsReceptionResponse = new SmsNotificationReceiverService.notifySmsReceptionResponse() };
        }
    }
}
