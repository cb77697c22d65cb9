#pragma warning disable 1591

namespace ozDrvCybeRio.EmxServiceReference {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EmxServiceSoap", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxResponseMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxTxMessageAttribs))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxRequestMessage))]
    public partial class EmxService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback PingOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendSMSOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendVoiceOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;
        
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
        
        public event PingCompletedEventHandler PingCompleted;
        
        public event SendSMSCompletedEventHandler SendSMSCompleted;
        
        public event SendVoiceCompletedEventHandler SendVoiceCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/Ping", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("PingResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxPingResponse Ping([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxPingRequest pingRequest) {
            object[] results = this.Invoke("Ping", new object[] {
                        pingRequest});
            return ((EmxPingResponse)(results[0]));
        }
        
        public void PingAsync(EmxPingRequest pingRequest) {
            this.PingAsync(pingRequest, null);
        }
        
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/SendSMS", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendSMSResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxSendSmsResponse SendSMS([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxSendSmsRequest sendSmsRequest) {
            object[] results = this.Invoke("SendSMS", new object[] {
                        sendSmsRequest});
            return ((EmxSendSmsResponse)(results[0]));
        }
        
        public void SendSMSAsync(EmxSendSmsRequest sendSmsRequest) {
            this.SendSMSAsync(sendSmsRequest, null);
        }
        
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://api.managedtext.com/EmxServices/SendVoice", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        [return: System.Xml.Serialization.XmlElementAttribute("SendVoiceResponse", Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxSendVoiceResponse SendVoice([System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")] EmxSendVoiceRequest sendVoiceRequest) {
            object[] results = this.Invoke("SendVoice", new object[] {
                        sendVoiceRequest});
            return ((EmxSendVoiceResponse)(results[0]));
        }
        
        public void SendVoiceAsync(EmxSendVoiceRequest sendVoiceRequest) {
            this.SendVoiceAsync(sendVoiceRequest, null);
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
    public partial class EmxPingRequest : EmxRequestMessage {
        
        private string pingTextField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public string pingText {
            get {
                return this.pingTextField;
            }
            set {
                this.pingTextField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendSmsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendVoiceRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxPingRequest))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
    public partial class EmxRequestMessage {
        
        private int customerIdField;
        
        private int serviceIdField;
        
        private string usernameField;
        
        private string passwordField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public int customerId {
            get {
                return this.customerIdField;
            }
            set {
                this.customerIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public int serviceId {
            get {
                return this.serviceIdField;
            }
            set {
                this.serviceIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
    public partial class EmxTxVoiceMessageResult {
        
        private int custMessageIdField;
        
        private string custMessageRefField;
        
        private EmxStatus statusField;
        
        private uint vxMessageIdField;
        
        private bool vxMessageIdFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public int custMessageId {
            get {
                return this.custMessageIdField;
            }
            set {
                this.custMessageIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public string custMessageRef {
            get {
                return this.custMessageRefField;
            }
            set {
                this.custMessageRefField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxStatus status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public uint vxMessageId {
            get {
                return this.vxMessageIdField;
            }
            set {
                this.vxMessageIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vxMessageIdSpecified {
            get {
                return this.vxMessageIdFieldSpecified;
            }
            set {
                this.vxMessageIdFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public partial class EmxStatus {
        
        private int valueField;
        
        private string codeField;
        
        private string textField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
    public partial class EmxTxSmsMessageResult {
        
        private uint mtMessageIdField;
        
        private bool mtMessageIdFieldSpecified;
        
        private EmxStatus statusField;
        
        private int custMessageIdField;
        
        private string custMessageRefField;
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public uint mtMessageId {
            get {
                return this.mtMessageIdField;
            }
            set {
                this.mtMessageIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mtMessageIdSpecified {
            get {
                return this.mtMessageIdFieldSpecified;
            }
            set {
                this.mtMessageIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public EmxStatus status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public int custMessageId {
            get {
                return this.custMessageIdField;
            }
            set {
                this.custMessageIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
        public string custMessageRef {
            get {
                return this.custMessageRefField;
            }
            set {
                this.custMessageRefField = value;
            }
        }
    }
}

#pragma warning restore 1591
