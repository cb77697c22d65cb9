/*
 * Maps this driver's message codes to text templates and classes them by range. Errors run from
 * 5500 to 5519, warnings from 5520 to 5525 and info from 5526 to 5549, each range ending just
 * below the next base. A code without a case here, such as 5503 or any warning code, is described
 * by OzErrorLog instead. The ranges decide the class even for codes that have no text.
 */
using OzCommon;

namespace ozDrvSunrise
{
    /// <summary>
    /// Message codes for this driver: 5500 to 5519 are errors, 5520 to 5525 warnings, 5526 to 5549 info.
    /// </summary>
    public class OzError : OzErrorLog
    {
        private const int ERROR_BASE = 5500;
        private const int WARN_BASE = 5520;
        private const int INFO_BASE = 5526;
        private const int INFO_END = 5550;

        public OzError(OzLogger defaultLogger) : base(defaultLogger) {}

        public override string GetMessageDescr(int errorcode, string paramsUrl)
        {
            switch (errorcode)
            {
                // Error texts; they all lie below WARN_BASE.
                case 5500:
                    return "Error occured while starting the Service Host: [MSG]. The Service Host will not function properly.";
                case 5501:
                    return "Error occured while stopping the Service Host: [MSG].";
                case 5502:
                    return "An empty notification was received.";
                case 5506:
                    return "Message sending failed [MSGID]. Error occured while sending message: [MSG]";
                case 5516:
                    return "The additional SMPP parameters can't be read; they are given as KEY:value;KEY:value";
                case 5517:
                    return "An additional SMPP parameter can't be read; it is given as KEY:value";
                case 5518:
                    return "The charging amount can't be read: [MSG]. The message is sent without charging information.";
                case 5519:
                    return "The username or the password is missing.";

                // Info texts begin at INFO_BASE.
                case 5526:
                    return "Sending Message [MSGID];[MSG]";
                case 5527:
                    return "Message sending successfull [MSGID]. SMSC Responded with [MSG]";
                case 5528:
                    return "Message sending failed [MSGID]. SMSC Responded with [MSG]";
                case 5529:
                    return "Service Host successfully started and is listening on [MSG]";
                case 5530:
                    return "Service Host on [MSG] stopped.";
                case 5531:
                    return "Delivery receipt received [MSGID];[MSG]";
                case 5532:
                    return "SMS received [MSG]";
                case 5533:
                    return "Waiting [MSG] seconds before the next message";
            }
            return base.GetMessageDescr(errorcode, paramsUrl);
        }

        public override bool IsError(int errorCode)
        {
            // Half-open range: 5519 is an error, while 5520 is a warning.
            return (errorCode >= ERROR_BASE && errorCode < WARN_BASE);
        }

        public override bool IsWarning(int errorCode)
        {
            // No warning code has its own text, but 5520 to 5525 are still classed as warnings.
            return (errorCode >= WARN_BASE && errorCode < INFO_BASE);
        }

        public override bool IsInfo(int errorCode)
        {
            // INFO_END is exclusive, so 5549 counts as info and 5550 matches none of the three
            // classes.
            return (errorCode >= INFO_BASE && errorCode < INFO_END);
        }
    }
}
