/*
 * Receives Parlay X SMS notifications over SOAP and passes each one to the connection it belongs
 * to. Each OzWebServiceHost subclass opens a WCF ServiceHost on one URL, with a single service
 * object that carries that host's MyError. An incoming message becomes an OzConnectionSMS and goes
 * to SmsServer.MessageReceived. A delivery receipt becomes an OzConnectionDeliveryReport, with its
 * status mapped to FAILED, BUFFERED or SUCCESS, and goes to DeliveryReportReceived. Connections
 * picks the target Main from Main.Instances, either by number or by the listener that received the
 * call. MyError and SetBaseaddress must be set before Start, because CreateService copies MyError
 * when the host opens.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using ozConnectionAPI;
using ozDrvSunrise.SendSmsService;

namespace ozDrvSunrise
{
    // The Parlay X SmsNotification interface, as the two listeners serve it
    [ServiceContract(Namespace = "http://www.csapi.org/wsdl/parlayx/sms/notification/v3_1/interface")]
    public interface SmsNotification_notifySmsReception
    {
        /// <summary>
        /// With an empty Action, requests are dispatched by an empty SOAP action. WCF rejects two
        /// operations with the same action in one contract, so each notification has its own
        /// contract and its own listener.
        /// </summary>
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        notifySmsReceptionResponse1 notifySmsReception(notifySmsReceptionRequest request);
    }

    [ServiceContract(Namespace = "http://www.csapi.org/wsdl/parlayx/sms/notification/v3_1/interface")]
    public interface SmsNotification_notifySmsDeliveryReceipt
    {
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        notifySmsDeliveryReceiptResponse1 notifySmsDeliveryReceipt(notifySmsDeliveryReceiptRequest request);
    }

    /// <summary>
    /// ServiceHost is given a ready service object in Start, and WCF accepts that only with
    /// InstanceContextMode.Single. The single concurrency mode lets that one object handle one
    /// request at a time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ImplSmsNotification_notifySmsReception : SmsNotification_notifySmsReception
    {
        /// <summary>
        /// Set by the hosting listener in CreateService. It is used to report errors and, through
        /// Connections.Find, to pick the connection when the number matches none.
        /// </summary>
        public OzError MyError;

        public notifySmsReceptionResponse1 notifySmsReception(notifySmsReceptionRequest request)
        {
            // A request without a message is only reported as 5502, and an empty response is still
            // returned, so the caller always gets a normal reply.
            if (request == null || request.notifySmsReception == null || request.notifySmsReception.message == null)
            {
                MyError.Report(5502);
            }
            else
            {
                SmsMessage message = request.notifySmsReception.message;
                OzConnectionSMS mo = new OzConnectionSMS();
                // Addresses arrive as URIs: "tel:+12345" becomes "+12345", and an address without
                // "tel:" is kept as it is.
                mo.Sender = Connections.Number(message.senderAddress);
                mo.Receiver = Connections.Number(message.smsServiceActivationNumber);
                mo.MessageData = message.message;
                // Local time of arrival at this listener; no time is taken from the notification.
                mo.ReceivedTime = DateTime.Now;

                // Looked up by the receiving (service activation) number. When that number is
                // unknown, the connection whose listener got the call is used, else Main.Instance.
                Main main = Connections.Find(mo.Receiver, MyError);
                // Logs the sender and receiver joined by ";" before the message is handed on.
                main.myError.Report(5532, "MSG", mo.Sender + ";" + mo.Receiver);
                main.SmsServer.MessageReceived(mo);
            }
            return new notifySmsReceptionResponse1 { notifySmsReceptionResponse = new notifySmsReceptionResponse() };
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ImplSmsNotification_notifySmsDeliveryReceipt : SmsNotification_notifySmsDeliveryReceipt
    {
        public OzError MyError;

        public notifySmsDeliveryReceiptResponse1 notifySmsDeliveryReceipt(notifySmsDeliveryReceiptRequest request)
        {
            if (request == null || request.notifySmsDeliveryReceipt == null || request.notifySmsDeliveryReceipt.deliveryStatus == null)
            {
                MyError.Report(5502);
            }
            else
            {
                DeliveryInformation status = request.notifySmsDeliveryReceipt.deliveryStatus;
                OzConnectionDeliveryReport delivery = new OzConnectionDeliveryReport();
                delivery.Receiver = Connections.Number(status.address);
                // The correlator becomes the reference id, so the report can be matched to the
                // send request that used the same correlator.
                delivery.ReferenceMessageId = request.notifySmsDeliveryReceipt.correlator;
                // The enum member name, for example "DeliveredToTerminal", kept as readable text
                // next to the mapped code.
                delivery.StatusMessage = status.deliveryStatus.ToString();
                // DeliveredToNetwork and DeliveredToTerminal both fall to the default and count as
                // SUCCESS, as does any numeric value the enum does not define.
                switch (status.deliveryStatus)
                {
                    case SendSmsService.DeliveryStatus.DeliveryImpossible:
                    case SendSmsService.DeliveryStatus.DeliveryNotificationNotSupported:
                        delivery.StatusCode = ozConnectionAPI.DeliveryStatus.FAILED;
                        break;
                    case SendSmsService.DeliveryStatus.DeliveryUncertain:
                    case SendSmsService.DeliveryStatus.MessageWaiting:
                        delivery.StatusCode = ozConnectionAPI.DeliveryStatus.BUFFERED;
                        break;
                    default:
                        delivery.StatusCode = ozConnectionAPI.DeliveryStatus.SUCCESS;
                        break;
                }

                // No number is passed, so Find never searches by number here. The connection is
                // always the one whose MyError is this listener's, else Main.Instance.
                Main main = Connections.Find(null, MyError);
                main.myError.Report(5531, "MSGID", delivery.ReferenceMessageId, "MSG", delivery.Receiver + ";" + delivery.StatusMessage);
                main.SmsServer.DeliveryReportReceived(delivery);
            }
            return new notifySmsDeliveryReceiptResponse1(new notifySmsDeliveryReceiptResponse());
        }
    }

    static class Connections
    {
        /// <summary>
        /// The connection registered under the number (with or without its "+"), else the one whose
        /// listener received the notification.
        /// </summary>
        public static Main Find(string number, OzError listenerError)
        {
            Main main;
            // Tries the number as given, then with its leading '+' removed. For example, "+4179"
            // finds a key "+4179" or "4179", while "4179" does not find a key "+4179".
            if (number != null && (Main.Instances.TryGetValue(number, out main) || Main.Instances.TryGetValue(number.TrimStart('+'), out main)))
                return main;
            // Falls back to the first instance whose myError is the listener's OzError. If none
            // matches, Main.Instance is returned, which may be null when nothing is registered.
            return Main.Instances.Values.FirstOrDefault(m => m.myError == listenerError) ?? Main.Instance;
        }

        public static string Number(string address)
        {
            // Only a lowercase "tel:" prefix is removed; other schemes pass through unchanged, and
            // a null address stays null.
            return address != null && address.StartsWith("tel:") ? address.Substring(4) : address;
        }
    }

    // Hosts one notification listener (BasicHttpBinding) on a URL
    public abstract class OzWebServiceHost
    {
        /// <summary>
        /// Must be set before Start; CreateService passes it to the service object, and Start and
        /// Stop report through it.
        /// </summary>
        public OzError MyError;
        private ServiceHost host;
        private Uri baseAddress;
        private string endpointname;
        private string url;

        protected abstract Type Contract { get; }

        protected abstract object CreateService();

        public void SetBaseaddress(string specUrl)
        {
            url = specUrl;
            // An empty URL leaves the previous baseAddress and endpointname in place, but Start
            // then does nothing because url is empty.
            if (string.IsNullOrEmpty(specUrl))
            {
                return;
            }

            int i = specUrl.LastIndexOf("/", StringComparison.Ordinal);
            baseAddress = new Uri(specUrl.Substring(0, i + 1));
            endpointname = specUrl.Substring(i + 1);
        }

        public void Start()
        {
            // Calling Start while a host is open, or with no URL, does nothing, so a second
            // listener is never opened on the same object.
            if (string.IsNullOrEmpty(url) || host != null)
            {
                return;
            }

            try
            {
                // A new service object is created on every Start, carrying the MyError current at
                // that moment.
                host = new ServiceHost(CreateService(), baseAddress);
                host.AddServiceEndpoint(Contract, new BasicHttpBinding(), endpointname);
                host.Open();
                MyError.Report(5529, "MSG", url);
            }
            catch (Exception ex)
            {
                // A host that failed to open cannot be closed, so it is aborted. The "?." covers a
                // constructor that threw before host was assigned. Resetting host to null lets a
                // later Start try again.
                host?.Abort();
                host = null;
                MyError.Report(5500, "MSG", ex.Message);
            }
        }

        public void Stop()
        {
            if (host == null)
            {
                return;
            }

            try
            {
                // Close lets calls in progress finish. If it fails, Abort tears the host down
                // instead, and in both cases host is cleared so Start can reopen it.
                host.Close();
                MyError.Report(5530, "MSG", url);
            }
            catch (Exception ex)
            {
                host.Abort();
                MyError.Report(5501, "MSG", ex.Message);
            }
            host = null;
        }
    }

    public class OzWebServiceHost_notifySmsReception : OzWebServiceHost
    {
        protected override Type Contract
        {
            get { return typeof(SmsNotification_notifySmsReception); }
        }

        protected override object CreateService()
        {
            return new ImplSmsNotification_notifySmsReception { MyError = MyError };
        }
    }

    public class OzWebServiceHost_notifySmsDeliveryReceipt : OzWebServiceHost
    {
        protected override Type Contract
        {
            get { return typeof(SmsNotification_notifySmsDeliveryReceipt); }
        }

        protected override object CreateService()
        {
            return new ImplSmsNotification_notifySmsDeliveryReceipt { MyError = MyError };
        }
    }
}

namespace ozDrvSunrise.SendSmsService
{
    /// <summary>
    /// Unwrapped, so the SOAP body is the notifySmsDeliveryReceipt element itself, in the local
    /// schema namespace.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class notifySmsDeliveryReceiptRequest
    {
        [MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local", Order = 0)]
        [XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
        public notifySmsDeliveryReceipt notifySmsDeliveryReceipt;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class notifySmsDeliveryReceipt
    {
        public string correlator;
        public DeliveryInformation deliveryStatus;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class DeliveryInformation
    {
        public string address;
        public DeliveryStatus deliveryStatus;
    }

    /// <summary>
    /// XmlSerializer reads and writes these member names as element text, so each name must match
    /// the schema value exactly. An unknown value makes deserialization of the request fail.
    /// </summary>
    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public enum DeliveryStatus
    {
        DeliveredToNetwork,
        DeliveryUncertain,
        DeliveryImpossible,
        MessageWaiting,
        DeliveredToTerminal,
        DeliveryNotificationNotSupported,
    }

    /// <summary>
    /// Empty element returned as the body of the reply.
    /// </summary>
    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class notifySmsDeliveryReceiptResponse
    {
    }

    /// <summary>
    /// Unwrapped like the receipt request: the body element is notifySmsReception.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class notifySmsReceptionRequest
    {
        [MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local", Order = 0)]
        [XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
        public notifySmsReception notifySmsReception;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class notifySmsReception
    {
        public string correlator;
        public SmsMessage message;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class SmsMessage
    {
        /// <summary>
        /// The fields map by name to child elements of the message element.
        /// </summary>
        public string message;
        public string senderAddress;
        public string smsServiceActivationNumber;
    }

    /// <summary>
    /// The reply body is a single empty notifySmsReceptionResponse element.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class notifySmsReceptionResponse1
    {
        [MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local", Order = 0)]
        [XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
        public notifySmsReceptionResponse notifySmsReceptionResponse;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v3_1/local")]
    public class notifySmsReceptionResponse
    {
    }
}
