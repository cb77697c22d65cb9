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
[System.Xml.Serialization.XmlRootAttribute("rxMessageDetails", Namespace="http://www.lornetia.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxRxMessageDetails {
    private uint moMessageIdField;
    private int serviceIdField;
    private int gatewayIdField;
    private EmxSmsMmsOriginator smsMmsOriginatorField;
    private EmxReceivingNumber receivingNumberField;
    private string createdAtField;
    private string messageTextField;

    public uint moMessageId {
        get { return this.moMessageIdField; }
        set { this.moMessageIdField = value; }
    }

    public int serviceId {
        get { return this.serviceIdField; }
        set { this.serviceIdField = value; }
    }

    public int gatewayId {
        get { return this.gatewayIdField; }
        set { this.gatewayIdField = value; }
    }

    public EmxSmsMmsOriginator smsMmsOriginator {
        get { return this.smsMmsOriginatorField; }
        set { this.smsMmsOriginatorField = value; }
    }

    public EmxReceivingNumber receivingNumber {
        get { return this.receivingNumberField; }
        set { this.receivingNumberField = value; }
    }

    public string createdAt {
        get { return this.createdAtField; }
        set { this.createdAtField = value; }
    }

    public string messageText {
        get { return this.messageTextField; }
        set { this.messageTextField = value; }
    }
}
