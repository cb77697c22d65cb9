namespace ozDrvCybeRio.EmxServiceReference {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmxServiceSoap", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxResponseMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxRequestMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxTxMessageAttribs))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    public partial class EmxService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback PingOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendVoiceOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public EmxService() {
            this.Url = global::ozDrvCybeRio.Properties.Settings.Default.ozDrvCybeRio_EmxServiceReference_EmxService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public event PingCompletedEventHandler PingCompleted;
        
        /// <remarks/>
        public event SendSMSCompletedEventHandler SendSMSCompleted;
        
        /// <remarks/>
        public event SendVoiceCompletedEventHandler SendVoiceCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/Ping", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PingResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxPingResponse Ping([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxPingRequest pingRequest) {
            object[] results = this.Invoke("Ping", new object[] {
                        pingRequest});
            return ((EmxPingResponse)(results[0]));
        }
        
        /// <remarks/>
        public void PingAsync(EmxPingRequest pingRequest) {
            this.PingAsync(pingRequest, null);
        }
        
        /// <remarks/>
        public void PingAsync(EmxPingRequest pingRequest, object userState) {
            if ((this.PingOperationCompleted == null)) {
                this.PingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPingOperationCompleted);
            }
            this.InvokeAsync("Ping", new object[] {
                        pingRequest}, this.PingOperationCompleted, userState);
        }
        
        private void OnPingOperationCompleted(object arg) {
            if ((this.PingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/SendSMS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendSMSResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxSendSmsResponse SendSMS([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxSendSmsRequest sendSmsRequest) {
            object[] results = this.Invoke("SendSMS", new object[] {
                        sendSmsRequest});
            return ((EmxSendSmsResponse)(results[0]));
        }
        
        /// <remarks/>
        public void SendSMSAsync(EmxSendSmsRequest sendSmsRequest) {
            this.SendSMSAsync(sendSmsRequest, null);
        }
        
        /// <remarks/>
        public void SendSMSAsync(EmxSendSmsRequest sendSmsRequest, object userState) {
            if ((this.SendSMSOperationCompleted == null)) {
                this.SendSMSOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendSMSOperationCompleted);
            }
            this.InvokeAsync("SendSMS", new object[] {
                        sendSmsRequest}, this.SendSMSOperationCompleted, userState);
        }
        
        private void OnSendSMSOperationCompleted(object arg) {
            if ((this.SendSMSCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendSMSCompleted(this, new SendSMSCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/SendVoice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendVoiceResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxSendVoiceResponse SendVoice([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxSendVoiceRequest sendVoiceRequest) {
            object[] results = this.Invoke("SendVoice", new object[] {
                        sendVoiceRequest});
            return ((EmxSendVoiceResponse)(results[0]));
        }
        
        /// <remarks/>
        public void SendVoiceAsync(EmxSendVoiceRequest sendVoiceRequest) {
            this.SendVoiceAsync(sendVoiceRequest, null);
        }
        
        /// <remarks/>
        public void SendVoiceAsync(EmxSendVoiceRequest sendVoiceRequest, object userState) {
            if ((this.SendVoiceOperationCompleted == null)) {
                this.SendVoiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendVoiceOperationCompleted);
            }
            this.InvokeAsync("SendVoice", new object[] {
                        sendVoiceRequest}, this.SendVoiceOperationCompleted, userState);
        }
        
        private void OnSendVoiceOperationCompleted(object arg) {
            if ((this.SendVoiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendVoiceCompleted(this, new SendVoiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
