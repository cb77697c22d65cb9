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
[System.Xml.Serialization.XmlRootAttribute("txVoiceAttributes", Namespace="http://www.lornetia.com/schemas/managedtext/v10_2", IsNullable=false)]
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
