/*
 * Builds a configuration dialog entirely from two tables. The constructor walks textSettings and
 * places a label and a text box for each row. It then walks checkSettings and places a check box
 * for each row. Finally it adds Ok and Cancel buttons and sizes the window to the height it used.
 * Adding a row to either table is all it takes to add a field.
 */
using System.Drawing;
using System.Windows.Forms;

namespace telviVan
{
	/// <summary>
	/// This is the configuration dialog of the connection; each control is named as its setting.
	/// </summary>
	public class TelviVan_ConfigForm : Form
	{
		/// <summary>
		/// The columns are control name, label text and default text. A name that starts with
		/// Password gets a masked box.
		/// </summary>
		private static readonly string[,] textSettings = {
			{ "tSendUrl", "SendSms URL:", "http://0.0.0.0:2555/soap/sendSms" },
			{ "tIncomingNotificationUrl", "Delivery receipt listener URL:", "http://0.0.0.0:2556/notifySmsDeliveryReceipt" },
			{ "tIncomingMessageUrl", "Incoming SMS listener URL:", "http://0.0.0.0:2557/notifySmsReception" },
			{ "tSmsNotificationUrl", "SmsNotificationManager URL:", "http://0.0.0.0:2555/SmsNotificationManagerService/services/SmsNotificationManager" },
			{ "tSpId", "Service provider id:", "" },
			{ "PasswordSpPassword", "Service provider password:", "" },
			{ "tServiceId", "Service id:", "" },
			{ "tServiceSubscriptionAddress", "Service subscription address (OA):", "" },
			{ "tPaymentAddress", "Payment address (FA):", "" },
			{ "tSenderName", "Sender name:", "" },
			{ "tDescription", "Charging description:", "" },
			{ "tAmount", "Charging amount:", "" },
			{ "tCurrency", "Charging currency:", "" },
			{ "tCode", "Charging code:", "" },
			{ "tCorrelator", "Correlator:", "" },
			{ "tSmsServiceActivationNumber", "SMS service activation number:", "" },
			{ "tCriteria", "Criteria:", "" },
		};

		/// <summary>
		/// The columns are control name, caption and default. Only the exact string "on" checks the
		/// box at start.
		/// </summary>
		private static readonly string[,] checkSettings = {
			{ "tSendReceiptRequest", "Request delivery receipts", "on" },
			{ "tAppendChargingInformation", "Append charging information", "off" },
			{ "tOverrideLinkid", "Override the linkid with each received one", "off" },
			{ "tForceStartSmsNotification", "Issue startSmsNotification on every connect", "off" },
			{ "tAutoGenerateCorrelator", "Generate the correlator", "off" },
			{ "tUseConfigCorrelator", "Report the configured correlator", "on" },
			{ "tUseBothCorrelator", "Report both correlators", "off" },
			{ "tUseUserSenderName", "Use the user's name as sender name", "off" },
		};

		public TelviVan_ConfigForm()
		{
			// This is the running top coordinate: each text row adds 26 pixels and each check row
			// adds 24. With 17 text rows and 8 check rows, y ends at 10 + 442 + 192 = 644, so the
			// buttons sit at 654 and the client height is 694.
			int y = 10;
			SuspendLayout();
			Name = "TelviVan_ConfigForm";
			Text = "SAG ParlayX connection";
			for (int i = 0; i < textSettings.GetLength(0); i++, y += 26)
			{
				// The label sits 3 pixels below its box's top so the two texts line up.
				Controls.Add(new Label { Name = textSettings[i, 0] + "_LABEL", Text = textSettings[i, 1], Location = new Point(10, y + 3), Size = new Size(230, 20) });
				TextBox box = new TextBox { Name = textSettings[i, 0], Text = textSettings[i, 2], Location = new Point(245, y), Size = new Size(420, 20) };
				if (textSettings[i, 0].StartsWith("Password"))
					box.PasswordChar = '*';
				Controls.Add(box);
			}
			for (int i = 0; i < checkSettings.GetLength(0); i++, y += 24)
			{
				Controls.Add(new CheckBox { Name = checkSettings[i, 0], Text = checkSettings[i, 1], Checked = checkSettings[i, 2] == "on", Location = new Point(245, y), Size = new Size(420, 20) });
			}
			Controls.Add(new Button { Name = "bOk", Text = "Ok", Location = new Point(455, y + 10), Size = new Size(100, 30) });
			Controls.Add(new Button { Name = "bCancel", Text = "Cancel", Location = new Point(565, y + 10), Size = new Size(100, 30) });
			ClientSize = new Size(680, y + 50);
			// Passing false applies the suspended changes without forcing an immediate layout
			// pass.
			ResumeLayout(false);
		}
	}
}
