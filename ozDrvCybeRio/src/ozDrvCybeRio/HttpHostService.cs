/*
 * Turns an incoming SMS status notification into a delivery report and hands it to the SMS server.
 * Any exception is reported as a receive error rather than thrown back to the caller.
 */
using System;
using ozConnectionAPI;


namespace ozDrvCybeRio
{
    public class HttpHostService : SmsNotification
    {
        public void ReceiveSMSNotification(EmxSendSMSNotification receiveSMSNotification)
        {
            try
            {

                // A null notification or txtMessageStatus throws here, and the catch below handles
                // it.
                OzConnectionDeliveryReport deliveryReport = new OzConnectionDeliveryReport
                {
                    ReferenceMessageId = receiveSMSNotification.txtMessageStatus.mtMessageId.ToString(),
                    Receiver = receiveSMSNotification.txtMessageStatus.numericDestination,
                    StatusMessage = receiveSMSNotification.txtMessageStatus.deliveryStatus
                };


                // sendStatus 3 becomes success and 4 becomes failure; any other value is forwarded
                // as InvalidStatusReport rather than dropped.
                switch (receiveSMSNotification.txtMessageStatus.sendStatus)
                {

                    case 3:
                        deliveryReport.StatusCode = DeliveryStatus.DeliverySuccess;
                        break;

                    case 4:
                        deliveryReport.StatusCode = DeliveryStatus.DeliveryFailure;
                        break;

                    default:
                        deliveryReport.StatusCode = DeliveryStatus.InvalidStatusReport;
                        break;
                }

                Main.Instance.SmsServer.DeliveryReportReceived(deliveryReport);
            }
            catch (Exception ex)
            {
                // Only the exception message is reported, and no delivery report is forwarded.
                Main.Instance.Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORWHILERECEIVING, "MSG", ex.Message);
            }
        }
    }
}
