using System;
using System.Text;

namespace OzCommon
{
	public delegate void OnLogWriteType(string line);

	/// <summary>
	/// Turns message codes into texts and logs them. Subclasses give the texts of their codes
	/// (GetMessageDescr) and their kind; a text's [NAME] placeholders are filled from the
	/// name/value pairs passed to Report or GetMessage.
	/// </summary>
	public class OzErrorLog
	{
		protected OzLogger defaultLogger;

		public OzErrorLog(OzLogger defaultLogger)
		{
			this.defaultLogger = defaultLogger;
		}

		/// <summary>
		/// Text of a code no subclass knows; paramsUrl holds the pairs as NAME=value&amp;...
		/// </summary>
		public virtual string GetMessageDescr(int errorcode, string paramsUrl)
		{
			return "Message " + errorcode + (String.IsNullOrEmpty(paramsUrl) ? "" : " (" + paramsUrl + ")");
		}

		public virtual bool IsError(int errorCode)
		{
			return false;
		}

		public virtual bool IsWarning(int errorCode)
		{
			return false;
		}

		public virtual bool IsInfo(int errorCode)
		{
			return false;
		}

		public string GetMessage(int errorCode, params string[] namePairs)
		{
			StringBuilder paramsUrl = new StringBuilder();
			for (int i = 0; i + 1 < namePairs.Length; i += 2)
				paramsUrl.Append(i > 0 ? "&" : "").Append(namePairs[i]).Append('=').Append(Uri.EscapeDataString(namePairs[i + 1] ?? ""));

			string message = GetMessageDescr(errorCode, paramsUrl.ToString());
			for (int i = 0; i + 1 < namePairs.Length; i += 2)
				message = message.Replace("[" + namePairs[i] + "]", namePairs[i + 1]);
			return message;
		}

		/// <summary>
		/// Logs the code's text with its kind and returns the text.
		/// </summary>
		public string Report(int errorCode, params string[] namePairs)
		{
			string message = GetMessage(errorCode, namePairs);
			string kind = IsError(errorCode) ? "Error" : IsWarning(errorCode) ? "Warning" : IsInfo(errorCode) ? "Info" : "Message";
			if (defaultLogger != null)
				defaultLogger.Log(kind + " " + errorCode + ": " + message);
			return message;
		}
	}
}
