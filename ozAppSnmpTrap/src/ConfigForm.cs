/*
 * Designer-style settings form for SNMP traps. It has label and box rows 28 pixels apart for port,
 * host, trap codes, OIDs and community, then two alert rules, alert text and numbers. Main reads
 * and writes the values by control name.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ozAppSnmpTrap
{
	/// <summary>
	/// SNMP trap settings: Main reads and writes the settings under these control names.
	/// </summary>
	public class ConfigForm : Form
	{
		private IContainer components;
		private Label tbSnmpAgentPort_LABEL;
		private TextBox tbSnmpAgentPort;
		private Label tbAgentHost_LABEL;
		private TextBox tbAgentHost;
		private Label tbGtc_LABEL;
		private TextBox tbGtc;
		private Label tbStc_LABEL;
		private TextBox tbStc;
		private Label tbOid_LABEL;
		private TextBox tbOid;
		private Label tbCommunityName_LABEL;
		private TextBox tbCommunityName;
		private Label tbKey_LABEL;
		private TextBox tbKey;
		private CheckBox chbSendSms1;
		private ComboBox cbSmsOption1;
		private TextBox tbSms1Value;
		private CheckBox chbSendSms2;
		private ComboBox cbSmsOption2;
		private TextBox tbSms2Value1;
		private Label tbSms2Value2_LABEL;
		private TextBox tbSms2Value2;
		private Label tbSmsAlertText_LABEL;
		private TextBox tbSmsAlertText;
		private Label tbTelephoneNumbers_LABEL;
		private TextBox tbTelephoneNumbers;
		private Button bOk;
		private Button bCancel;

		public ConfigForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The components container is disposed only when it exists, before the base form disposes
		/// its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The first rule pairs a single-value comparison with one value. The second pairs
		/// "between" or "not between" with two values joined by the "and" label. Tab order follows
		/// the reading order, 0 to 27.
		/// </summary>
		private void InitializeComponent()
		{
			this.tbSnmpAgentPort_LABEL = new System.Windows.Forms.Label();
			this.tbSnmpAgentPort = new System.Windows.Forms.TextBox();
			this.tbAgentHost_LABEL = new System.Windows.Forms.Label();
			this.tbAgentHost = new System.Windows.Forms.TextBox();
			this.tbGtc_LABEL = new System.Windows.Forms.Label();
			this.tbGtc = new System.Windows.Forms.TextBox();
			this.tbStc_LABEL = new System.Windows.Forms.Label();
			this.tbStc = new System.Windows.Forms.TextBox();
			this.tbOid_LABEL = new System.Windows.Forms.Label();
			this.tbOid = new System.Windows.Forms.TextBox();
			this.tbCommunityName_LABEL = new System.Windows.Forms.Label();
			this.tbCommunityName = new System.Windows.Forms.TextBox();
			this.tbKey_LABEL = new System.Windows.Forms.Label();
			this.tbKey = new System.Windows.Forms.TextBox();
			this.chbSendSms1 = new System.Windows.Forms.CheckBox();
			this.cbSmsOption1 = new System.Windows.Forms.ComboBox();
			this.tbSms1Value = new System.Windows.Forms.TextBox();
			this.chbSendSms2 = new System.Windows.Forms.CheckBox();
			this.cbSmsOption2 = new System.Windows.Forms.ComboBox();
			this.tbSms2Value1 = new System.Windows.Forms.TextBox();
			this.tbSms2Value2_LABEL = new System.Windows.Forms.Label();
			this.tbSms2Value2 = new System.Windows.Forms.TextBox();
			this.tbSmsAlertText_LABEL = new System.Windows.Forms.Label();
			this.tbSmsAlertText = new System.Windows.Forms.TextBox();
			this.tbTelephoneNumbers_LABEL = new System.Windows.Forms.Label();
			this.tbTelephoneNumbers = new System.Windows.Forms.TextBox();
			this.bOk = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tbSnmpAgentPort_LABEL
			// 
			this.tbSnmpAgentPort_LABEL.Location = new System.Drawing.Point(10, 15);
			this.tbSnmpAgentPort_LABEL.Name = "tbSnmpAgentPort_LABEL";
			this.tbSnmpAgentPort_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbSnmpAgentPort_LABEL.TabIndex = 0;
			this.tbSnmpAgentPort_LABEL.Text = "SNMP trap port:";
			// 
			// tbSnmpAgentPort
			// 
			this.tbSnmpAgentPort.Location = new System.Drawing.Point(170, 12);
			this.tbSnmpAgentPort.Name = "tbSnmpAgentPort";
			this.tbSnmpAgentPort.Size = new System.Drawing.Size(60, 20);
			this.tbSnmpAgentPort.TabIndex = 1;
			// 
			// tbAgentHost_LABEL
			// 
			this.tbAgentHost_LABEL.Location = new System.Drawing.Point(10, 43);
			this.tbAgentHost_LABEL.Name = "tbAgentHost_LABEL";
			this.tbAgentHost_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbAgentHost_LABEL.TabIndex = 2;
			this.tbAgentHost_LABEL.Text = "Agent host:";
			// 
			// tbAgentHost
			// 
			this.tbAgentHost.Location = new System.Drawing.Point(170, 40);
			this.tbAgentHost.Name = "tbAgentHost";
			this.tbAgentHost.Size = new System.Drawing.Size(140, 20);
			this.tbAgentHost.TabIndex = 3;
			// 
			// tbGtc_LABEL
			// 
			this.tbGtc_LABEL.Location = new System.Drawing.Point(10, 71);
			this.tbGtc_LABEL.Name = "tbGtc_LABEL";
			this.tbGtc_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbGtc_LABEL.TabIndex = 4;
			this.tbGtc_LABEL.Text = "Generic trap code:";
			// 
			// tbGtc
			// 
			this.tbGtc.Location = new System.Drawing.Point(170, 68);
			this.tbGtc.Name = "tbGtc";
			this.tbGtc.Size = new System.Drawing.Size(60, 20);
			this.tbGtc.TabIndex = 5;
			// 
			// tbStc_LABEL
			// 
			this.tbStc_LABEL.Location = new System.Drawing.Point(10, 99);
			this.tbStc_LABEL.Name = "tbStc_LABEL";
			this.tbStc_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbStc_LABEL.TabIndex = 6;
			this.tbStc_LABEL.Text = "Specific trap code:";
			// 
			// tbStc
			// 
			this.tbStc.Location = new System.Drawing.Point(170, 96);
			this.tbStc.Name = "tbStc";
			this.tbStc.Size = new System.Drawing.Size(60, 20);
			this.tbStc.TabIndex = 7;
			// 
			// tbOid_LABEL
			// 
			this.tbOid_LABEL.Location = new System.Drawing.Point(10, 127);
			this.tbOid_LABEL.Name = "tbOid_LABEL";
			this.tbOid_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbOid_LABEL.TabIndex = 8;
			this.tbOid_LABEL.Text = "Trap OID:";
			// 
			// tbOid
			// 
			this.tbOid.Location = new System.Drawing.Point(170, 124);
			this.tbOid.Name = "tbOid";
			this.tbOid.Size = new System.Drawing.Size(200, 20);
			this.tbOid.TabIndex = 9;
			// 
			// tbCommunityName_LABEL
			// 
			this.tbCommunityName_LABEL.Location = new System.Drawing.Point(10, 155);
			this.tbCommunityName_LABEL.Name = "tbCommunityName_LABEL";
			this.tbCommunityName_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbCommunityName_LABEL.TabIndex = 10;
			this.tbCommunityName_LABEL.Text = "Community name:";
			// 
			// tbCommunityName
			// 
			this.tbCommunityName.Location = new System.Drawing.Point(170, 152);
			this.tbCommunityName.Name = "tbCommunityName";
			this.tbCommunityName.Size = new System.Drawing.Size(140, 20);
			this.tbCommunityName.TabIndex = 11;
			// 
			// tbKey_LABEL
			// 
			this.tbKey_LABEL.Location = new System.Drawing.Point(10, 183);
			this.tbKey_LABEL.Name = "tbKey_LABEL";
			this.tbKey_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbKey_LABEL.TabIndex = 12;
			this.tbKey_LABEL.Text = "Variable OID (key):";
			// 
			// tbKey
			// 
			this.tbKey.Location = new System.Drawing.Point(170, 180);
			this.tbKey.Name = "tbKey";
			this.tbKey.Size = new System.Drawing.Size(200, 20);
			this.tbKey.TabIndex = 13;
			// 
			// chbSendSms1
			// 
			this.chbSendSms1.Location = new System.Drawing.Point(10, 208);
			this.chbSendSms1.Name = "chbSendSms1";
			this.chbSendSms1.Size = new System.Drawing.Size(150, 20);
			this.chbSendSms1.TabIndex = 14;
			this.chbSendSms1.Text = "Send SMS if value is";
			// 
			// cbSmsOption1
			// 
			this.cbSmsOption1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSmsOption1.Items.AddRange(new object[] {"=", "<", ">", "<=", ">=", "<>", "matching", "not matching"});
			this.cbSmsOption1.Location = new System.Drawing.Point(170, 208);
			this.cbSmsOption1.Name = "cbSmsOption1";
			this.cbSmsOption1.Size = new System.Drawing.Size(100, 20);
			this.cbSmsOption1.TabIndex = 15;
			// 
			// tbSms1Value
			// 
			this.tbSms1Value.Location = new System.Drawing.Point(280, 208);
			this.tbSms1Value.Name = "tbSms1Value";
			this.tbSms1Value.Size = new System.Drawing.Size(190, 20);
			this.tbSms1Value.TabIndex = 16;
			// 
			// chbSendSms2
			// 
			this.chbSendSms2.Location = new System.Drawing.Point(10, 236);
			this.chbSendSms2.Name = "chbSendSms2";
			this.chbSendSms2.Size = new System.Drawing.Size(150, 20);
			this.chbSendSms2.TabIndex = 17;
			this.chbSendSms2.Text = "Send SMS if value is";
			// 
			// cbSmsOption2
			// 
			this.cbSmsOption2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSmsOption2.Items.AddRange(new object[] {"between", "not between"});
			this.cbSmsOption2.Location = new System.Drawing.Point(170, 236);
			this.cbSmsOption2.Name = "cbSmsOption2";
			this.cbSmsOption2.Size = new System.Drawing.Size(100, 20);
			this.cbSmsOption2.TabIndex = 18;
			// 
			// tbSms2Value1
			// 
			this.tbSms2Value1.Location = new System.Drawing.Point(280, 236);
			this.tbSms2Value1.Name = "tbSms2Value1";
			this.tbSms2Value1.Size = new System.Drawing.Size(80, 20);
			this.tbSms2Value1.TabIndex = 19;
			// 
			// tbSms2Value2_LABEL
			// 
			this.tbSms2Value2_LABEL.Location = new System.Drawing.Point(362, 239);
			this.tbSms2Value2_LABEL.Name = "tbSms2Value2_LABEL";
			this.tbSms2Value2_LABEL.Size = new System.Drawing.Size(28, 20);
			this.tbSms2Value2_LABEL.TabIndex = 20;
			this.tbSms2Value2_LABEL.Text = "and";
			// 
			// tbSms2Value2
			// 
			this.tbSms2Value2.Location = new System.Drawing.Point(390, 236);
			this.tbSms2Value2.Name = "tbSms2Value2";
			this.tbSms2Value2.Size = new System.Drawing.Size(80, 20);
			this.tbSms2Value2.TabIndex = 21;
			// 
			// tbSmsAlertText_LABEL
			// 
			this.tbSmsAlertText_LABEL.Location = new System.Drawing.Point(10, 267);
			this.tbSmsAlertText_LABEL.Name = "tbSmsAlertText_LABEL";
			this.tbSmsAlertText_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbSmsAlertText_LABEL.TabIndex = 22;
			this.tbSmsAlertText_LABEL.Text = "SMS alert text:";
			// 
			// tbSmsAlertText
			// 
			this.tbSmsAlertText.Location = new System.Drawing.Point(170, 264);
			this.tbSmsAlertText.Name = "tbSmsAlertText";
			this.tbSmsAlertText.Size = new System.Drawing.Size(300, 20);
			this.tbSmsAlertText.TabIndex = 23;
			// 
			// tbTelephoneNumbers_LABEL
			// 
			this.tbTelephoneNumbers_LABEL.Location = new System.Drawing.Point(10, 295);
			this.tbTelephoneNumbers_LABEL.Name = "tbTelephoneNumbers_LABEL";
			this.tbTelephoneNumbers_LABEL.Size = new System.Drawing.Size(150, 20);
			this.tbTelephoneNumbers_LABEL.TabIndex = 24;
			this.tbTelephoneNumbers_LABEL.Text = "Telephone numbers:";
			// 
			// tbTelephoneNumbers
			// 
			this.tbTelephoneNumbers.Location = new System.Drawing.Point(170, 292);
			this.tbTelephoneNumbers.Name = "tbTelephoneNumbers";
			this.tbTelephoneNumbers.Size = new System.Drawing.Size(300, 20);
			this.tbTelephoneNumbers.TabIndex = 25;
			// 
			// bOk
			// 
			this.bOk.Location = new System.Drawing.Point(280, 328);
			this.bOk.Name = "bOk";
			this.bOk.Size = new System.Drawing.Size(90, 30);
			this.bOk.TabIndex = 26;
			this.bOk.Text = "Ok";
			// 
			// bCancel
			// 
			this.bCancel.Location = new System.Drawing.Point(380, 328);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(90, 30);
			this.bCancel.TabIndex = 27;
			this.bCancel.Text = "Cancel";
			// 
			// ConfigForm
			// 
			this.ClientSize = new System.Drawing.Size(480, 366);
			this.Controls.Add(this.tbSnmpAgentPort_LABEL);
			this.Controls.Add(this.tbSnmpAgentPort);
			this.Controls.Add(this.tbAgentHost_LABEL);
			this.Controls.Add(this.tbAgentHost);
			this.Controls.Add(this.tbGtc_LABEL);
			this.Controls.Add(this.tbGtc);
			this.Controls.Add(this.tbStc_LABEL);
			this.Controls.Add(this.tbStc);
			this.Controls.Add(this.tbOid_LABEL);
			this.Controls.Add(this.tbOid);
			this.Controls.Add(this.tbCommunityName_LABEL);
			this.Controls.Add(this.tbCommunityName);
			this.Controls.Add(this.tbKey_LABEL);
			this.Controls.Add(this.tbKey);
			this.Controls.Add(this.chbSendSms1);
			this.Controls.Add(this.cbSmsOption1);
			this.Controls.Add(this.tbSms1Value);
			this.Controls.Add(this.chbSendSms2);
			this.Controls.Add(this.cbSmsOption2);
			this.Controls.Add(this.tbSms2Value1);
			this.Controls.Add(this.tbSms2Value2_LABEL);
			this.Controls.Add(this.tbSms2Value2);
			this.Controls.Add(this.tbSmsAlertText_LABEL);
			this.Controls.Add(this.tbSmsAlertText);
			this.Controls.Add(this.tbTelephoneNumbers_LABEL);
			this.Controls.Add(this.tbTelephoneNumbers);
			this.Controls.Add(this.bOk);
			this.Controls.Add(this.bCancel);
			this.Name = "ConfigForm";
			this.Text = "SNMP Trap settings";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
