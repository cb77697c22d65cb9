using ozDrvCybeRio.EmxServiceReference;

namespace ozDrvCybeRio
{
    class ImplSmsSend
    {
        public static EmxSendSmsResponse SendSmsText(EmxSendSmsRequest request, string url)
        {
            SmsImplSendSms smsSendText = new SmsImplSendSms("TEXT") {Url = url, PreAuthenticate = true};
            EmxSendSmsResponse response = smsSendText.SendSMS(request);
            return response;
        }

        public static EmxSendVoiceResponse SendSmsVoice()
        {
            SmsImplSendSms smsSendVoice = new SmsImplSendSms("VOICE");
            EmxSendVoiceResponse response = smsSendVoice.SendVoice(null);
            return response;
        }
    }
}
