/*
 * Receives SMS delivery receipts over WCF and turns each one into an OzConnectionDeliveryReport
 * for the shared Main instance's SmsServer. The report takes its receiver and reference from the
 * receipt and its text from Main.GetDeliveryReportString. The provider status is folded into three
 * codes: failed, buffered or success. Each receipt is logged through Main.Error before it is
 * passed on, and an empty response is always returned, even when the request was missing.
 */
using System;
using System.ServiceModel;

using OzCommon;
using ozConnectionAPI;
using TelviVan;

namespace telviVan
{
    /// <summary>
    /// With Single concurrency, WCF runs one call at a time on a service instance, so one instance
    /// never handles two receipts at once.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single)]
    public class ImplSmsNotification_NofitySmsDeliveryReceipt : SmsNotification_NofitySmsDeliveryReceipt
    {
        /// <summary>
        /// Set by the constructor; every call reaches the error reporter and the SMS server through
        /// it.
        /// </summary>
        public Main _mainInstance;


        public ImplSmsNotification_NofitySmsDeliveryReceipt(Main mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public SmsNotificationReceiverService.notifySmsDeliveryReceiptResponse1 notifySmsDeliveryReceipt(SmsNotificationReceiverService.notifySmsDeliveryReceiptRequest request)
        {
            // A missing request or body is only reported, so nothing reaches SmsServer and the
            // empty response is still sent.
            if (request == null || request.notifySmsDeliveryReceipt == null)
            {
                _mainInstance.Error.Report(5710);//NullReference in notifySmsDeliveryReceipt
            }
            else
            {
                OzConnectionDeliveryReport delivery = new OzConnectionDeliveryReport();

                // Drops the first four characters of the address; an address shorter than four
                // characters makes Substring throw.
                delivery.Receiver = request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4);
                delivery.Sender = "";
                delivery.ReferenceMessageId = request.notifySmsDeliveryReceipt.correlator;

                delivery.StatusMessage = _mainInstance.GetDeliveryReportString(request);

                //Delivery can be :
                //DeliveredToNetwork, DeliveryImpossible, DeliveryNotificationNotSupported, DeliveryUncertain, DeliveredToTerminal, MessageWaiting
                switch (request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus)
                {
                    case SmsNotificationReceiverService.DeliveryStatus.DeliveryImpossible: //This is failure
                    case SmsNotificationReceiverService.DeliveryStatus.DeliveryNotificationNotSupported: //This is failure
                        delivery.StatusCode = DeliveryStatus.FAILED;
                        break;
                    case SmsNotificationReceiverService.DeliveryStatus.DeliveryUncertain: //We have to wait for another deliveryReport
                    case SmsNotificationReceiverService.DeliveryStatus.MessageWaiting: //We have to wait for another deliveryReport
                        delivery.StatusCode = DeliveryStatus.BUFFERED;
                        break;
                    case SmsNotificationReceiverService.DeliveryStatus.DeliveredToNetwork: //This is delivered
                    case SmsNotificationReceiverService.DeliveryStatus.DeliveredToTerminal: //This is delivered
                        delivery.StatusCode = DeliveryStatus.SUCCESS;
                        break;
                }

                string strLogInfo = String.Format("[Address: {0}, Correlator: {1}, DeliveryStatus: {2}]", request.notifySmsDeliveryReceipt.deliveryStatus.address.Substring(4), request.notifySmsDeliveryReceipt.correlator, request.notifySmsDeliveryReceipt.deliveryStatus.deliveryStatus);
                _mainInstance.Error.Report(5736, "MSG", strLogInfo);
                
                // The report is passed on only after the log line is written, so a receipt is
                // logged even if SmsServer fails on it.
                _mainInstance.SmsServer.DeliveryReportReceived(delivery);
            }

            return new SmsNotificationReceiverService.notifySmsDeliveryReceiptResponse1 { notifySmsDeliveryReceiptResponse = new SmsNotificationReceiverService.notifySmsDeliveryReceiptResponse() };
        }
    }
}
