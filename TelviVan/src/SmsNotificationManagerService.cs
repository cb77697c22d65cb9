/*
 * Calls the Parlay X SmsNotificationManager SOAP service, which starts and stops notifications of
 * incoming SMS. Both calls carry header, which has the RequestSOAPHeader type from the SendSms
 * client, so one header object can serve both clients. startSmsNotification registers a
 * SimpleReference, an activation number and criteria. stopSmsNotification then cancels the
 * registration by its correlator, so the caller must keep the correlator it used. Both responses
 * are empty elements, so a call succeeds when Invoke returns without throwing a SOAP fault.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace telviVan.SmsNotificationManagerService
{
	// Client of the Parlay X SmsNotificationManager service (document/literal, bare); its header is the SendSms one
	[WebServiceBinding(Name = "SmsNotificationManagerBinding", Namespace = "http://www.csapi.org/wsdl/parlayx/sms/notification_manager/v2_3/service")]
	public class SmsNotificationManagerService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Because this is the SendSms type, it serializes under the common v2_1 namespace with
		/// RequestSOAPHeader as its root element.
		/// </summary>
		public SendSmsService.RequestSOAPHeader header;

		[SoapHeader("header")]
		[SoapDocumentMethod("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlElement("startSmsNotificationResponse", Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
		public startSmsNotificationResponse startSmsNotification([XmlElement("startSmsNotification", Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")] startSmsNotification startSmsNotification1)
		{
			object[] results = Invoke("startSmsNotification", new object[] { startSmsNotification1 });
			return (startSmsNotificationResponse)results[0];
		}

		[SoapHeader("header")]
		[SoapDocumentMethod("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlElement("stopSmsNotificationResponse", Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
		public stopSmsNotificationResponse stopSmsNotification([XmlElement("stopSmsNotification", Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")] stopSmsNotification stopSmsNotification1)
		{
			object[] results = Invoke("stopSmsNotification", new object[] { stopSmsNotification1 });
			return (stopSmsNotificationResponse)results[0];
		}
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
	public class startSmsNotification
	{
		public SimpleReference reference;
		public string smsServiceActivationNumber;
		public string criteria;
	}

	/// <summary>
	/// The service answers with a bare element that has no content.
	/// </summary>
	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
	public class startSmsNotificationResponse
	{
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
	public class stopSmsNotification
	{
		public string correlator;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/notification_manager/v2_3/local")]
	public class stopSmsNotificationResponse
	{
	}

	/// <summary>
	/// This is a separate class from the SendSms SimpleReference, but it has the same type name and
	/// namespace, so both produce identical XML.
	/// </summary>
	[XmlType(TypeName = "SimpleReference", Namespace = "http://www.csapi.org/schema/parlayx/common/v2_1")]
	public class SimpleReference
	{
		public string endpoint;
		public string interfaceName;
		public string correlator;
	}
}
