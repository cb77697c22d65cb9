/*
 * Builds the CybeRio settings dialog in code. Each Add helper places its control at the running
 * _top offset, with any label at x 12 and the input at x 170. It then moves _top down 26 pixels,
 * so rows stack in call order. TabIndex is taken from the control count, so tab order follows
 * insertion order. The buttons share the last row, and the client height comes from the final
 * _top.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ozDrvCybeRio
{
    /// <summary>
    /// The controls are named after the setting keys read in Main.OnConfigure, each with a
    /// KEY_LABEL label; the combo box items are the values Main accepts.
    /// </summary>
    public class OzDrvCybeRio_ConfigForm : Form
    {
        /// <summary>
        /// Y position of the next row; only the Add helpers advance it.
        /// </summary>
        private int _top = 12;

        public OzDrvCybeRio_ConfigForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There are 21 rows, so _top ends at 12 + 21 × 26 = 558. The buttons then sit at y 564,
        /// and the client height is 558 + 35 = 593.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AddTextBox("tSendUrl", "EMX service URL:");
            this.AddTextBox("tListenUrl", "Notification listen URL:");
            this.AddTextBox("tUserNameCredential", "Username:");
            this.AddTextBox("PasswordCredential", "Password:").PasswordChar = '*';
            this.AddTextBox("tCustomerId", "Customer id:");
            this.AddTextBox("tServiceId", "Service id:");
            this.AddCheckBox("tOverrideId", "Override the originator", false);
            this.AddTextBox("tOverriddenId", "Originator:");
            this.AddComboBox("tContentType", "Content type:", "0", "1", "2", "4", "8");
            this.AddComboBox("tReceiptMethod", "Receipt method:", "0", "1", "2", "3", "4", "5", "6", "7");
            this.AddCheckBox("tFlashMessage", "Flash message", false);
            this.AddTextBox("tCostCentreID", "Cost centre id:");
            this.AddTextBox("tPricePoint", "Price point:");
            this.AddTextBox("tCustomBillingTag1", "Billing reference 1:");
            this.AddTextBox("tCustomBillingTag2", "Billing reference 2:");
            this.AddTextBox("tSubmitAt", "Submit at:");
            this.AddTextBox("tExpireAt", "Expire at:");
            this.AddTextBox("tExpireAfter", "Expire after:");
            this.AddTextBox("tAntisocialStart", "Antisocial hours start:");
            this.AddTextBox("tAntisocialEnd", "Antisocial hours end:");
            this.AddCheckBox("tIncludeEmptyValues", "Send empty optional values", true);
            this.AddButton("bOk", "Ok", 314);
            this.AddButton("bCancel", "Cancel", 395);
            this.ClientSize = new Size(484, this._top + 35);
            this.Name = "OzDrvCybeRio_ConfigForm";
            this.Text = "UK, CybeRio Connection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddLabel(string name, string text)
        {
            this.Controls.Add(new Label { Name = name + "_LABEL", Text = text, AutoSize = true, Location = new Point(12, this._top + 3) });
        }

        private TextBox AddTextBox(string name, string label)
        {
            this.AddLabel(name, label);
            // The label was added just before, so the count includes it; the first text box gets
            // TabIndex 1, and the indexes rise but skip the label positions.
            TextBox textBox = new TextBox { Name = name, Location = new Point(170, this._top), Size = new Size(300, 20), TabIndex = this.Controls.Count };
            this.Controls.Add(textBox);
            this._top += 26;
            return textBox;
        }

        private void AddComboBox(string name, string label, params string[] items)
        {
            this.AddLabel(name, label);
            ComboBox comboBox = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(170, this._top), Size = new Size(80, 21), TabIndex = this.Controls.Count };
            comboBox.Items.AddRange(items);
            // DropDownList allows only the listed values, and index 0 makes the first item the
            // default.
            comboBox.SelectedIndex = 0;
            this.Controls.Add(comboBox);
            this._top += 26;
        }

        private void AddCheckBox(string name, string text, bool isChecked)
        {
            this.Controls.Add(new CheckBox { Name = name, Text = text, Checked = isChecked, AutoSize = true, Location = new Point(170, this._top), TabIndex = this.Controls.Count });
            this._top += 26;
        }

        private void AddButton(string name, string text, int left)
        {
            // Buttons do not advance _top; they sit 6 pixels lower, and 6 + 23 stays inside the 35
            // pixels added to the client height.
            this.Controls.Add(new Button { Name = name, Text = text, Location = new Point(left, this._top + 6), Size = new Size(75, 23), TabIndex = this.Controls.Count });
        }
    }
}
