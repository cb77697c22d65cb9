using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Schema;
using System.Xml.Serialization;


[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lornetia.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendSmsRequest", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxSendSmsRequest : EmxRequestMessage {

    private EmxTxSmsMessageDetails[] txSmsMessageDetailsField;

    [System.Xml.Serialization.XmlElementAttribute("txSmsMessageDetails")]
    public EmxTxSmsMessageDetails[] txSmsMessageDetails {
        get {
            return this.txSmsMessageDetailsField;
        }
        set {
            this.txSmsMessageDetailsField = value;
        }
    }
}
