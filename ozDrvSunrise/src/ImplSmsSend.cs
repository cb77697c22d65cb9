/*
 * sendSms copies its arguments into one request object, sends it through an ImplSmsService aimed
 * at the given URL, and returns the response's result array as it is. ImplSmsService adds an HTTP
 * Basic Authorization header to every request its base client creates.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using ozDrvSunrise.SendSmsService;

namespace ozDrvSunrise
{
    public class ImplSmsSend
    {
        public static IList<SendSmsResult> sendSms(Main main, string user, string password, string url, string[] recipients, string sender, ChargingInformation charging,
            string message, string correlator, bool requestDeliveryReport, SmppParam[] parameters)
        {
            ImplSmsService service = new ImplSmsService { Url = url, User = user, Password = password };
            sendSms request = new sendSms { addresses = recipients, senderName = sender, charging = charging, message = message, correlator = correlator,
                requestDeliveryReport = requestDeliveryReport, smppParameters = parameters };
            // The array is returned without copying or checks; the caller reads the per-recipient
            // outcomes from it.
            return service.sendSms(request).result;
        }
    }

    public class ImplSmsService : SendSmsService.SendSmsService
    {
        public string User { get; set; }
        public string Password { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest wr = base.GetWebRequest(uri);
            // User "u" and Password "p" give "u:p", whose UTF-8 bytes encode to "Basic dTpw"; a
            // null part concatenates as an empty string.
            wr.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            return wr;
        }
    }
}
