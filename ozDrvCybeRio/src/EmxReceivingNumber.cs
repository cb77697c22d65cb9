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
[System.Xml.Serialization.XmlRootAttribute("receivingNumber", Namespace="http://www.lornetia.com/schemas/managedtext/v10_2", IsNullable=false)]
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
