/*
 * Static helpers that each build an SmsImplSendSms with a mode string and make one call on it; the
 * text helper also sets the target URL and PreAuthenticate before sending.
 */
using ozDrvCybeRio.EmxServiceReference;

namespace ozDrvCybeRio
{
    class ImplSmsSend
    {
        public static EmxSendSmsResponse SendSmsText(EmxSendSmsRequest request, string url)
        {
            SmsImplSendSms smsSendText = new SmsImplSendSms("TEXT") {Url = url, PreAuthenticate = true};
            return smsSendText.SendSMS(request);
        }

        public static EmxSendVoiceResponse SendSmsVoice()
        {
            SmsImplSendSms smsSendVoice = new SmsImplSendSms("VOICE");
            return smsSendVoice.SendVoice(null);
        }
    }
}
