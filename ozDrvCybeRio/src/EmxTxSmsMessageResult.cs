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
[System.Xml.Serialization.XmlRootAttribute("txSmsMessageResult", Namespace="http://www.lornetia.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxTxSmsMessageResult {

    private uint mtMessageIdField;

    private bool mtMessageIdFieldSpecified;

    private EmxStatus statusField;

    private int custMessageIdField;

    private string custMessageRefField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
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

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
    public EmxStatus status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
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
}
