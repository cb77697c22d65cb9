using System;
using System.Net;
using ozDrvCybeRio.EmxServiceReference;


namespace ozDrvCybeRio
{
    class SmsImplSendSms : EmxService
    {
        private string _smsType;

        public SmsImplSendSms(string smsType)
        {
            _smsType = smsType;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest request = base.GetWebRequest(uri);
            request.ContentType = "text/xml; charset=utf-8";

            request.Headers.Add(_smsType.Equals("TEXT")
                ? "SOAPAction: \"http://api.managedtext.com/EmxServices/SendSMS\""
                : "SOAPAction: \"http://api.managedtext.com/EmxServices/SendVoice\"");

            return request;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            return base.GetWebResponse(request);
        }
    }
}


/// <remarks/>
[System.Xml.Serialization.XmlType(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txVoiceMessageDetails", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class EmxTxVoiceMessageDetails
{

    private int custMessageIdField;

    private string custMessageRefField;

    private string voiceOriginatorField;

    private string numericDestinationField;

    private string messageTextField;

    private EmxTxVoiceMessageAttribs txVoiceAttributesField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public int custMessageId
    {
        get
        {
            return this.custMessageIdField;
        }
        set
        {
            this.custMessageIdField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public string custMessageRef
    {
        get
        {
            return this.custMessageRefField;
        }
        set
        {
            this.custMessageRefField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public string voiceOriginator
    {
        get
        {
            return this.voiceOriginatorField;
        }
        set
        {
            this.voiceOriginatorField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public string numericDestination
    {
        get
        {
            return this.numericDestinationField;
        }
        set
        {
            this.numericDestinationField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public string messageText
    {
        get
        {
            return this.messageTextField;
        }
        set
        {
            this.messageTextField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxTxVoiceMessageAttribs txVoiceAttributes
    {
        get
        {
            return this.txVoiceAttributesField;
        }
        set
        {
            this.txVoiceAttributesField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("txVoiceMessageResult", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class EmxTxVoiceMessageResult
{

    private int custMessageIdField;

    private string custMessageRefField;

    private EmxStatus statusField;

    private uint vxMessageIdField;

    private bool vxMessageIdFieldSpecified;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public int custMessageId
    {
        get
        {
            return this.custMessageIdField;
        }
        set
        {
            this.custMessageIdField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public string custMessageRef
    {
        get
        {
            return this.custMessageRefField;
        }
        set
        {
            this.custMessageRefField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxStatus status
    {
        get
        {
            return this.statusField;
        }
        set
        {
            this.statusField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public uint vxMessageId
    {
        get
        {
            return this.vxMessageIdField;
        }
        set
        {
            this.vxMessageIdField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool vxMessageIdSpecified
    {
        get
        {
            return this.vxMessageIdFieldSpecified;
        }
        set
        {
            this.vxMessageIdFieldSpecified = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendVoiceRequest", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class EmxSendVoiceRequest : EmxRequestMessage
{

    private EmxTxVoiceMessageDetails[] txVoiceMessageDetailsField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("txVoiceMessageDetails")]
    public EmxTxVoiceMessageDetails[] txVoiceMessageDetails
    {
        get
        {
            return this.txVoiceMessageDetailsField;
        }
        set
        {
            this.txVoiceMessageDetailsField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendVoiceResponse", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class EmxSendVoiceResponse : EmxResponseMessage
{

    private EmxTxVoiceMessageResult[] txVoiceMessageResultField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("txVoiceMessageResult")]
    public EmxTxVoiceMessageResult[] txVoiceMessageResult
    {
        get
        {
            return this.txVoiceMessageResultField;
        }
        set
        {
            this.txVoiceMessageResultField = value;
        }
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.infracast.com/schemas/emx/v10_2")]
[System.Xml.Serialization.XmlRootAttribute("sendVoiceNotification", Namespace = "http://www.infracast.com/schemas/emx/v10_2", IsNullable = false)]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public partial class EmxSendVoiceNotification
{

    private EmxVoiceMessageStatus vxMessageStatusField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace = "http://www.infracast.com/schemas/managedtext/v10_2")]
    public EmxVoiceMessageStatus vxMessageStatus
    {
        get
        {
            return this.vxMessageStatusField;
        }
        set
        {
            this.vxMessageStatusField = value;
        }
    }
}
