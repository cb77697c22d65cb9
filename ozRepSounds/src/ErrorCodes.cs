/*
 * Builds log messages for sound and speech failures from an error code and one detail string, and
 * Main hands these messages to Server.Log.
 */
namespace ozRepSounds
{
    public class ErrorCodes
    {
        public const int OZERROR_BASE = 4500;

        public const int OZERROR_CANNOTPLAYSOUND = 4501;
        public const int OZERROR_CANNOTREADTEXT = 4502;
        public const int OZERROR_CANNOTFINDFILE = 4503;

        public static string report(int errorCode, string param1)
        {
            switch (errorCode)
            {
                case OZERROR_CANNOTPLAYSOUND:
                    return "Cannot play sound. " + param1;
                    
                case OZERROR_CANNOTREADTEXT:
                    return "Cannot read text. " + param1;

                case OZERROR_CANNOTFINDFILE:
                    // The file name passed in is left out of this message. In the default branch,
                    // param1 is joined with no space after the period.
                    return "Cannot find sound file.";

                default:
                    return "There is no explanation for this code." + param1;
            }
        }
    }
}
