/*
 * Reads a send reply, given as '&'-joined key=value pairs, and turns its errorcode into a readable
 * message.
 */
using System;
using System.Linq;

namespace garviNia.TemplateDir
{
    public class VodafoneHu_SendResponse
    {
        public string type { get; set; }
        public string id { get; set; }
        public string errorcode { get; set; }
        public string errormsg { get; set; }

        /// <summary>
        /// Fills type, id, errorcode and errormsg by splitting on '&amp;' and then on '='. Other
        /// keys are skipped, values stay raw without URL decoding, and only the text between the
        /// first and second '=' is kept.
        /// </summary>
        public VodafoneHu_SendResponse(string response)
        {
            foreach (string par in response.Split('&'))
            {
                string[] kvp = par.Split('=');
                switch (kvp[0])
                {
                    case "type":
                        type = kvp[1];
                        break;
                    case "id":
                        id = kvp[1];
                        break;
                    case "errorcode":
                        errorcode = kvp[1];
                        break;
                    case "errormsg":
                        errormsg = kvp[1];
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes the errorcode into a message describing the report
        /// </summary>
        /// <returns>Returns the decoded report</returns>
        public string ParseResponseCode()
        {
            // Compares the raw string, so only "0" means success and a form such as "00" falls to
            // the default. Example: errorcode "0" with id "A" returns "Success, ID=A". A missing
            // errorcode is null, which also takes the default and prints as empty text.
            switch (errorcode)
            {
                case "0":
                    return "Success, ID=" + id;
                case "10":
                    return "Incorrect source phone number message";
                case "8":
                    return "Service Provider system error";
                case "20":
                    return "Temporary congestion error";
                case "1073741825":
                    return "Unexpected operation";
                case "1073741828":
                    return "Connection to MC lost";
                case "1073741829":
                    return "No response from MC";
                case "1073741833":
                    return "Requested operation failed";
                case "1073741925":
                    return "Incorrect access type";
                case "1073741927":
                    return "Login refused by MC";
                case "1073741930":
                    return "Virtual SMS Center-based barring";
                case "1073741932":
                    return "Alias account, login refused";
                case "11":
                    return "Incorrect destination phone number";
                case "1073741926":
                    return "Too many users with this user ID";
                // Unmatched codes are echoed back in the message so that the raw value is not
                // lost.
                default:
                    return "Unknown Error code: " + errorcode + ". See the Vodafone http sms gateway interface documentation.";
            }
        }
    }
}
