/*
 * Declares the Madar settings dialog: labelled URL, username and masked password boxes, then Ok
 * and Cancel, in tab order 0 to 4.
 */
using System.Windows.Forms;

namespace ozDrvMadarWS
{
    /// <summary>
    /// The controls are named after the setting keys read in Main.OnConfigure.
    /// </summary>
    public class OzDrvMadarWsConfigForm : Form
    {
        private Label TargetURL_LABEL;
        private TextBox TargetURL;
        private Label Username_LABEL;
        private TextBox Username;
        private Label Password_LABEL;
        private TextBox Password;
        private Button bOk;
        private Button bCancel;

        public OzDrvMadarWsConfigForm()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.TargetURL_LABEL = new System.Windows.Forms.Label();
            this.TargetURL = new System.Windows.Forms.TextBox();
            this.Username_LABEL = new System.Windows.Forms.Label();
            this.Username = new System.Windows.Forms.TextBox();
            this.Password_LABEL = new System.Windows.Forms.Label();
            this.Password = new System.Windows.Forms.TextBox();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TargetURL_LABEL
            // 
            this.TargetURL_LABEL.AutoSize = true;
            this.TargetURL_LABEL.Location = new System.Drawing.Point(12, 15);
            this.TargetURL_LABEL.Name = "TargetURL_LABEL";
            this.TargetURL_LABEL.Text = "Web service URL:";
            // 
            // TargetURL
            // 
            this.TargetURL.Location = new System.Drawing.Point(130, 12);
            this.TargetURL.Name = "TargetURL";
            this.TargetURL.Size = new System.Drawing.Size(340, 20);
            this.TargetURL.TabIndex = 0;
            // 
            // Username_LABEL
            // 
            this.Username_LABEL.AutoSize = true;
            this.Username_LABEL.Location = new System.Drawing.Point(12, 41);
            this.Username_LABEL.Name = "Username_LABEL";
            this.Username_LABEL.Text = "Username:";
            // 
            // Username
            // 
            this.Username.Location = new System.Drawing.Point(130, 38);
            this.Username.Name = "Username";
            this.Username.Size = new System.Drawing.Size(200, 20);
            this.Username.TabIndex = 1;
            // 
            // Password_LABEL
            // 
            this.Password_LABEL.AutoSize = true;
            this.Password_LABEL.Location = new System.Drawing.Point(12, 67);
            this.Password_LABEL.Name = "Password_LABEL";
            this.Password_LABEL.Text = "Password:";
            // 
            // Password
            // 
            this.Password.Location = new System.Drawing.Point(130, 64);
            this.Password.Name = "Password";
            this.Password.PasswordChar = '*';
            this.Password.Size = new System.Drawing.Size(200, 20);
            this.Password.TabIndex = 2;
            // 
            // bOk
            // 
            this.bOk.Location = new System.Drawing.Point(314, 100);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(75, 23);
            this.bOk.TabIndex = 3;
            this.bOk.Text = "Ok";
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(395, 100);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 4;
            this.bCancel.Text = "Cancel";
            // 
            // OzDrvMadarWsConfigForm
            // 
            this.ClientSize = new System.Drawing.Size(484, 135);
            this.Controls.Add(this.TargetURL_LABEL);
            this.Controls.Add(this.TargetURL);
            this.Controls.Add(this.Username_LABEL);
            this.Controls.Add(this.Username);
            this.Controls.Add(this.Password_LABEL);
            this.Controls.Add(this.Password);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.bCancel);
            this.Name = "ozDrvMadarWS_ConfigForm";
            this.Text = "Madar Web Service Client Connection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
