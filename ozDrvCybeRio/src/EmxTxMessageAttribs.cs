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
