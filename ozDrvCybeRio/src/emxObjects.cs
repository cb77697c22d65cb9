[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendVoiceRequest))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendSmsRequest))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxPingRequest))]
[System.Xml.Serialization.XmlRootAttribute("emxRequest", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxRequestMessage {
    private int customerIdField;
    private int serviceIdField;
    private string usernameField;
    private string passwordField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public int customerId {
        get {
            return this.customerIdField;
        }
        set {
            this.customerIdField = value;
        }
    }
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public int serviceId {
        get {
            return this.serviceIdField;
        }
        set {
            this.serviceIdField = value;
        }
    }
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string username {
        get {
            return this.usernameField;
        }
        set {
            this.usernameField = value;
        }
    }
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string password {
        get {
            return this.passwordField;
        }
        set {
            this.passwordField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("vxMessageStatus", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxVoiceMessageStatus {
    private uint vxMessageIdField;
    private int serviceIdField;
    private int custMessageIdField;
    private string custMessageRefField;
    private string voiceOriginatorField;
    private string numericDestinationField;
    private byte sendStatusField;
    private string completionTextField;
    private string createdAtField;
    private string submitAtField;
    private string submittedAtField;
    private string completedAtField;
    private int callDurationField;
    private bool callDurationFieldSpecified;
    public uint vxMessageId {
        get {
            return this.vxMessageIdField;
        }
        set {
            this.vxMessageIdField = value;
        }
    }
    public int serviceId {
        get {
            return this.serviceIdField;
        }
        set {
            this.serviceIdField = value;
        }
    }
    public int custMessageId {
        get {
            return this.custMessageIdField;
        }
        set {
            this.custMessageIdField = value;
        }
    }
    public string custMessageRef {
        get {
            return this.custMessageRefField;
        }
        set {
            this.custMessageRefField = value;
        }
    }
    public string voiceOriginator {
        get {
            return this.voiceOriginatorField;
        }
        set {
            this.voiceOriginatorField = value;
        }
    }
    public string numericDestination {
        get {
            return this.numericDestinationField;
        }
        set {
            this.numericDestinationField = value;
        }
    }
    public byte sendStatus {
        get {
            return this.sendStatusField;
        }
        set {
            this.sendStatusField = value;
        }
    }
    public string completionText {
        get {
            return this.completionTextField;
        }
        set {
            this.completionTextField = value;
        }
    }
    public string createdAt {
        get {
            return this.createdAtField;
        }
        set {
            this.createdAtField = value;
        }
    }
    public string submitAt {
        get {
            return this.submitAtField;
        }
        set {
            this.submitAtField = value;
        }
    }
    public string submittedAt {
        get {
            return this.submittedAtField;
        }
        set {
            this.submittedAtField = value;
        }
    }
    public string completedAt {
        get {
            return this.completedAtField;
        }
        set {
            this.completedAtField = value;
        }
    }
    public int callDuration {
        get {
            return this.callDurationField;
        }
        set {
            this.callDurationField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool callDurationSpecified {
        get {
            return this.callDurationFieldSpecified;
        }
        set {
            this.callDurationFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("receivingNumber", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxReceivingNumber {
    private string internationalPhoneNumberField;
    private string shortcodeField;
    public string internationalPhoneNumber {
        get {
            return this.internationalPhoneNumberField;
        }
        set {
            this.internationalPhoneNumberField = value;
        }
    }
    public string shortcode {
        get {
            return this.shortcodeField;
        }
        set {
            this.shortcodeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("rxMessageDetails", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxRxMessageDetails {
    private uint moMessageIdField;
    private int serviceIdField;
    private int gatewayIdField;
    private EmxSmsMmsOriginator smsMmsOriginatorField;
    private EmxReceivingNumber receivingNumberField;
    private string createdAtField;
    private string messageTextField;
    public uint moMessageId {
        get {
            return this.moMessageIdField;
        }
        set {
            this.moMessageIdField = value;
        }
    }
    public int serviceId {
        get {
            return this.serviceIdField;
        }
        set {
            this.serviceIdField = value;
        }
    }
    public int gatewayId {
        get {
            return this.gatewayIdField;
        }
        set {
            this.gatewayIdField = value;
        }
    }
    public EmxSmsMmsOriginator smsMmsOriginator {
        get {
            return this.smsMmsOriginatorField;
        }
        set {
            this.smsMmsOriginatorField = value;
        }
    }
    public EmxReceivingNumber receivingNumber {
        get {
            return this.receivingNumberField;
        }
        set {
            this.receivingNumberField = value;
        }
    }
    public string createdAt {
        get {
            return this.createdAtField;
        }
        set {
            this.createdAtField = value;
        }
    }
    public string messageText {
        get {
            return this.messageTextField;
        }
        set {
            this.messageTextField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("smsMmsOriginator", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxSmsMmsOriginator {
    private string internationalPhoneNumberField;
    private string alphatagField;
    private string shortcodeField;
    public string internationalPhoneNumber {
        get {
            return this.internationalPhoneNumberField;
        }
        set {
            this.internationalPhoneNumberField = value;
        }
    }
    public string alphatag {
        get {
            return this.alphatagField;
        }
        set {
            this.alphatagField = value;
        }
    }
    public string shortcode {
        get {
            return this.shortcodeField;
        }
        set {
            this.shortcodeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txtMessageStatus", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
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
        get {
            return this.mtMessageIdField;
        }
        set {
            this.mtMessageIdField = value;
        }
    }
    public int serviceId {
        get {
            return this.serviceIdField;
        }
        set {
            this.serviceIdField = value;
        }
    }
    public int gatewayId {
        get {
            return this.gatewayIdField;
        }
        set {
            this.gatewayIdField = value;
        }
    }
    public int custMessageId {
        get {
            return this.custMessageIdField;
        }
        set {
            this.custMessageIdField = value;
        }
    }
    public string custMessageRef {
        get {
            return this.custMessageRefField;
        }
        set {
            this.custMessageRefField = value;
        }
    }
    public EmxSmsMmsOriginator smsMmsOriginator {
        get {
            return this.smsMmsOriginatorField;
        }
        set {
            this.smsMmsOriginatorField = value;
        }
    }
    public string numericDestination {
        get {
            return this.numericDestinationField;
        }
        set {
            this.numericDestinationField = value;
        }
    }
    public byte sendStatus {
        get {
            return this.sendStatusField;
        }
        set {
            this.sendStatusField = value;
        }
    }
    public string completionText {
        get {
            return this.completionTextField;
        }
        set {
            this.completionTextField = value;
        }
    }
    public string deliveryReport {
        get {
            return this.deliveryReportField;
        }
        set {
            this.deliveryReportField = value;
        }
    }
    public string deliveryStatus {
        get {
            return this.deliveryStatusField;
        }
        set {
            this.deliveryStatusField = value;
        }
    }
    public string deliveryErrorCode {
        get {
            return this.deliveryErrorCodeField;
        }
        set {
            this.deliveryErrorCodeField = value;
        }
    }
    public string createdAt {
        get {
            return this.createdAtField;
        }
        set {
            this.createdAtField = value;
        }
    }
    public string submitAt {
        get {
            return this.submitAtField;
        }
        set {
            this.submitAtField = value;
        }
    }
    public string submittedAt {
        get {
            return this.submittedAtField;
        }
        set {
            this.submittedAtField = value;
        }
    }
    public string enRouteAt {
        get {
            return this.enRouteAtField;
        }
        set {
            this.enRouteAtField = value;
        }
    }
    public string completedAt {
        get {
            return this.completedAtField;
        }
        set {
            this.completedAtField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxTxVoiceMessageAttribs))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxTxSmsMessageAttribs))]
public class EmxTxMessageAttribs {
    private string submitAtField;
    private string expireAtField;
    private string expireAfterField;
    private string antisocialStartField;
    private string antisocialEndField;
    private int costCentreIdField;
    private bool costCentreIdFieldSpecified;
    private string custBillingRef1Field;
    private string custBillingRef2Field;
    private string custSystemRef1Field;
    private string custSystemRef2Field;
    private string custSystemRef3Field;
    private string custSystemRef4Field;
    private string custSystemRef5Field;
    private string custSystemRef6Field;
    private string custSystemRef7Field;
    private string custSystemRef8Field;
    private byte receiptMethodField;
    private bool receiptMethodFieldSpecified;
    public EmxTxMessageAttribs() {
        this.receiptMethodField = ((byte)(0));
    }
    public string submitAt {
        get {
            return this.submitAtField;
        }
        set {
            this.submitAtField = value;
        }
    }
    public string expireAt {
        get {
            return this.expireAtField;
        }
        set {
            this.expireAtField = value;
        }
    }
    public string expireAfter {
        get {
            return this.expireAfterField;
        }
        set {
            this.expireAfterField = value;
        }
    }
    public string antisocialStart {
        get {
            return this.antisocialStartField;
        }
        set {
            this.antisocialStartField = value;
        }
    }
    public string antisocialEnd {
        get {
            return this.antisocialEndField;
        }
        set {
            this.antisocialEndField = value;
        }
    }
    public int costCentreId {
        get {
            return this.costCentreIdField;
        }
        set {
            this.costCentreIdField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool costCentreIdSpecified {
        get {
            return this.costCentreIdFieldSpecified;
        }
        set {
            this.costCentreIdFieldSpecified = value;
        }
    }
    public string custBillingRef1 {
        get {
            return this.custBillingRef1Field;
        }
        set {
            this.custBillingRef1Field = value;
        }
    }
    public string custBillingRef2 {
        get {
            return this.custBillingRef2Field;
        }
        set {
            this.custBillingRef2Field = value;
        }
    }
    public string custSystemRef1 {
        get {
            return this.custSystemRef1Field;
        }
        set {
            this.custSystemRef1Field = value;
        }
    }
    public string custSystemRef2 {
        get {
            return this.custSystemRef2Field;
        }
        set {
            this.custSystemRef2Field = value;
        }
    }
    public string custSystemRef3 {
        get {
            return this.custSystemRef3Field;
        }
        set {
            this.custSystemRef3Field = value;
        }
    }
    public string custSystemRef4 {
        get {
            return this.custSystemRef4Field;
        }
        set {
            this.custSystemRef4Field = value;
        }
    }
    public string custSystemRef5 {
        get {
            return this.custSystemRef5Field;
        }
        set {
            this.custSystemRef5Field = value;
        }
    }
    public string custSystemRef6 {
        get {
            return this.custSystemRef6Field;
        }
        set {
            this.custSystemRef6Field = value;
        }
    }
    public string custSystemRef7 {
        get {
            return this.custSystemRef7Field;
        }
        set {
            this.custSystemRef7Field = value;
        }
    }
    public string custSystemRef8 {
        get {
            return this.custSystemRef8Field;
        }
        set {
            this.custSystemRef8Field = value;
        }
    }
    public byte receiptMethod {
        get {
            return this.receiptMethodField;
        }
        set {
            this.receiptMethodField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool receiptMethodSpecified {
        get {
            return this.receiptMethodFieldSpecified;
        }
        set {
            this.receiptMethodFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txVoiceAttributes", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxTxVoiceMessageAttribs : EmxTxMessageAttribs {
    private string subjectField;
    private byte voiceCallTypeField;
    private bool voiceCallTypeFieldSpecified;
    private string voiceCallbackNumberField;
    public EmxTxVoiceMessageAttribs() {
        this.voiceCallTypeField = ((byte)(0));
    }
    public string subject {
        get {
            return this.subjectField;
        }
        set {
            this.subjectField = value;
        }
    }
    public byte voiceCallType {
        get {
            return this.voiceCallTypeField;
        }
        set {
            this.voiceCallTypeField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool voiceCallTypeSpecified {
        get {
            return this.voiceCallTypeFieldSpecified;
        }
        set {
            this.voiceCallTypeFieldSpecified = value;
        }
    }
    public string voiceCallbackNumber {
        get {
            return this.voiceCallbackNumberField;
        }
        set {
            this.voiceCallbackNumberField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txSmsAttributes", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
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
        get {
            return this.contentTypeField;
        }
        set {
            this.contentTypeField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool contentTypeSpecified {
        get {
            return this.contentTypeFieldSpecified;
        }
        set {
            this.contentTypeFieldSpecified = value;
        }
    }
    public bool flashMessage {
        get {
            return this.flashMessageField;
        }
        set {
            this.flashMessageField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool flashMessageSpecified {
        get {
            return this.flashMessageFieldSpecified;
        }
        set {
            this.flashMessageFieldSpecified = value;
        }
    }
    public short pricePoint {
        get {
            return this.pricePointField;
        }
        set {
            this.pricePointField = value;
        }
    }
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool pricePointSpecified {
        get {
            return this.pricePointFieldSpecified;
        }
        set {
            this.pricePointFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendVoiceResponse))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxSendSmsResponse))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(EmxPingResponse))]
[System.Xml.Serialization.XmlRootAttribute("emxResponse", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxResponseMessage {
    private EmxStatus statusField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxStatus status {
        get {
            return this.statusField;
        }
        set {
            this.statusField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("status", Namespace="http://www.infracast.com/schemas/managedtext/v10_2", IsNullable=false)]
public class EmxStatus {
    private int valueField;
    private string codeField;
    private string textField;
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public int value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string code {
        get {
            return this.codeField;
        }
        set {
            this.codeField = value;
        }
    }
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string text {
        get {
            return this.textField;
        }
        set {
            this.textField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("pingRequest", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxPingRequest : EmxRequestMessage {
    private string pingTextField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string pingText {
        get {
            return this.pingTextField;
        }
        set {
            this.pingTextField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("pingResponse", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxPingResponse : EmxResponseMessage {
    private string pingTextField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public string pingText {
        get {
            return this.pingTextField;
        }
        set {
            this.pingTextField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txSmsMessageDetails", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxTxSmsMessageDetails {
    private EmxSmsMmsOriginator smsMmsOriginatorField;
    private string numericDestinationField;
    private string messageTextField;
    private int custMessageIdField;
    private string custMessageRefField;
    private EmxTxSmsMessageAttribs txSmsAttributesField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxSmsMmsOriginator smsMmsOriginator {
        get {
            return this.smsMmsOriginatorField;
        }
        set {
            this.smsMmsOriginatorField = value;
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
    public EmxTxSmsMessageAttribs txSmsAttributes {
        get {
            return this.txSmsAttributesField;
        }
        set {
            this.txSmsAttributesField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txSmsMessageResult", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxTxSmsMessageResult {
    private uint mtMessageIdField;
    private bool mtMessageIdFieldSpecified;
    private EmxStatus statusField;
    private int custMessageIdField;
    private string custMessageRefField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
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
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendSmsRequest", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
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

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendSmsResponse", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxSendSmsResponse : EmxResponseMessage {
    private EmxTxSmsMessageResult[] txSmsMessageResultField;
    [System.Xml.Serialization.XmlElementAttribute("txSmsMessageResult")]
    public EmxTxSmsMessageResult[] txSmsMessageResult {
        get {
            return this.txSmsMessageResultField;
        }
        set {
            this.txSmsMessageResultField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendSMSNotification", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxSendSMSNotification {
    private EmxTextMessageStatus txtMessageStatusField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxTextMessageStatus txtMessageStatus {
        get {
            return this.txtMessageStatusField;
        }
        set {
            this.txtMessageStatusField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("receiveSMSNotification", Namespace="http://www.infracast.com/schemas/emx/v10_2", IsNullable=false)]
public class EmxReceiveSMSNotification {
    private EmxRxMessageDetails rxMessageDetailsField;
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxRxMessageDetails rxMessageDetails {
        get {
            return this.rxMessageDetailsField;
        }
        set {
            this.rxMessageDetailsField = value;
        }
    }
}
