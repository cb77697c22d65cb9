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
[System.Xml.Serialization.XmlRootAttribute("txtMessageStatus", Namespace="http://www.lornetia.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxTextMessageStatus {
    private uint mtMessageIdField;
    private int serviceIdField;
    private int gatewayIdField;
    private int custMessageIdField;
    private string custMessageRefField;
    private EmxSmsMmsOriginator smsMmsOriginatorField;
    private string numericDestinationField;
    private byte sendStatusField;
    private string completionTextField;
    private string deliveryReportField;
    private string deliveryStatusField;
    private string deliveryErrorCodeField;
    private string createdAtField;
    private string submitAtField;
    private string submittedAtField;
    private string enRouteAtField;
    private string completedAtField;

    public uint mtMessageId {
        get { return this.mtMessageIdField; }
        set { this.mtMessageIdField = value; }
    }

    public int serviceId {
        get { return this.serviceIdField; }
        set { this.serviceIdField = value; }
    }

    public int gatewayId {
        get { return this.gatewayIdField; }
        set { this.gatewayIdField = value; }
    }

    public int custMessageId {
        get { return this.custMessageIdField; }
        set { this.custMessageIdField = value; }
    }

    public string custMessageRef {
        get { return this.custMessageRefField; }
        set { this.custMessageRefField = value; }
    }

    public EmxSmsMmsOriginator smsMmsOriginator {
        get { return this.smsMmsOriginatorField; }
        set { this.smsMmsOriginatorField = value; }
    }

    public string numericDestination {
        get { return this.numericDestinationField; }
        set { this.numericDestinationField = value; }
    }

    public byte sendStatus {
        get { return this.sendStatusField; }
        set { this.sendStatusField = value; }
    }

    public string completionText {
        get { return this.completionTextField; }
        set { this.completionTextField = value; }
    }

    public string deliveryReport {
        get { return this.deliveryReportField; }
        set { this.deliveryReportField = value; }
    }

    public string deliveryStatus {
        get { return this.deliveryStatusField; }
        set { this.deliveryStatusField = value; }
    }

    public string deliveryErrorCode {
        get { return this.deliveryErrorCodeField; }
        set { this.deliveryErrorCodeField = value; }
    }

    public string createdAt {
        get { return this.createdAtField; }
        set { this.createdAtField = value; }
    }

    public string submitAt {
        get { return this.submitAtField; }
        set { this.submitAtField = value; }
    }

    public string submittedAt {
        get { return this.submittedAtField; }
        set { this.submittedAtField = value; }
    }

    public string enRouteAt {
        get { return this.enRouteAtField; }
        set { this.enRouteAtField = value; }
    }

    public string completedAt {
        get { return this.completedAtField; }
        set { this.completedAtField = value; }
    }
}
