using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lornetia.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendSMSNotification", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxSendSMSNotification {

    private EmxTextMessageStatus txtMessageStatusField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public EmxTextMessageStatus txtMessageStatus {
        get {
            return this.txtMessageStatusField;
        }
        set {
            this.txtMessageStatusField = value;
        }
    }
}
