/*
 * Extends the shared error catalogue with driver codes in three bands: errors 4910–4914, warnings
 * 4915–4916 and infos from 4917 up. GetMessageDescr maps each local code to a text template with
 * bracketed placeholders and passes any other code to the base class. The three Is* overrides test
 * a code's band first, then defer to the base.
 */
using dordeTia;
using OzCommon;

namespace ozDrvSonofonDenmark
{
	public class OzSonofonError : OzError
	{
		/// <summary>
		/// Each base is the first code of its band and the next base is that band's exclusive upper
		/// limit, so adding a code to a band means moving the following bases.
		/// </summary>
		const int ERROR_BASE_SONOFON = 4910;
		public const int ERROR_SONOFON_UNEXPECTED_REQUEST = ERROR_BASE_SONOFON + 0;
		public const int ERROR_DRIVER_CONNECTIONERROR = ERROR_BASE_SONOFON + 1;
		public const int ERROR_SONOFON_TCPERROR = ERROR_BASE_SONOFON + 2;
		public const int ERROR_SONOFON_OPERATORERROR = ERROR_BASE_SONOFON + 3;
		public const int ERROR_SONOFON_HTTPREQUEST = ERROR_BASE_SONOFON + 4;

		const int WARN_BASE_SONOFON = 4915;
		public const int WARN_DRIVER_TCPCONNECTIONLOST = WARN_BASE_SONOFON + 0;
		public const int WARN_TCP_CONNECTIONERROR = WARN_BASE_SONOFON + 1;

		const int INFO_BASE_SONOFON = 4917;
		public const int INFO_DRIVER_TCPCONNECTING = INFO_BASE_SONOFON + 0;
		public const int INFO_DRIVER_TCPCONNECTED = INFO_BASE_SONOFON + 1;
		public const int INFO_DRIVER_TCDISCONNECTED = INFO_BASE_SONOFON + 2;

		public OzSonofonError(OzLogger defaultLogger)
			: base(defaultLogger)
		{
		}
		#region IOzError Members

		public override string GetMessageDescr(int errorcode, string paramsUrl)
		{
			// ERROR_DRIVER_CONNECTIONERROR (4911) has no case here, so its text comes from the
			// base default.
			switch (errorcode)
			{
				case ERROR_SONOFON_HTTPREQUEST: return "Unexpected HTTP request received. Returning empty response.";
				case ERROR_SONOFON_TCPERROR: return "TCP link error [MSG]";
				case ERROR_SONOFON_UNEXPECTED_REQUEST: return "Unexpected HTTP request received. [URL]";
				case WARN_DRIVER_TCPCONNECTIONLOST: return "The connection has been lost";
				case ERROR_SONOFON_OPERATORERROR: return "Operator returned an error. [MSG]";
				case WARN_TCP_CONNECTIONERROR: return "There was an error in the TCP link. [MSG]";
				case INFO_DRIVER_TCPCONNECTING: return "Connecting to [IP]";
				case INFO_DRIVER_TCPCONNECTED: return "Connection established to [TOIP]";
				case INFO_DRIVER_TCDISCONNECTED: return "The TCP link is now disconnected.";
				default: return base.GetMessageDescr(errorcode, paramsUrl);
			}

		}

		public override bool IsError(int errorCode)
		{
			// For example, 4914 is an error here, while 4915 is an error only if the base says so.
			return (errorCode >= ERROR_BASE_SONOFON && errorCode < WARN_BASE_SONOFON) || base.IsError(errorCode);
		}

		public override bool IsWarning(int errorCode)
		{
			return (errorCode >= WARN_BASE_SONOFON && errorCode < INFO_BASE_SONOFON) || base.IsWarning(errorCode);
		}

		public override bool IsInfo(int errorCode)
		{
			// Any code at or above 4917 counts as info, including unlisted ones. A base info code
			// counts only outside 4910–4916, so 4912 is never info here.
			return (errorCode >= INFO_BASE_SONOFON) || (base.IsInfo(errorCode) && (errorCode < ERROR_BASE_SONOFON || errorCode >= INFO_BASE_SONOFON));
		}

		#endregion
	}
}
