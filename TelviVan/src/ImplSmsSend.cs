/*
 * Sends one SMS request through a generated SOAP client and turns HTTP 500 replies into exceptions
 * that carry a readable reason. SendSms builds a fresh ImplSmsService for each call, points it at
 * the given URL, attaches the SOAP header and the Main instance, and then calls sendSms. The
 * subclass hooks request creation to register a certificate callback for https URLs. It also hooks
 * response reading to log and parse error bodies, using Main's logging settings.
 */
using System;
using System.Net;

using TelviVan;

namespace telviVan
{
    public class ImplSmsSend
    {
        /// <summary>
        /// Returns whatever the proxy's sendSms returns. Any exception it throws, including those
        /// built in GetWebResponse, reaches the caller unchanged.
        /// </summary>
        public static SendSmsService.sendSmsResponse SendSms(SendSmsService.sendSms sms, string url, SendSmsService.RequestSOAPHeader header, Main mainInstance)
        {
            ImplSmsService service = new ImplSmsService();
            service.Url = url;
            service.PreAuthenticate = true;
            service.header = header;
            // MainInstance must be set before the call, because GetWebResponse reads its SmsServer
            // when a 500 reply arrives.
            service.MainInstance = mainInstance;
            return service.sendSms(sms);
        }
    }

    public class ImplSmsService : SendSmsService.SendSmsService
    {
        public Main MainInstance { get; set; }
        
        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest wr = base.GetWebRequest(uri);
            if (uri.OriginalString.StartsWith("https"))
            {
                // Removing the handler before adding it keeps exactly one copy on the process-wide
                // callback, however many requests are made. Removing a handler that is not
                // attached does nothing.
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= ImplStartNotificationService.ValidateServerCertificate;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += ImplStartNotificationService.ValidateServerCertificate;
            }
            return wr;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            WebResponse response = base.GetWebResponse(request);
            if (response as HttpWebResponse != null)
            {
                HttpWebResponse errorResponse = (HttpWebResponse)response;
                if (errorResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // The body is read in full before logging and matching, and the reader is
                    // closed only after the optional log write.
                    System.IO.StreamReader sr = new System.IO.StreamReader(errorResponse.GetResponseStream());
                    string content = sr.ReadToEnd();

                    if (MainInstance.SmsServer.CanLogComm)
                    {
                        string respcontent = errorResponse.Method + " " + errorResponse.ResponseUri + " HTTP/" + errorResponse.ProtocolVersion + "\r\n";
                        respcontent += errorResponse.Headers.ToString();
                        respcontent += content;
                        MainInstance.SmsServer.Logwriter.Log("->", respcontent);
                    }
                    sr.Close();

                    // The patterns are tried in the order ServiceException, PolicyException,
                    // faultstring, and the first capture wins. For example,
                    // <a:ServiceException>Bad number</a:ServiceException> yields "Bad number".
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(content, ">([^<]*)</[^>]*ServiceException>");
                    if (!match.Success)
                    {
                        match = System.Text.RegularExpressions.Regex.Match(content, ">([^<]*)</[^>]*PolicyException>");
                    }
                    if (!match.Success)
                    {
                        match = System.Text.RegularExpressions.Regex.Match(content, "<faultstring>(.*)</faultstring>");
                    }
                    if (match.Success)
                    {
                        throw new System.Exception("SMSC returned the following error: " + match.Groups[1].ToString());
                    }
                    // A 500 reply that matches no pattern still throws, with a generic message.
                    throw new System.Exception("Internal Server Error returned by SMSC");
                }
            }
            return response;
        }
    }
}
