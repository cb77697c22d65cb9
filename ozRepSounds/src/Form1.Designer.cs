namespace ozRepSounds
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.bCancel = new System.Windows.Forms.Button();
            this.bOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbMessageReceived = new System.Windows.Forms.CheckBox();
            this.cbDeliveryError = new System.Windows.Forms.CheckBox();
            this.cbDeliveredToHandset = new System.Windows.Forms.CheckBox();
            this.cbDeliveredToNetwork = new System.Windows.Forms.CheckBox();
            this.cbAccepted = new System.Windows.Forms.CheckBox();
            this.SoundFileOnIncomingMessage = new System.Windows.Forms.TextBox();
            this.SoundFileOnDeliveryError = new System.Windows.Forms.TextBox();
            this.SoundFileOnDeliveredToHandset = new System.Windows.Forms.TextBox();
            this.SoundFileOnDeliveredToNetwork = new System.Windows.Forms.TextBox();
            this.SoundFileOnAccepted = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // bCancel
            // 
            this.bCancel.Location = new System.Drawing.Point(386, 290);
            this.bCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(68, 21);
            this.bCancel.TabIndex = 13;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(304, 290);
            this.bOK.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.bOK.Name = "bOK";
            this.bOK.Size = new System.Drawing.Size(70, 21);
            this.bOK.TabIndex = 12;
            this.bOK.Text = "Ok";
            this.bOK.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbMessageReceived);
            this.groupBox2.Controls.Add(this.cbDeliveryError);
            this.groupBox2.Controls.Add(this.cbDeliveredToHandset);
            this.groupBox2.Controls.Add(this.cbDeliveredToNetwork);
            this.groupBox2.Controls.Add(this.cbAccepted);
            this.groupBox2.Controls.Add(this.SoundFileOnIncomingMessage);
            this.groupBox2.Controls.Add(this.SoundFileOnDeliveryError);
            this.groupBox2.Controls.Add(this.SoundFileOnDeliveredToHandset);
            this.groupBox2.Controls.Add(this.SoundFileOnDeliveredToNetwork);
            this.groupBox2.Controls.Add(this.SoundFileOnAccepted);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(7, 6);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox2.Size = new System.Drawing.Size(460, 280);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Sounds and alerts";
            // 
            // cbMessageReceived
            // 
            this.cbMessageReceived.AutoSize = true;
            this.cbMessageReceived.Location = new System.Drawing.Point(14, 228);
            this.cbMessageReceived.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbMessageReceived.Name = "cbMessageReceived";
            this.cbMessageReceived.Size = new System.Drawing.Size(338, 17);
            this.cbMessageReceived.TabIndex = 11;
            this.cbMessageReceived.Text = "Play the following Wav file (full path), or text on incomig messages:";
            this.cbMessageReceived.UseVisualStyleBackColor = true;
            // 
            // cbDeliveryError
            // 
            this.cbDeliveryError.AutoSize = true;
            this.cbDeliveryError.Location = new System.Drawing.Point(14, 183);
            this.cbDeliveryError.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbDeliveryError.Name = "cbDeliveryError";
            this.cbDeliveryError.Size = new System.Drawing.Size(357, 17);
            this.cbDeliveryError.TabIndex = 10;
            this.cbDeliveryError.Text = "Play the following Wav file (full path), or text on message delivery error:";
            this.cbDeliveryError.UseVisualStyleBackColor = true;
            // 
            // cbDeliveredToHandset
            // 
            this.cbDeliveredToHandset.AutoSize = true;
            this.cbDeliveredToHandset.Location = new System.Drawing.Point(14, 139);
            this.cbDeliveredToHandset.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbDeliveredToHandset.Name = "cbDeliveredToHandset";
            this.cbDeliveredToHandset.Size = new System.Drawing.Size(423, 17);
            this.cbDeliveredToHandset.TabIndex = 9;
            this.cbDeliveredToHandset.Text = "Play the following Wav file (full path), or text on message delivered to handset " +
    "event:";
            this.cbDeliveredToHandset.UseVisualStyleBackColor = true;
            // 
            // cbDeliveredToNetwork
            // 
            this.cbDeliveredToNetwork.AutoSize = true;
            this.cbDeliveredToNetwork.Location = new System.Drawing.Point(14, 94);
            this.cbDeliveredToNetwork.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbDeliveredToNetwork.Name = "cbDeliveredToNetwork";
            this.cbDeliveredToNetwork.Size = new System.Drawing.Size(423, 17);
            this.cbDeliveredToNetwork.TabIndex = 8;
            this.cbDeliveredToNetwork.Text = "Play the following Wav file (full path), or text on message delivered to network" +
    " event:";
            this.cbDeliveredToNetwork.UseVisualStyleBackColor = true;
            // 
            // cbAccepted
            // 
            this.cbAccepted.AutoSize = true;
            this.cbAccepted.Location = new System.Drawing.Point(14, 53);
            this.cbAccepted.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbAccepted.Name = "cbAccepted";
            this.cbAccepted.Size = new System.Drawing.Size(426, 17);
            this.cbAccepted.TabIndex = 7;
            this.cbAccepted.Text = "Play the following Wav file (full path), or text on message accepted for delivery" +
    " event:";
            this.cbAccepted.UseVisualStyleBackColor = true;
            // 
            // SoundFileOnIncomingMessage
            // 
            this.SoundFileOnIncomingMessage.Location = new System.Drawing.Point(14, 249);
            this.SoundFileOnIncomingMessage.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SoundFileOnIncomingMessage.Name = "SoundFileOnIncomingMessage";
            this.SoundFileOnIncomingMessage.Size = new System.Drawing.Size(434, 20);
            this.SoundFileOnIncomingMessage.TabIndex = 6;
            this.SoundFileOnIncomingMessage.Text = "Message received $MSG";
            // 
            // SoundFileOnDeliveryError
            // 
            this.SoundFileOnDeliveryError.Location = new System.Drawing.Point(14, 205);
            this.SoundFileOnDeliveryError.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SoundFileOnDeliveryError.Name = "SoundFileOnDeliveryError";
            this.SoundFileOnDeliveryError.Size = new System.Drawing.Size(434, 20);
            this.SoundFileOnDeliveryError.TabIndex = 5;
            this.SoundFileOnDeliveryError.Text = "Message could not be delivered";
            // 
            // SoundFileOnDeliveredToHandset
            // 
            this.SoundFileOnDeliveredToHandset.Location = new System.Drawing.Point(14, 160);
            this.SoundFileOnDeliveredToHandset.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SoundFileOnDeliveredToHandset.Name = "SoundFileOnDeliveredToHandset";
            this.SoundFileOnDeliveredToHandset.Size = new System.Drawing.Size(434, 20);
            this.SoundFileOnDeliveredToHandset.TabIndex = 4;
            this.SoundFileOnDeliveredToHandset.Text = "Message delivered to handset";
            // 
            // SoundFileOnDeliveredToNetwork
            // 
            this.SoundFileOnDeliveredToNetwork.Location = new System.Drawing.Point(14, 116);
            this.SoundFileOnDeliveredToNetwork.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SoundFileOnDeliveredToNetwork.Name = "SoundFileOnDeliveredToNetwork";
            this.SoundFileOnDeliveredToNetwork.Size = new System.Drawing.Size(434, 20);
            this.SoundFileOnDeliveredToNetwork.TabIndex = 3;
            this.SoundFileOnDeliveredToNetwork.Text = "Message delivered to network";
            // 
            // SoundFileOnAccepted
            // 
            this.SoundFileOnAccepted.Location = new System.Drawing.Point(14, 72);
            this.SoundFileOnAccepted.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.SoundFileOnAccepted.Name = "SoundFileOnAccepted";
            this.SoundFileOnAccepted.Size = new System.Drawing.Size(434, 20);
            this.SoundFileOnAccepted.TabIndex = 1;
            this.SoundFileOnAccepted.Text = "Message accepted for delivery";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(428, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "You can play wav files or read out text on message delivery events. Specify which" +
    " events\r\nto use, specify the wav file location with full path or type in the text" +
    " to read out.\r\n";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 321);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.groupBox2);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "Form1";
            this.Text = "Form1";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOK;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox SoundFileOnAccepted;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox SoundFileOnDeliveryError;
        private System.Windows.Forms.TextBox SoundFileOnDeliveredToHandset;
        private System.Windows.Forms.TextBox SoundFileOnDeliveredToNetwork;
        private System.Windows.Forms.CheckBox cbMessageReceived;
        private System.Windows.Forms.CheckBox cbDeliveryError;
        private System.Windows.Forms.CheckBox cbDeliveredToHandset;
        private System.Windows.Forms.CheckBox cbDeliveredToNetwork;
        private System.Windows.Forms.CheckBox cbAccepted;
        private System.Windows.Forms.TextBox SoundFileOnIncomingMessage;
    }
}
