using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lornetia.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("emxRequest", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendVoiceRequest))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxPingRequest))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendSmsRequest))]
public class EmxRequestMessage {

    private int customerIdField;

    private int serviceIdField;

    private string usernameField;

    private string passwordField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public int customerId {
        get {
            return this.customerIdField;
        }
        set {
            this.customerIdField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public int serviceId {
        get {
            return this.serviceIdField;
        }
        set {
            this.serviceIdField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string username {
        get {
            return this.usernameField;
        }
        set {
            this.usernameField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string password {
        get {
            return this.passwordField;
        }
        set {
            this.passwordField = value;
        }
    }
}
