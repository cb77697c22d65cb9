/*
 * Declares the WCF contracts and message types through which the two listeners receive Parlay X
 * notifications: delivery receipts for sent SMS and incoming SMS. Each interface has a single
 * operation with an empty Action, so requests that carry an empty SOAPAction are routed to it. The
 * implementation receives a request message contract and returns a response one. The contracts are
 * unwrapped, so the SOAP body holds just one local-namespace element, which XmlSerializer reads
 * and writes in place of the DataContract serializer. The response bodies are empty and serve only
 * as acknowledgements.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace telviVan
{
	// The Parlay X SmsNotification interface, as the two listeners serve it
	[ServiceContract(Namespace = "http://www.csapi.org/wsdl/parlayx/sms/notification/v2_2/interface")]
	public interface SmsNotification_NofitySmsDeliveryReceipt
	{
		/// <summary>
		/// SupportFaults lets faults for this operation be serialized with XmlSerializer too.
		/// </summary>
		[OperationContract(Action = "", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		SmsNotificationReceiverService.notifySmsDeliveryReceiptResponse1 notifySmsDeliveryReceipt(SmsNotificationReceiverService.notifySmsDeliveryReceiptRequest request);
	}

	[ServiceContract(Namespace = "http://www.csapi.org/wsdl/parlayx/sms/notification/v2_2/interface")]
	public interface SmsNotification_NofitySmsReception
	{
		[OperationContract(Action = "", ReplyAction = "*")]
		[XmlSerializerFormat(SupportFaults = true)]
		SmsNotificationReceiverService.notifySmsReceptionResponse1 notifySmsReception(SmsNotificationReceiverService.notifySmsReceptionRequest request);
	}
}

namespace telviVan.SmsNotificationReceiverService
{
	/// <summary>
	/// IsWrapped = false puts the notifySmsDeliveryReceipt element directly into the SOAP body,
	/// with no operation wrapper around it.
	/// </summary>
	[MessageContract(IsWrapped = false)]
	public class notifySmsDeliveryReceiptRequest
	{
		[MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local", Order = 0)]
		[XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
		public notifySmsDeliveryReceipt notifySmsDeliveryReceipt;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class notifySmsDeliveryReceipt
	{
		public string correlator;
		public DeliveryInformation deliveryStatus;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class DeliveryInformation
	{
		public string address;
		/// <summary>
		/// This field is the enum below, and XmlSerializer matches the incoming text against the
		/// member names, so renaming a member changes which status string it accepts.
		/// </summary>
		public DeliveryStatus deliveryStatus;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public enum DeliveryStatus
	{
		DeliveredToNetwork,
		DeliveryUncertain,
		DeliveryImpossible,
		MessageWaiting,
		DeliveredToTerminal,
		DeliveryNotificationNotSupported,
	}

	[MessageContract(IsWrapped = false)]
	public class notifySmsDeliveryReceiptResponse1
	{
		[MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local", Order = 0)]
		[XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
		public notifySmsDeliveryReceiptResponse notifySmsDeliveryReceiptResponse;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class notifySmsDeliveryReceiptResponse
	{
	}

	[MessageContract(IsWrapped = false)]
	public class notifySmsReceptionRequest
	{
		[MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local", Order = 0)]
		[XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
		public notifySmsReception notifySmsReception;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class notifySmsReception
	{
		public string correlator;
		/// <summary>
		/// This holds the SmsMessage element, and its own message field carries the text.
		/// </summary>
		public SmsMessage message;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class SmsMessage
	{
		public string message;
		public string senderAddress;
		public string smsServiceActivationNumber;
	}

	[MessageContract(IsWrapped = false)]
	public class notifySmsReceptionResponse1
	{
		[MessageBodyMember(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local", Order = 0)]
		[XmlElement(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
		public notifySmsReceptionResponse notifySmsReceptionResponse;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification/v2_2/local")]
	public class notifySmsReceptionResponse
	{
	}
}
