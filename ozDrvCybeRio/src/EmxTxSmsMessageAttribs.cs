using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.lornetia.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txSmsAttributes", Namespace="http://www.lornetia.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxTxSmsMessageAttribs : EmxTxMessageAttribs {
    private byte contentTypeField;
    private bool contentTypeFieldSpecified;
    private bool flashMessageField;
    private bool flashMessageFieldSpecified;
    private short pricePointField;
    private bool pricePointFieldSpecified;

    public EmxTxSmsMessageAttribs() {
        this.contentTypeField = ((byte)(0));
        this.pricePointField = ((short)(0));
    }

    public byte contentType {
        get { return this.contentTypeField; }
        set { this.contentTypeField = value; }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool contentTypeSpecified {
        get { return this.contentTypeFieldSpecified; }
        set { this.contentTypeFieldSpecified = value; }
    }

    public bool flashMessage {
        get { return this.flashMessageField; }
        set { this.flashMessageField = value; }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool flashMessageSpecified {
        get { return this.flashMessageFieldSpecified; }
        set { this.flashMessageFieldSpecified = value; }
    }

    public short pricePoint {
        get { return this.pricePointField; }
        set { this.pricePointField = value; }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool pricePointSpecified {
        get { return this.pricePointFieldSpecified; }
        set { this.pricePointFieldSpecified = value; }
    }
}
