/*
 * Gives the driver's numeric codes their message templates and sorts codes into error, warning and
 * info by numeric range. Codes from 5680 to 5689 are errors, 5690 to 5694 are warnings and 5695
 * upward are info. Codes it does not list fall back to the base log class.
 */
using OzCommon;

namespace ozDrvCybeRio
{
    public class OzError : OzErrorLog
    {
        /// <summary>
        /// The range bounds are never reported themselves; they only mark where IsError, IsWarning
        /// and IsInfo split the codes.
        /// </summary>
        private const int ERROR_BASE = 5680;
        public const int OZDRVCYBERIO_ERROR_NEGATIVERESULT = 5681;
        public const int OZDRVCYBERIO_ERROR_ERRORWHILESENDING = 5682;
        public const int OZDRVCYBERIO_ERROR_ERRORSTARTINGSERVICEHOST = 5683;
        public const int OZDRVCYBERIO_ERROR_ERRORSTOPPINGSERVICEHOST = 5684;
        public const int OZDRVCYBERIO_ERROR_NORESULT = 5685;
        public const int OZDRVCYBERIO_ERROR_ERRORWHILERECEIVING = 5686;

        private const int WARN_BASE = 5690;

        private const int INFO_BASE = 5695;
        public const int OZDRVCYBERIO_INFO_MSGSENDING = 5696;
        public const int OZDRVCYBERIO_INFO_MSGSENDINGSUCCESS = 5697;
        public const int OZDRVCYBERIO_INFO_SERVICEHOSTSTARTED = 5698;
        public const int OZDRVCYBERIO_INFO_SERVICEHOSTSTOPPED = 5699;

        public OzError(OzLogger defaultLogger) : base(defaultLogger) {}

        /// <summary>
        /// The [MSGID] and [MSG] placeholders match the names Main passes to Report. For
        /// NEGATIVERESULT and MSGSENDINGSUCCESS, the MSGID slot carries the provider's status
        /// value.
        /// </summary>
        public override string GetMessageDescr(int errorcode, string paramsUrl)
        {
            switch (errorcode)
            {
                case OZDRVCYBERIO_ERROR_NEGATIVERESULT:
                    return "Message sending failed. SMSC Responsed with negative Response value [MSGID]. Returned status is [MSG]";
                case OZDRVCYBERIO_ERROR_ERRORWHILESENDING:
                    return "Message sending failed. Error occured while sending message: [MSG]";
                case OZDRVCYBERIO_ERROR_ERRORSTARTINGSERVICEHOST:
                    return "Error occured while starting the Service Host: [MSG]. The Service Host will not function properly.";
                case OZDRVCYBERIO_ERROR_ERRORSTOPPINGSERVICEHOST:
                    return "Error occured while stopping the Service Host: [MSG].";
                case OZDRVCYBERIO_ERROR_NORESULT:
                    return "Message sending failed. No Status result returned in response from SMSC.";
                case OZDRVCYBERIO_ERROR_ERRORWHILERECEIVING:
                    return "Error occured while receiving an incoming notification: [MSG]";

                case OZDRVCYBERIO_INFO_MSGSENDINGSUCCESS:
                    return "Message sending successfull. SMSC Responded with Response value [MSGID]. Returned status is [MSG]";
                case OZDRVCYBERIO_INFO_MSGSENDING:
                    return "Sending Message [MSGID];[MSG]";
                case OZDRVCYBERIO_INFO_SERVICEHOSTSTARTED:
                    return "Service Host successfully started and is listening on [MSG]";
                case OZDRVCYBERIO_INFO_SERVICEHOSTSTOPPED:
                    return "Service Host stopped.";
            }
            // Any code not listed above takes the base class description.
            return base.GetMessageDescr(errorcode, paramsUrl);
        }

        public override bool IsError(int errorCode)
        {
            // For example, 5685 is an error, but 5690 is not.
            return (errorCode >= ERROR_BASE && errorCode < WARN_BASE);
        }

        public override bool IsInfo(int errorCode)
        {
            // There is no upper bound, so any code of 5695 or more counts as info, including codes
            // this class does not list.
            return (errorCode >= INFO_BASE);
        }

        public override bool IsWarning(int errorCode)
        {
            // No warning codes are defined, so this range, 5690 to 5694, is currently empty.
            return (errorCode >= WARN_BASE && errorCode < INFO_BASE);
        }
    }
}
