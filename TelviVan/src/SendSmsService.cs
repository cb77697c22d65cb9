/*
 * Sends SMS through the Parlay X SendSms SOAP service and defines the XML types for the request,
 * the response and the header. The caller sets header, and the SoapHeader attribute attaches it to
 * every sendSms call. The caller then builds a sendSms body and calls sendSms. Invoke serializes
 * the body as one bare literal element and casts the single element that comes back to
 * sendSmsResponse. The charging, receipt-reference and header types use the common schema
 * namespace, and the body types use the local one.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace telviVan.SendSmsService
{
	// Client of the Parlay X SendSms service (document/literal, bare)
	[WebServiceBinding(Name = "SendSmsBinding", Namespace = "http://www.csapi.org/wsdl/parlayx/sms/send/v2_2/service")]
	public class SendSmsService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Whatever this holds when sendSms runs is what goes out, so fill it before each call.
		/// </summary>
		public RequestSOAPHeader header;

		[SoapHeader("header")]
		[SoapDocumentMethod("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
		[return: XmlElement("sendSmsResponse", Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v2_2/local")]
		public sendSmsResponse sendSms([XmlElement("sendSms", Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v2_2/local")] sendSms sendSms1)
		{
			object[] results = Invoke("sendSms", new object[] { sendSms1 });
			// Bare parameter style yields exactly one return element, so results[0] is the whole
			// response.
			return (sendSmsResponse)results[0];
		}
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v2_2/local")]
	public class sendSms
	{
		/// <summary>
		/// XmlElement flattens the array, so each address is written as its own addresses element
		/// with no wrapper around them.
		/// </summary>
		[XmlElement("addresses")]
		public string[] addresses;
		public string senderName;
		public ChargingInformation charging;
		public string message;
		public SimpleReference receiptRequest;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v2_2/local")]
	public class sendSmsResponse
	{
		public string result;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/common/v2_1")]
	public class ChargingInformation
	{
		public string description;
		public string currency;
		public decimal amount;
		/// <summary>
		/// This follows the XmlSerializer "Specified" convention: amount is written only when
		/// amountSpecified is true, so setting amount alone sends no amount.
		/// </summary>
		[XmlIgnore]
		public bool amountSpecified;
		public string code;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/common/v2_1")]
	public class SimpleReference
	{
		public string endpoint;
		public string interfaceName;
		public string correlator;
	}

	[XmlType(Namespace = "http://www.csapi.org/schema/parlayx/common/v2_1")]
	[XmlRoot(Namespace = "http://www.csapi.org/schema/parlayx/common/v2_1", IsNullable = false)]
	public class RequestSOAPHeader : SoapHeader
	{
		public string spId;
		public string spPassword;
		public string serviceId;
		public string timeStamp;
		public string OA;
		public string FA;
		public string linkid;
	}
}
