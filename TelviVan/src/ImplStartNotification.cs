/*
 * Sends start and stop SMS notification requests to the SMSC's notification manager over SOAP.
 * Each static helper builds a fresh ImplStartNotificationService, sets its URL, SOAP header and
 * Main reference, and then invokes the operation. The subclass hooks the HTTP layer. For https
 * URLs it registers a certificate check. An HTTP 500 reply is logged when SmsServer allows it and
 * is then turned into an exception that carries the SOAP fault text.
 */
using System;
using System.Net;

using TelviVan;

namespace telviVan
{
    public class ImplStartNotification
    {
        public static SmsNotificationManagerService.startSmsNotificationResponse SendStartNotification(SmsNotificationManagerService.startSmsNotification notification, string url, SendSmsService.RequestSOAPHeader header, Main mainInstance)
        {
            ImplStartNotificationService service = new ImplStartNotificationService();
            service.Url = url;
            service.header = header;
            // Sends credentials with the first request instead of waiting for a challenge.
            service.PreAuthenticate = true;
            // GetWebResponse reads MainInstance on an error reply, so it must be set before the
            // call.
            service.MainInstance = mainInstance;
            return service.startSmsNotification(notification);
        }

        public static SmsNotificationManagerService.stopSmsNotificationResponse SendStopNotification(SmsNotificationManagerService.stopSmsNotification notification, string url, SendSmsService.RequestSOAPHeader header, Main mainInstance)
        {
            ImplStartNotificationService service = new ImplStartNotificationService();
            service.Url = url;
            service.header = header;
            service.PreAuthenticate = true;
            service.MainInstance = mainInstance;
            return service.stopSmsNotification(notification);
        }
    }

    public class ImplStartNotificationService : SmsNotificationManagerService.SmsNotificationManagerService
    {
        public Main MainInstance { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest wr = base.GetWebRequest(uri);
            if (uri.OriginalString.StartsWith("https"))
            {
                // The callback is process-wide; removing it before adding it keeps it registered
                // once, however many requests pass through here.
                System.Net.ServicePointManager.ServerCertificateValidationCallback -= ValidateServerCertificate;
                System.Net.ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
            }
            return wr;
        }

        internal static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            // A certificate is accepted only when no policy errors were found, so chain or name
            // failures abort the connection.
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            WebResponse response = base.GetWebResponse(request);
            if (response as HttpWebResponse != null)
            {
                HttpWebResponse errorResponse = (HttpWebResponse)response;
                if (errorResponse.StatusCode == HttpStatusCode.InternalServerError)
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(errorResponse.GetResponseStream());
                    string content = sr.ReadToEnd();

                    if (MainInstance.SmsServer.CanLogComm)
                    {
                        string respcontent = errorResponse.Method + " " + errorResponse.ResponseUri + " HTTP/" + errorResponse.ProtocolVersion + "\r\n";
                        respcontent+=errorResponse.Headers.ToString();
                        respcontent+= content;
                        MainInstance.SmsServer.Logwriter.Log("->", respcontent);
                    }

                    sr.Close();

                    // Both tags must be on one line, since . does not match newlines. For example,
                    // "<faultstring>Invalid</faultstring>" yields "SMSC returned the following
                    // error: Invalid", while a multi-line fault gets the generic message.
                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(content, "<faultstring>(.*)</faultstring>");
                    if (match.Success)
                    {
                        throw new System.Exception("SMSC returned the following error: " + match.Groups[1].ToString());
                    }
                    throw new System.Exception("Internal Server Error returned by SMSC");
                }
            }
            return response;
        }
    }
}
