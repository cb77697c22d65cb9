/*
 * Turns an incoming SMS, sent as '&'-joined key=value pairs, into one string property per known
 * key. IsVodafoneHuSMS is a marker test on the raw text.
 */
using System;
using System.Linq;

namespace garviNia.TemplateDir
{
    public class VodafoneHu_IncomingSMS
    {
        public string username { get; set; }
        public string password { get; set; }
        public string type { get; set; }
        public string id { get; set; }
        public string timestamp { get; set; }
        public string src { get; set; }
        public string dst { get; set; }
        public string text { get; set; }
        public string mss { get; set; }
        public string mts { get; set; }
        public string mrn { get; set; }

        /// <summary>
        /// Parses the same way as the delivery report: split on '&amp;' and then on '=', keep only
        /// the text between the first and second '=', do no URL decoding, match keys
        /// case-sensitively, ignore unknown keys and let the last repeat win. Unlike the report,
        /// username and password are read too. Example: "type=SMSMessage&amp;src=A&amp;text=hi"
        /// fills type, src and text.
        /// </summary>
        public VodafoneHu_IncomingSMS(string sms)
        {
            foreach (string par in sms.Split('&'))
            {
                string[] kvp = par.Split('=');
                switch (kvp[0])
                {
                    case "username":
                        username = kvp[1];
                        break;
                    case "password":
                        password = kvp[1];
                        break;
                    case "type":
                        type = kvp[1];
                        break;
                    case "id":
                        id = kvp[1];
                        break;
                    case "timestamp":
                        timestamp = kvp[1];
                        break;
                    case "src":
                        src = kvp[1];
                        break;
                    case "dst":
                        dst = kvp[1];
                        break;
                    case "text":
                        text = kvp[1];
                        break;
                    case "mss":
                        mss = kvp[1];
                        break;
                    case "mts":
                        mts = kvp[1];
                        break;
                    case "mrn":
                        mrn = kvp[1];
                        break;
                }
            }
        }


        /// <summary>
        /// Returns if parameter is the begining of an incoming HttpSMS
        /// </summary>
        /// <param name="sms">Incoming SMS</param>
        /// <returns></returns>
        public static bool IsVodafoneHuSMS(string sms)
        {
            // True when "SMSMessage" occurs anywhere in the text, matched case-sensitively; a null
            // argument throws NullReferenceException.
            return sms.Contains("SMSMessage");
        }
    }
}
