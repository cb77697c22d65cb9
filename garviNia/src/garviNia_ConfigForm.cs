/*
 * Builds the HTTP provider's settings form entirely in code, without a designer. Each Add helper
 * places one row at the height held in _top and then moves _top down a fixed step. As a result,
 * the order of the calls in the constructor is the order of the rows on screen. Text and combo
 * boxes get a label on the left and sit in a right column at x 260. Check boxes carry their own
 * text in the left column.
 */
using System.Drawing;
using System.Windows.Forms;

namespace garviNia
{
    /// <summary>
    /// Configuration form. Main reads the settings under keys equal to these control names, so a
    /// control renamed here must also be renamed in OnConfigure.
    /// </summary>
    public class garviNia_ConfigForm : Form
    {
        /// <summary>
        /// Y position of the next row. Each row adds 26, so the 25 rows end with _top at 12 + 25 ×
        /// 26 = 662.
        /// </summary>
        private int _top = 12;

        public garviNia_ConfigForm()
        {
            // Layout is suspended while controls are added and resumed once, so the form lays out
            // only once.
            SuspendLayout();
            Name = "garviNia_ConfigForm";
            Text = "HTTP Service Provider";
            // Combo boxes are created empty and limited to their items; nothing here fills them.
            AddComboBox("tSelectedTemplate", "Template:");
            AddTextBox("tSendUrl", "Send URL:");
            AddTextBox("tListenUrl", "Listen URL (delivery reports, incoming messages):");
            AddTextBox("tLoginUrl", "Login URL:");
            AddCheckBox("tIssueLoginRequest", "Issue login request");
            AddCheckBox("tIssuePeriodicLoginRequest", "Issue login request before every message");
            AddComboBox("tAuthMethod", "Authentication method:");
            AddTextBox("tHttpUsername", "HTTP username:");
            AddTextBox("tHttpPassword", "HTTP password:");
            // The password boxes use names without the t prefix. Like every control here, that
            // name is the settings key, so it must stay as it is.
            AddTextBox("PasswordHTTP", "Password:");
            AddCheckBox("tSha1Password", "SHA1 password");
            AddComboBox("tRequestContentType", "Request content type:");
            AddComboBox("tResponseContentType", "Response content type:");
            AddCheckBox("tEncodeOutgoing", "URL encode outgoing requests");
            AddCheckBox("tEncodeIncoming", "Decode incoming requests");
            AddTextBox("tTimeout", "Timeout (seconds):");
            AddTextBox("tAdditionalHeaders", "Additional headers (Name: Value;Name: Value):");
            // Multiline is set after the row is placed, so the box keeps the 20-pixel height and
            // 26-pixel step of the other rows.
            AddTextBox("tParameterMapping", "Parameter mapping (one NAME=VALUE a line):").Multiline = true;
            AddTextBox("tProxy", "Proxy address:");
            AddTextBox("tProxyPort", "Proxy port:");
            AddTextBox("tProxyUsername", "Proxy username:");
            AddTextBox("PasswordProxy", "Proxy password:");
            AddCheckBox("tUseCert", "Use certificate");
            AddTextBox("tCertFile", "Certificate file:");
            AddTextBox("PasswordCert", "Certificate password:");
            // The buttons do not advance _top, so both share one row 8 pixels below the last
            // field, at 670, side by side at x 260 and 370.
            AddButton("bOk", "Ok", 260);
            AddButton("bCancel", "Cancel", 370);
            // The height leaves 40 pixels below the button row's top: 662 + 40 = 702.
            ClientSize = new Size(484, _top + 40);
            ResumeLayout(false);
        }

        private void AddLabel(string name, string text)
        {
            // A label is named after its control plus "_LABEL" and sits 3 pixels lower than the
            // control, so its text lines up with the box text.
            Controls.Add(new Label { Name = name + "_LABEL", Text = text, AutoSize = true, Location = new Point(12, _top + 3) });
        }

        private TextBox AddTextBox(string name, string label)
        {
            AddLabel(name, label);
            TextBox textBox = new TextBox { Name = name, Location = new Point(260, _top), Size = new Size(210, 20) };
            Controls.Add(textBox);
            _top += 26;
            return textBox;
        }

        private void AddComboBox(string name, string label)
        {
            AddLabel(name, label);
            Controls.Add(new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(260, _top), Size = new Size(210, 21) });
            _top += 26;
        }

        private void AddCheckBox(string name, string text)
        {
            // A check box has no separate label; its own text starts at the left margin and uses
            // the whole row.
            Controls.Add(new CheckBox { Name = name, Text = text, AutoSize = true, Location = new Point(12, _top) });
            _top += 26;
        }

        private void AddButton(string name, string text, int left)
        {
            Controls.Add(new Button { Name = name, Text = text, Location = new Point(left, _top + 8), Size = new Size(100, 26) });
        }
    }
}
