/*
 * Wraps the SMS notification SOAP client so that an HTTP 500 reply becomes an exception instead of
 * being returned. GetWebResponse reads the error body, logs it with the request line and headers
 * through MainInstance's SmsServer when communication logging is on, and then throws with the SOAP
 * fault text if found.
 */
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace telviVan
{
	public class ImplStartNotificationService : SmsNotificationManagerService.SmsNotificationManagerService
	{
		/// <summary>
		/// Must be set before any 500 response arrives, since GetWebResponse reads its SmsServer
		/// without a null check.
		/// </summary>
		public TelviVan.Main MainInstance { get; set; }

		protected override WebRequest GetWebRequest(System.Uri uri)
		{
			WebRequest webrequest = base.GetWebRequest(uri);

			return webrequest;
		}

		protected override WebResponse GetWebResponse(WebRequest request)
		{
			WebResponse webresponse = base.GetWebResponse(request);
			HttpWebResponse webError = webresponse as HttpWebResponse;

			if (webError != null && webError.StatusCode == HttpStatusCode.InternalServerError)
			{
				System.IO.Stream resultStream = webError.GetResponseStream();
				StreamReader resultStreamReader = new StreamReader(resultStream);
				string resultXML = resultStreamReader.ReadToEnd();

				if (MainInstance.SmsServer.CanLogComm)
				{
					string strInfo = webError.Method + " " + webError.ResponseUri + " HTTP/" + webError.ProtocolVersion + "\r\n";
					strInfo += webError.Headers.ToString();
					strInfo += resultXML;

					MainInstance.SmsServer.Logwriter.Log("->", strInfo);
				}

				resultStreamReader.Close();

				// The dot does not cross newlines, so only a faultstring that opens and closes on
				// one line is extracted; otherwise the generic message is thrown.
				Match match = Regex.Match(resultXML, "<faultstring>(.*)</faultstring>");
				if (match.Success)
				{
					GroupCollection group = match.Groups;
					string faultString = group[1].ToString();
					throw new System.Exception("SMSC returned the following error: " + faultString);
				}
				else
				{
					throw new System.Exception("Internal Server Error returned by SMSC");
				}
			}
			return webresponse;
		}
	}
}
