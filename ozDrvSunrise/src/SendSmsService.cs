/*
 * Client types for a single sendSms operation, used with the XmlSerializer. Each data class maps
 * to elements in the local schema namespace. sendSms carries the request, and sendSmsResponse
 * carries the per-recipient results with their message info.
 */
using System.Net;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace ozDrvSunrise.SendSmsService
{
    // Client of the SmsLink SendSms service (document/literal, bare); the account goes as HTTP Basic credentials
    [WebServiceBinding(Name = "SendSmsBinding", Namespace = "http://www.csapi.org/wsdl/parlayx/sms/send/v3_1/service")]
    public class SendSmsService : SoapHttpClientProtocol
    {
        /// <summary>
        /// The SOAP action is empty. Bare style makes the parameter itself the body element, named
        /// sendSms as its XmlElement attribute says.
        /// </summary>
        [SoapDocumentMethod("", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("sendSmsResponse", Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
        public sendSmsResponse sendSms([XmlElement("sendSms", Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")] sendSms sendSms1)
        {
            // Invoke finds the operation by method name; results[0] holds the deserialized
            // sendSmsResponse.
            object[] results = Invoke("sendSms", new object[] { sendSms1 });
            return (sendSmsResponse)results[0];
        }
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class sendSms
    {
        /// <summary>
        /// XmlElement on an array writes one addresses element per recipient, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("addresses")]
        public string[] addresses;
        public string senderName;
        public ChargingInformation charging;
        public string message;
        public string correlator;
        /// <summary>
        /// Being a bool, this is always written, as true or false.
        /// </summary>
        public bool requestDeliveryReport;
        /// <summary>
        /// Each parameter becomes its own smppParameters element, with no wrapper.
        /// </summary>
        [XmlElement("smppParameters")]
        public SmppParam[] smppParameters;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class sendSmsResponse
    {
        /// <summary>
        /// Each result element is read into one array entry.
        /// </summary>
        [XmlElement("result")]
        public SendSmsResult[] result;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class SendSmsResult
    {
        /// <summary>
        /// Each messageInfo element is read into one array entry.
        /// </summary>
        [XmlElement("messageInfo")]
        public MessageInfo[] messageInfo;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class MessageInfo
    {
        public string submitResult;
        public string submitResultDesc;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class ChargingInformation
    {
        public string description;
        public string currency;
        public decimal amount;
        [XmlIgnore]
        public bool amountSpecified;
        public string code;
    }

    [XmlType(Namespace = "http://www.csapi.org/schema/parlayx/sms/send/v3_1/local")]
    public class SmppParam
    {
        public string key;
        /// <summary>
        /// The verbatim identifier lets the field serialise as an element named "string".
        /// </summary>
        public string @string;
    }
}
