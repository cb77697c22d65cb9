/*
 * Sorts integer codes in the 4300–4398 band into error, warning and info groups and maps each
 * named code to a message template, deferring to OzErrorLog for any code outside these cases. The
 * three Is methods check their own sub-band first and only ask the base class when the code falls
 * outside it. Each sub-band starts at one base constant and ends just before the next.
 */
using System.Linq;
using OzCommon;

namespace quareZo
{
    public class MMSError : OzErrorLog
    {
        public MMSError(OzLogger defaultLogger) : base(defaultLogger)
        {
        }

        /// <summary>
        /// True for 4300–4349; any other code, such as 4352, gets false here only if base.IsError
        /// also says false.
        /// </summary>
        public override bool IsError(int errorCode)
        {
            if (errorCode >= MMSERROR_BASE & errorCode < MMSWARNING_BASE)
            {
                return true;
            }
            return base.IsError(errorCode);
        }

        /// <summary>
        /// True for 4350–4379, so 4352 is a warning while 4349 falls through to the base check.
        /// </summary>
        public override bool IsWarning(int errorCode)
        {
            if (errorCode >= MMSWARNING_BASE & errorCode < MMSINFO_BASE)
            {
                return true;
            }
            return base.IsWarning(errorCode);
        }

        /// <summary>
        /// The upper bound is exclusive, so the info band covers 4380–4398 and 4399 itself is left
        /// to the base class.
        /// </summary>
        public override bool IsInfo(int errorCode)
        {
            if (errorCode >= MMSINFO_BASE & errorCode < MMSERROR_MAX)
            {
                return true;
            }
            return base.IsInfo(errorCode);
        }



        /// <summary>
        /// These four bounds define the bands the Is methods test; a new code must fall inside the
        /// band for its severity to be classified here.
        /// </summary>
        public const int MMSERROR_BASE = 4300;
        public const int MMSWARNING_BASE = 4350;
        public const int MMSINFO_BASE = 4380;
        public const int MMSERROR_MAX = 4399;

        public const int ERROR_WSP_CANNOTCONNECT = 4301;
        public const int ERROR_WSP_UNKNOWN_CONNECTREPLY = 4302;
        public const int ERROR_WDP_CANNOTSEND = 4303;
        public const int ERROR_WDP_CANNOTRECEIVE = 4304;
        public const int ERROR_WSP_CANNOTPARSEREDIRECTPDU = 4305;
        public const int ERROR_WSP_NORESPONSE = 4306;
        public const int ERROR_WSP_UNEXPECTEDRESPONSE = 4307;
        public const int ERROR_WSP_POSTRESPONSESTATUS = 4308;

        public const int WARN_WSP_NORESPONSE = 4351;
        public const int WARN_WSP_CANNOTPARSE_CONNECTREPLY = 4352;
        public const int WARN_WTP_INVALID_TID = 4353;

        public const int INFO_WSP_GENERALINFO = 4381;

        /// <summary>
        /// Output text for each error code
        /// </summary>
        /// <param name="errorcode">Errorcode</param>
        public override string GetMessageDescr(int errorcode, string paramsUrl)
        {
            string rv = "";
            // Bracketed tokens such as [MSG], [PDU] and [TID] stay in the returned text as they
            // are; paramsUrl is not used by any case here.
            switch (errorcode)
            {

                case ERROR_WSP_POSTRESPONSESTATUS:
                    rv = "Unexpected WSP post response status. [MSG]";
                    break;
                case ERROR_WSP_UNEXPECTEDRESPONSE:
                    rv = "Unexpected WSP response received. [MSG]";
                    break;
                case ERROR_WSP_NORESPONSE:
                    rv = "No response / incomplete response received for WSP request.";
                    break;
                case ERROR_WSP_CANNOTPARSEREDIRECTPDU:
                    rv = "Cannot parse WSP redirect PDU. [PDU] [MSG]";
                    break;

                case ERROR_WSP_CANNOTCONNECT:
                    rv = "Cannot open WSP connection to WAP gateway. [MSG]";
                    break;
                case WARN_WSP_NORESPONSE:
                    rv = "No response received from WAP gateway.";
                    break;
                case ERROR_WSP_UNKNOWN_CONNECTREPLY:
                    rv = "Unknown WSP connect reply. [PDU]";
                    break;
                case ERROR_WDP_CANNOTSEND:
                    rv = "Cannot send WDP packet. [MSG]";
                    break;
                case ERROR_WDP_CANNOTRECEIVE:
                    rv = "Cannot receive WDP packet. [MSG]";
                    break;
                case WARN_WSP_CANNOTPARSE_CONNECTREPLY:
                    rv = "Cannot parse WSP connect reply. [PDU]";
                    break;
                case INFO_WSP_GENERALINFO:
                    rv = "WSP information: [MSG]";
                    break;
                case WARN_WTP_INVALID_TID:
                    rv = "Unexpected transaction ID. Might be some leftover data from previous transaction.[TID]";
                    break;
                // Codes without a case, including unlisted ones inside the 4300 band, get the base
                // class description, and paramsUrl is passed on to it.
                default:
                    rv = base.GetMessageDescr(errorcode, paramsUrl);
                    break;
            }
            return rv;
        }
    }
}
