/*
 * Supplies the texts and the severity ranges for this driver's numeric message codes, which Report
 * calls elsewhere look up.
 */
using OzCommon;

namespace telviVan
{
	/// <summary>
	/// Message codes for this driver: 5700 to 5719 are errors, 5720 to 5729 warnings, 5730 to 5749 info.
	/// </summary>
	public class OzError : OzErrorLog
	{
		/// <summary>
		/// The bounds include their lower value and exclude their upper value; for example, 5719 is
		/// an error and 5720 is a warning.
		/// </summary>
		private const int ERROR_BASE = 5700;
		private const int WARN_BASE = 5720;
		private const int INFO_BASE = 5730;
		/// <summary>
		/// Codes from 5750 upward are none of the three kinds.
		/// </summary>
		private const int INFO_END = 5750;

		public OzError(OzLogger defaultLogger) : base(defaultLogger) {}

		/// <summary>
		/// Texts containing [MSG] are filled with the value passed to Report under the name MSG.
		/// Codes not listed here fall through to the base table.
		/// </summary>
		public override string GetMessageDescr(int errorcode, string paramsUrl)
		{
			switch (errorcode)
			{
				case 5708:
					return "Message sending failed. Charging information is switched on but no charging description is set.";
				case 5709:
					return "Message sending failed: [MSG]";
				case 5710:
					return "An empty notification was received.";
				case 5711:
					return "startSmsNotification failed: [MSG]";
				case 5712:
					return "stopSmsNotification failed: [MSG]";
				case 5713:
					return "Error occured while starting the Service Host: [MSG]. The Service Host will not function properly.";
				case 5714:
					return "Error occured while stopping the Service Host: [MSG].";

				case 5723:
					return "Charging information is switched on but no charging description is set.";

				case 5733:
					return "Message sent, the SMSC's result is [MSG]";
				case 5734:
					return "The linkid is set to [MSG]";
				case 5735:
					return "Issuing [MSG]";
				case 5736:
					return "Delivery receipt received [MSG]";
				case 5737:
					return "Service Host successfully started and is listening on [MSG]";
				case 5738:
					return "Service Host on [MSG] stopped.";
			}
			return base.GetMessageDescr(errorcode, paramsUrl);
		}

		public override bool IsError(int errorCode)
		{
			return (errorCode >= ERROR_BASE && errorCode < WARN_BASE);
		}

		public override bool IsWarning(int errorCode)
		{
			return (errorCode >= WARN_BASE && errorCode < INFO_BASE);
		}

		public override bool IsInfo(int errorCode)
		{
			return (errorCode >= INFO_BASE && errorCode < INFO_END);
		}
	}
}
