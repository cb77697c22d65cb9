using System;
using System.ComponentModel;
using System.Xml.Serialization;

[Serializable()]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[XmlRoot("txVoiceMessageDetails", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class EmxTxVoiceMessageDetails {

    private int custMessageIdField;

    private string custMessageRefField;

    private string voiceOriginatorField;

    private string numericDestinationField;

    private string messageTextField;

    private EmxTxVoiceMessageAttribs txVoiceAttributesField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public int custMessageId {
        get {
            return this.custMessageIdField;
        }
        set {
            this.custMessageIdField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string custMessageRef {
        get {
            return this.custMessageRefField;
        }
        set {
            this.custMessageRefField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string voiceOriginator {
        get {
            return this.voiceOriginatorField;
        }
        set {
            this.voiceOriginatorField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string numericDestination {
        get {
            return this.numericDestinationField;
        }
        set {
            this.numericDestinationField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string messageText {
        get {
            return this.messageTextField;
        }
        set {
            this.messageTextField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxTxVoiceMessageAttribs txVoiceAttributes {
        get {
            return this.txVoiceAttributesField;
        }
        set {
            this.txVoiceAttributesField = value;
        }
    }
}

[Serializable()]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[XmlRoot("txVoiceMessageResult", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class EmxTxVoiceMessageResult {

    private int custMessageIdField;

    private string custMessageRefField;

    private EmxStatus statusField;

    private uint vxMessageIdField;

    private bool vxMessageIdFieldSpecified;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public int custMessageId {
        get {
            return this.custMessageIdField;
        }
        set {
            this.custMessageIdField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string custMessageRef {
        get {
            return this.custMessageRefField;
        }
        set {
            this.custMessageRefField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxStatus status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public uint vxMessageId {
        get {
            return this.vxMessageIdField;
        }
        set {
            this.vxMessageIdField = value;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool vxMessageIdSpecified {
        get {
            return this.vxMessageIdFieldSpecified;
        }
        set {
            this.vxMessageIdFieldSpecified = value;
        }
    }
}

[Serializable()]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[XmlRoot("sendVoiceRequest", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class EmxSendVoiceRequest : EmxRequestMessage {

    private EmxTxVoiceMessageDetails[] txVoiceMessageDetailsField;

    [System.Xml.Serialization.XmlElementAttribute("txVoiceMessageDetails")]
    public EmxTxVoiceMessageDetails[] txVoiceMessageDetails {
        get {
            return this.txVoiceMessageDetailsField;
        }
        set {
            this.txVoiceMessageDetailsField = value;
        }
    }
}

[Serializable()]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[XmlRoot("sendVoiceResponse", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class EmxSendVoiceResponse : EmxResponseMessage {

    private EmxTxVoiceMessageResult[] txVoiceMessageResultField;

    [System.Xml.Serialization.XmlElementAttribute("txVoiceMessageResult")]
    public EmxTxVoiceMessageResult[] txVoiceMessageResult {
        get {
            return this.txVoiceMessageResultField;
        }
        set {
            this.txVoiceMessageResultField = value;
        }
    }
}

[Serializable()]
[DesignerCategory("code")]
[XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[XmlRoot("sendVoiceNotification", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class EmxSendVoiceNotification {

    private EmxVoiceMessageStatus vxMessageStatusField;

    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxVoiceMessageStatus vxMessageStatus {
        get {
            return this.vxMessageStatusField;
        }
        set {
            this.vxMessageStatusField = value;
        }
    }
}
