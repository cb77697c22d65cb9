/*
 * Maps this driver's message codes to text templates and classes a code as error or info by
 * numeric range; codes with no case here fall back to OzErrorLog.
 */
using OzCommon;

namespace ozDrvMadarWS
{
    /// <summary>
    /// Message codes for this driver: 4700 to 4704 are errors, 4705 to 4709 info.
    /// </summary>
    public class OzError : OzErrorLog
    {
        /// <summary>
        /// The base 4700 has no text of its own but still counts as an error.
        /// </summary>
        private const int ERROR_BASE = 4700;
        public const int OZDRVMADARWS_ERROR_LOGINFAILED = 4701;
        public const int OZDRVMADARWS_ERROR_SENDFAILED = 4702;

        private const int INFO_BASE = 4705;
        public const int OZDRVMADARWS_INFO_CONNECTED = 4705;
        private const int INFO_END = 4710;

        public OzError(OzLogger defaultLogger) : base(defaultLogger) {}

        public override string GetMessageDescr(int errorcode, string paramsUrl)
        {
            switch (errorcode)
            {
                case OZDRVMADARWS_ERROR_LOGINFAILED:
                    return "Login to the Madar web service failed: [MSG]";
                case OZDRVMADARWS_ERROR_SENDFAILED:
                    return "Message sending failed: [MSG]";

                case OZDRVMADARWS_INFO_CONNECTED:
                    return "Logged in to the Madar web service. Session key [SK], name [FN], user id [UID].";
            }
            return base.GetMessageDescr(errorcode, paramsUrl);
        }

        public override bool IsError(int errorCode)
        {
            // Half-open range: 4701 is an error, while 4705 is info.
            return (errorCode >= ERROR_BASE && errorCode < INFO_BASE);
        }

        public override bool IsInfo(int errorCode)
        {
            // INFO_END is exclusive, so 4709 counts as info and 4710 does not.
            return (errorCode >= INFO_BASE && errorCode < INFO_END);
        }
    }
}
