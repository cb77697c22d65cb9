/*
 * Builds the Sunrise settings dialog from two tables. Each textSettings row gives a control name,
 * a label and a default text, and each checkSettings row gives a name and a caption. The
 * constructor walks the text rows and then the check rows, stepping y by 26 and 24, so table order
 * is screen order. The buttons go below the last row, and the client height is derived from the
 * final y.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ozDrvSunrise
{
    /// <summary>
    /// This is the configuration dialog of the connection; each control is named as its setting.
    /// </summary>
    public class OzDrvSunrise_ConfigForm : Form
    {
        /// <summary>
        /// Columns are name, label and default text; a new row adds a labelled box with no other
        /// change.
        /// </summary>
        private static readonly string[,] textSettings = {
            { "UsernameHTTP", "Username:", "username" },
            { "PasswordHTTP", "Password:", "password" },
            { "SubmitURL", "Submit URL:", "https://api01.sunrise.ch/PUBLIC_MAIN_SmsLink_0_1v0_WS/SendSmsBinding" },
            { "ReceiveMessageUrl", "Incoming SMS listener URL:", "http://0.0.0.0:2500/notifySmsReception" },
            { "ReceiveNotificationUrl", "Delivery receipt listener URL:", "http://0.0.0.0:2501/notifySmsDeliveryReceipt" },
            { "PHONENUMBER", "Sender id:", "+441234567" },
            { "tCollerator", "Correlator:", "Correlator" },
            { "tDescription", "Charging description:", "" },
            { "tAmount", "Charging amount (CHF):", "" },
            { "tCode", "Charging code:", "" },
            { "tServiceType", "SMPP service_type:", "" },
            { "tSourceAddrTon", "SMPP source_addr_ton:", "" },
            { "tSourceAddrNpi", "SMPP source_addr_npi:", "" },
            { "tDestAddrTon", "SMPP dest_addr_ton:", "" },
            { "tDestAddrNpi", "SMPP dest_addr_npi:", "" },
            { "tEsmClass", "SMPP esm_class:", "" },
            { "tProtocolId", "SMPP protocol_id:", "" },
            { "tPriorityFlag", "SMPP priority_flag:", "" },
            { "tScheduleDeliveryTime", "SMPP schedule_delivery_time:", "" },
            { "tValidityPeriod", "SMPP validity_period:", "" },
            { "tDataCoding", "SMPP data_coding:", "" },
            { "tSmDefaultMsgId", "SMPP sm_default_msg_id:", "" },
            { "tAdditionalSmppParameters", "Additional SMPP parameters (KEY:value;...):", "" },
            { "tForceWaitSeconds", "Seconds between messages:", "" },
        };

        /// <summary>
        /// Columns are name and caption; every check box starts unchecked.
        /// </summary>
        private static readonly string[,] checkSettings = {
            { "IDOVERRIDE", "Send with the sender id above" },
            { "RequestDeliveryReports", "Request delivery reports" },
            { "IncludeSmppParameters", "Send empty SMPP parameters" },
            { "tReceiptedMessageId", "Send the message id as receipted_message_id" },
            { "tForceWait", "Wait between messages" },
        };

        public OzDrvSunrise_ConfigForm()
        {
            int y = 10;
            SuspendLayout();
            Name = "OzDrvSunrise_ConfigForm";
            Text = "Sunrise connection";
            // There are 24 text rows, so y leaves this loop at 10 + 24 × 26 = 634.
            for (int i = 0; i < textSettings.GetLength(0); i++, y += 26)
            {
                // The 3-pixel offset lines the label text up with the box beside it.
                Controls.Add(new Label { Name = textSettings[i, 0] + "_LABEL", Text = textSettings[i, 1], Location = new Point(10, y + 3), Size = new Size(260, 20) });
                TextBox box = new TextBox { Name = textSettings[i, 0], Text = textSettings[i, 2], Location = new Point(275, y), Size = new Size(420, 20) };
                // Only names starting "Password" are masked; of the current rows, that is
                // PasswordHTTP alone.
                if (textSettings[i, 0].StartsWith("Password"))
                    box.PasswordChar = '*';
                Controls.Add(box);
            }
            // The 5 check rows take y from 634 to 754.
            for (int i = 0; i < checkSettings.GetLength(0); i++, y += 24)
            {
                Controls.Add(new CheckBox { Name = checkSettings[i, 0], Text = checkSettings[i, 1], Location = new Point(275, y), Size = new Size(420, 20) });
            }
            // The buttons span x 485 to 695, which fits inside the 710-pixel client width.
            Controls.Add(new Button { Name = "bOk", Text = "Ok", Location = new Point(485, y + 10), Size = new Size(100, 30) });
            Controls.Add(new Button { Name = "bCancel", Text = "Cancel", Location = new Point(595, y + 10), Size = new Size(100, 30) });
            // With the current tables, y is 754 here, so the client height is 804.
            ClientSize = new Size(710, y + 50);
            ResumeLayout(false);
        }
    }
}
