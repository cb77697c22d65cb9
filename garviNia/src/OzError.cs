/*
 * Maps numeric log codes to message text and to a severity for the OzErrorLog base class, which is
 * built around an OzLogger. Codes sit in three bands built from private bases: errors from 5540,
 * warnings from 5580 and info from 5620, with each public constant being its base plus a small
 * offset. GetMessageDescr turns a code into a template string, while IsError, IsWarning and IsInfo
 * classify a code only by the band it falls in. The band edges and the constants must therefore
 * stay consistent.
 */
using System.Web.Security;
using OzCommon;

namespace garviNia
{
    public class OzError : OzErrorLog
    {
        #region Constants

        /// <summary>
        /// Errors occupy 5540 to 5579, the half-open range IsError checks, so a new error constant
        /// must stay below WARN_BASE or it will be classed as a warning.
        /// </summary>
        private const int ERROR_BASE = 5540;
        public const int GARVINIASP_ERROR_COULDNOTSTARTLISTENER = ERROR_BASE + 1;
        public const int GARVINIASP_ERROR_COULDNOTSTOPLISTENER = ERROR_BASE + 2;
        public const int GARVINIASP_ERROR_NONESCHEMASELECTED = ERROR_BASE + 3;
        public const int GARVINIASP_ERROR_ERRORWHILESENDING = ERROR_BASE + 4;
        public const int GARVINIASP_ERROR_PARSEORFAILERROR = ERROR_BASE + 5;
        public const int GARVINIASP_ERROR_BODYPARSINGFAILED = ERROR_BASE + 6;
        public const int GARVINIASP_ERROR_INCOMINGPARSINGFAILED = ERROR_BASE + 7;
        public const int GARVINIASP_ERROR_NOMMSATTACHMENT = ERROR_BASE + 8;
        public const int GARVINIASP_ERROR_HTTPHOSTCONFIG = ERROR_BASE + 9;
        public const int GARVINIASP_ERROR_ERRORWHILELOGIN = ERROR_BASE + 10;
        public const int GARVINIASP_ERROR_NOLOGINURL = ERROR_BASE + 11;
        public const int GARVINIASP_ERROR_NOPARAMETER = ERROR_BASE + 12;
        public const int GARVINIASP_ERROR_INVALIDMAPPING = ERROR_BASE + 13;
        public const int GARVINIASP_ERROR_ERRORWHILEBUILDING = ERROR_BASE + 14;

        /// <summary>
        /// Warnings occupy 5580 to 5619, and WARN_BASE is also the upper bound of the error range
        /// in IsError.
        /// </summary>
        private const int WARN_BASE = 5580;
        /// <summary>
        /// This has the same meaning as GARVINIASP_ERROR_NONESCHEMASELECTED but is a separate code
        /// (5581 against 5543) with its own text, so the caller chooses the severity by choosing
        /// the constant.
        /// </summary>
        public const int GARVINIASP_WARN_NONESCHEMASELECTED = WARN_BASE + 1;
        public const int GARVINIASP_WARN_BASICAUTHNOCREDENTIAL = WARN_BASE + 2; 
        public const int GARVINIASP_WARN_PROXYNOCREDENTIAL = WARN_BASE + 3;

        /// <summary>
        /// INFO_BASE has no upper bound: IsInfo accepts every code at or above it, so any larger
        /// code, known or not, counts as info.
        /// </summary>
        private const int INFO_BASE = 5620;
        public const int GARVINIASP_INFO_LISTENERSTARTED = INFO_BASE + 1;
        public const int GARVINIASP_INFO_LISTENERSTOPPED = INFO_BASE + 2;
        public const int GARVINIASP_INFO_SENDINGSUCCESSFULL = INFO_BASE + 3;
        public const int GARVINIASP_INFO_ISSUEINGLOGIN = INFO_BASE + 4;
        public const int GARVINIASP_INFO_RECEIVED = INFO_BASE + 5;

        #endregion
        #region Constructor

        /// <summary>
        /// Only forwards the logger to OzErrorLog; this class adds no state of its own.
        /// </summary>
        public OzError(OzLogger defaultLogger) : base(defaultLogger) { }

        #endregion

