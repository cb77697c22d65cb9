/*
 * SOAP RPC client for a service with Login, SendSMSToPhones and Logoff operations. Each method
 * passes its arguments, in order, to Invoke and then reads values back from the reply array. Login
 * fills sk, fn and uid through ref parameters, and that sk is what the other two calls take. The
 * constructor sets no Url, so the caller must assign one before any call.
 */
namespace ozDrvMadarWS.MadarWSIf {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ISSMSServicebinding", Namespace="urn:SSMSIntf-ISSMSService")]
    public partial class ISSMSServiceservice : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ISSMSServiceservice() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:SSMSIntf-ISSMSService#Login", RequestNamespace="urn:SSMSIntf-ISSMSService", ResponseNamespace="urn:SSMSIntf-ISSMSService")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public bool Login(string username, string password, ref string sk, ref string fn, ref int uid) {
            // The current values of the ref parameters are sent too, so the request carries all
            // five parts.
            object[] results = this.Invoke("Login", new object[] {
                        username,
                        password,
                        sk,
                        fn,
                        uid});
            // results[0] is the return value; the ref parameters come back in declaration order at
            // indexes 1 to 3.
            sk = ((string)(results[1]));
            fn = ((string)(results[2]));
            uid = ((int)(results[3]));
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:SSMSIntf-ISSMSService#SendSMSToPhones", RequestNamespace="urn:SSMSIntf-ISSMSService", ResponseNamespace="urn:SSMSIntf-ISSMSService")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public bool SendSMSToPhones(string phones, string message, string sender, string arg4, string arg5, int arg6, string sk) {
            object[] results = this.Invoke("SendSMSToPhones", new object[] {
                        phones,
                        message,
                        sender,
                        arg4,
                        arg5,
                        arg6,
                        sk});
            // Only the boolean return value comes back; the seven inputs are sent in declaration
            // order.
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:SSMSIntf-ISSMSService#Logoff", RequestNamespace="urn:SSMSIntf-ISSMSService", ResponseNamespace="urn:SSMSIntf-ISSMSService")]
        public void Logoff(string sk) {
            // Logoff sends only sk and ignores any reply.
            this.Invoke("Logoff", new object[] {
                        sk});
        }
    }
}
