/*
 * Builds the settings form for the HTTP client connection from three key lists: text boxes,
 * drop-down lists and check boxes, all on one General tab. AddRow places each key's label and
 * control 26 pixels below the previous one. The final row position then sets the size of the tab
 * control, the tab page and the window, and the position of the buttons. The drop-down lists get
 * no items here.
 */
namespace dordeTia
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The configuration form: one control per setting key OnConfigure validates, named as the key,
    /// with a KEY_LABEL label, on a tab page (ozForm adds the validator's Errors tab to the tab set).
    /// </summary>
    public class OzDriverHttpClientConfigForm : Form
    {
        static readonly string[] TextKeys = { "TargetURL", "TargetURLBIN", "PostDataContentType", "Proxy", "ProxyPort", "ProxyUser", "ProxyPassword",
            "HTTPAuthorizationUser", "HTTPAuthorizationPassword", "UserAgent", "RespSuccess", "RespFailed", "PollInterval", "CertFile", "PasswordCert", "SubmitTimeout" };
        static readonly string[] ComboKeys = { "RequestMethod", "HTTPAuthorizationMethod", "EncodingCharset" };
        static readonly string[] CheckKeys = { "cbTextAsBin", "cbMultipartAsBin", "cbUnicodeAsBin", "cbSegment", "UseCert", "noURLEncoding", "useXMLEncoding", "cbUseHTTP10" };

        readonly TabPage page = new TabPage { Name = "General", Text = "General" };

        public OzDriverHttpClientConfigForm()
        {
            Name = "ozDriverHTTPClient_ConfigForm";
            Text = "HTTP Client Connection";
            TabControl tabs = new TabControl { Name = "tabControl", Location = new Point(4, 4) };
            tabs.TabPages.Add(page);
            Controls.Add(tabs);
            int y = 8;
            foreach (string key in TextKeys)
                AddRow(key, new TextBox { PasswordChar = key.Contains("Password") ? '*' : '\0' }, ref y);
            foreach (string key in ComboKeys)
                AddRow(key, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, ref y);
            foreach (string key in CheckKeys)
                AddRow(key, new CheckBox(), ref y);
            // With 16 + 3 + 8 = 27 rows, y ends at 8 + 27 × 26 = 710, which makes the tabs 740
            // high, the page 714, the buttons sit at 750 and the window 782.
            tabs.Size = new Size(624, y + 30);
            page.Size = new Size(616, y + 4);
            // Setting DialogResult on the buttons makes ShowDialog close the form and return OK or
            // Cancel when one is clicked.
            Controls.Add(new Button { Name = "bOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(200, y + 40) });
            Controls.Add(new Button { Name = "bCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(290, y + 40) });
            ClientSize = new Size(632, y + 72);
        }

        void AddRow(string key, Control control, ref int y)
        {
            // The label shows the raw key as its text.
            page.Controls.Add(new Label { Name = key + "_LABEL", Text = key, Location = new Point(8, y + 3), AutoSize = true });
            control.Name = key;
            control.Location = new Point(200, y);
            control.Width = 400;
            page.Controls.Add(control);
            y += 26;
        }
    }
}
