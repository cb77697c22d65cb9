/*
 * Sends outbound EMX requests through a subclass of the generated SOAP client that adds a UTF-8
 * XML content type and a SOAPAction header to every HTTP request, choosing the action from the
 * message type given at construction. SendSmsText points the client at the caller's URL with
 * pre-authentication before sending, while SendSmsVoice uses the client's default settings.
 */
using System;
using System.Net;
using ozDrvCybeRio.EmxServiceReference;

namespace ozDrvCybeRio
{
    class ImplSmsSend
    {
        public static EmxSendSmsResponse SendSmsText(EmxSendSmsRequest request, string url)
        {
            SmsImplSendSms service = new SmsImplSendSms("TEXT") { Url = url, PreAuthenticate = true };
            return service.SendSMS(request);
        }

        public static EmxSendVoiceResponse SendSmsVoice()
        {
            SmsImplSendSms service = new SmsImplSendSms("VOICE");
            return service.SendVoice(null);
        }
    }

    class SmsImplSendSms: EmxService
    {
        private String _smsType;

        public SmsImplSendSms(String smsType)
        {
            _smsType = smsType;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest rq = base.GetWebRequest(uri);
            rq.ContentType = "text/xml; charset=utf-8";
            // Only the exact, case-sensitive string "TEXT" selects the SendSMS action; any other
            // value passed to the constructor selects SendVoice.
            rq.Headers.Add((_smsType.Equals("TEXT") ? "SOAPAction: \"http://api.managedtext.com/EmxServices/SendSMS\"" : "SOAPAction: \"http://api.managedtext.com/EmxServices/SendVoice\""));
            return rq;
        }

        protected override WebResponse GetWebResponse(WebRequest request)
        {
            return base.GetWebResponse(request);
        }
    }
}
