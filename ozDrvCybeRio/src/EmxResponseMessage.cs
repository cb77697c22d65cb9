using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendVoiceResponse))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxPingResponse))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendSmsResponse))]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lornetia.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("emxResponse", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxResponseMessage {

    private EmxStatus statusField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public EmxStatus status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }
}
