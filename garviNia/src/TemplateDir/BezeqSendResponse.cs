/*
 * Holds the Result document that XmlSerializer reads back after a send, and turns its numeric
 * Status into readable text.
 */
using System.Xml.Serialization;

namespace garviNia.TemplateDir
{
    [XmlRoot("Result")]
    public class BezeqSendResponse
    {
	    /// <summary>
	    /// Status is read as an int, so an absent Status element leaves it at 0, which
	    /// ParseResponseCode reports as "Unknown response".
	    /// </summary>
	    public int Status { get; set; }
	    public string Description { get; set; }
        /// <summary>
        /// Kept as a string, so the value is carried as text without numeric parsing.
        /// </summary>
        public string NumberOfRecipients { get; set; } 

        //Public Functions
        public string ParseResponseCode()
        {
                // Only 1 means success, and each other listed code is a negative failure reason.
                // Codes without a case, such as -5, -7 or any positive value other than 1, fall to
                // "Unknown response". Example: Status -13 returns "User quota exceeded".
                switch (Status) 
                {
                        case 1 :
                                return "OK";
                        case -1 :
                                return "Failed";
                        case -2 :
                                return "Bad username or password";
                        case -3 :
                                return "Username does not exist";
                        case -4 :
                                return "Password does not exist";
                        case -6 :
                                return "Recipients data does not exist";
                        case -9 :
                                return "Message text does not exists";
                        case -11 :
                                return "Illegal XML";
                        case -13 :
                                return "User quota exceeded";
                        case -14 :
                                return "Project quota exceeded";
                        case -15 :
                                return "Customer quota exceeded";
                        case -16 :
                                return "Wrong date time";
                        case -18 :
                                return "Wrong recipients";
                        case -20 :
                                return "Invalid sender number";
                        case -21 :
                                return "Invalid sender name";
                        case -28 :
                                return "Network type not supported";
                        case -29 :
                                return "Not all network types supported";
                        default :
                                return "Unknown response";
                }
        }	   
    }
}
