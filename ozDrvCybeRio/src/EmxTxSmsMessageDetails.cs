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
[System.Xml.Serialization.XmlRootAttribute("txSmsMessageDetails", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxTxSmsMessageDetails {

    private EmxSmsMmsOriginator smsMmsOriginatorField;

    private string numericDestinationField;

    private string messageTextField;

    private int custMessageIdField;

    private string custMessageRefField;

    private EmxTxSmsMessageAttribs txSmsAttributesField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public EmxSmsMmsOriginator smsMmsOriginator {
        get {
            return this.smsMmsOriginatorField;
        }
        set {
            this.smsMmsOriginatorField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string numericDestination {
        get {
            return this.numericDestinationField;
        }
        set {
            this.numericDestinationField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string messageText {
        get {
            return this.messageTextField;
        }
        set {
            this.messageTextField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public int custMessageId {
        get {
            return this.custMessageIdField;
        }
        set {
            this.custMessageIdField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public string custMessageRef {
        get {
            return this.custMessageRefField;
        }
        set {
            this.custMessageRefField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public EmxTxSmsMessageAttribs txSmsAttributes {
        get {
            return this.txSmsAttributesField;
        }
        set {
            this.txSmsAttributesField = value;
        }
    }
}