        /// <summary>
        /// Returns a fixed template for each code, and the [MSG] and [MSGID] markers come back
        /// exactly as written, because nothing in this method replaces them.
        /// </summary>
        public override string GetMessageDescr(int errorcode, string paramsUrl)
        {
            switch (errorcode)
            {
                #region Information
                case OzError.GARVINIASP_INFO_LISTENERSTARTED:
                    return "The listener has been started and is listening on [MSG].";
                case OzError.GARVINIASP_INFO_LISTENERSTOPPED:
                    return "The listener has been stopped.";
                case OzError.GARVINIASP_INFO_SENDINGSUCCESSFULL:
                    return "Message sending successfull. Message returned from Server: [MSG]";
                case OzError.GARVINIASP_INFO_ISSUEINGLOGIN:
                    return "Issueing login request to [MSG].";
                case OzError.GARVINIASP_INFO_RECEIVED:
                    return "[MSG]";
                #endregion

                #region Warnings
                case OzError.GARVINIASP_WARN_NONESCHEMASELECTED:
                    return "No template selected. The Service provider will not function without a template.";
                case OzError.GARVINIASP_WARN_BASICAUTHNOCREDENTIAL:
                    return "Basic authentication is selected but no username or password is given. Message sending will not function properly.";
                case OzError.GARVINIASP_WARN_PROXYNOCREDENTIAL:
                    return "A Proxy address has been configured but there are other necessary proxy credentials missing. Message sending will not function properly.";
                #endregion

                #region Errors
                case OzError.GARVINIASP_ERROR_COULDNOTSTARTLISTENER:
                    return "Error occured while starting the HTTP listener: [MSG]. The listener will not function properly.";
                case OzError.GARVINIASP_ERROR_COULDNOTSTOPLISTENER:
                    return "Error occured while stopping the HTTP listener: [MSG].";
                case OzError.GARVINIASP_ERROR_NONESCHEMASELECTED:
                    return "No template selected, message sending cannot be performed.";
                case OzError.GARVINIASP_ERROR_ERRORWHILESENDING:
                    return "Error occured while sending the HTTP request: [MSG]. The message will not be sent.";
                case OzError.GARVINIASP_ERROR_PARSEORFAILERROR:
                    return "Message sending failed due to unknown response or response indicating send failure: [MSG]";
                case OzError.GARVINIASP_ERROR_BODYPARSINGFAILED:
                    return "Error occured while creating the body of the HTTP request: The request body is empty.";
                case OzError.GARVINIASP_ERROR_INCOMINGPARSINGFAILED:
                    return "Error occured while parsing the incoming request: [MSG]";
                case OzError.GARVINIASP_ERROR_NOMMSATTACHMENT:
                    return "No MMS Attachment found in the outgoing message. Sending aborted.";
                case OzError.GARVINIASP_ERROR_HTTPHOSTCONFIG:
                    return "Error occured during the configuration of the HTTP host: [MSG]. Message receiving will not work properly.";
                case OzError.GARVINIASP_ERROR_ERRORWHILELOGIN:
                    // This is the only template here with a [MSGID] marker in addition to [MSG].
                    return "Error occured while issueing a login request to [MSGID]: [MSG]. Message sending might not work properly.";
                case OzError.GARVINIASP_ERROR_NOLOGINURL:
                    return "Could not issue a login request: No Login URL specified.";
                case OzError.GARVINIASP_ERROR_NOPARAMETER:
                    return "Mandatory parameters are missing from the parameter mapping. Please specify them using the configuration form. Missing parameter might be: [MSG]";
                case OzError.GARVINIASP_ERROR_INVALIDMAPPING:
                    return "The parameter mapping specified on the configuration form is invalid. Please use the syntax described on the configuration tab. Error: [MSG]";
                case OzError.GARVINIASP_ERROR_ERRORWHILEBUILDING:
                    return "Error occured while building the HTTP Request: [MSG].";
                // Any code without a case yields an empty string instead of an exception. That
                // includes codes inside a band that have no constant, such as 5540 or 5599.
                default:
                    return "";
                #endregion
            }
        }

        /// <summary>
        /// Example: GARVINIASP_ERROR_HTTPHOSTCONFIG is 5540 + 9 = 5549, which passes both 5549
        /// &gt;= 5540 and 5549 &lt; 5580, so it is an error. Codes below 5540 fail all three
        /// checks.
        /// </summary>
        public override bool IsError(int errorCode)
        {
            return errorCode >= ERROR_BASE && errorCode < WARN_BASE;
        }

        /// <summary>
        /// Example: GARVINIASP_INFO_RECEIVED is 5625 and passes, and so does 9999, although 9999
        /// has no message text.
        /// </summary>
        public override bool IsInfo(int errorCode)
        {
            return errorCode >= INFO_BASE;
        }

        /// <summary>
        /// Example: GARVINIASP_WARN_PROXYNOCREDENTIAL is 5583, which lies between 5580 and 5619, so
        /// it is a warning and neither IsError nor IsInfo accepts it.
        /// </summary>
        public override bool IsWarning(int errorCode)
        {
            return errorCode >= WARN_BASE && errorCode < INFO_BASE;
        }

    }
}
