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
[System.Xml.Serialization.XmlRootAttribute("pingRequest", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxPingRequest : EmxRequestMessage {

    private string pingTextField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string pingText {
        get {
            return this.pingTextField;
        }
        set {
            this.pingTextField = value;
        }
    }
}
