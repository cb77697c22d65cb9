/*
 * Parses a delivery report, given as key=value pairs joined by '&', into string properties, then
 * turns its state code into a readable line. IsDeliveryreport tests raw text for the report
 * marker. ParseReportCode reads the state, id and finaldate values that the constructor filled.
 */
using System;
using System.Linq;

namespace garviNia.TemplateDir
{
    public class VodafoneHu_DeliveryReport
    {
        public string username { get; set; }
        public string password { get; set; }
        public string type { get; set; }
        public string id { get; set; }
        public string state { get; set; }
        public string statuserrorcode { get; set; }
        public string finaldate { get; set; }
        public string errormsg { get; set; }

        /// <summary>
        /// Splits the report on '&amp;' and then on '=', keeping only the text between the first
        /// and second '='. Values are not URL-decoded, keys match case-sensitively, unknown keys
        /// are skipped and a repeated key keeps its last value. Example:
        /// "type=SMSDeliveryReport&amp;id=A&amp;state=4" sets type, id and state and leaves the
        /// rest null.
        /// </summary>
        public VodafoneHu_DeliveryReport(string report)
        {
            foreach (string par in report.Split('&'))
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
                    case "finaldate":
                        finaldate = kvp[1];
                        break;
                    case "state":
                        state = kvp[1];
                        break;
                    case "statuserrorcode":
                        statuserrorcode = kvp[1];
                        break;
                    case "errormsg":
                        errormsg = kvp[1];
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes the state into a message describing the report
        /// </summary>
        /// <returns>Returns the State as descriptive text</returns>
        public string ParseReportCode()
        {
            // A state that is null or outside 0 to 9 takes the default branch, and a null
            // finaldate is appended as empty text. Example: state "4", id "A" and finaldate "T"
            // give "Successfull delivery, ID=A T".
            switch (state)
            {
                case "0":
                    return "Not reachable " + finaldate;
                case "1":
                    return "Enroute " + finaldate;
                case "2":
                    return "Expired " + finaldate;
                case "3":
                    return "Delivery Failed " + finaldate;
                case "4":
                    return "Successfull delivery, ID=" + id + " " + finaldate;
                case "5":
                case "6":
                    return "No response " + finaldate;
                case "7":
                    return "Canceled " + finaldate;
                case "8":
                    return "Deleted " + finaldate;
                case "9":
                    return "Deleted due to cancellation " + finaldate;
                default:
                    return "Unknown error code" + finaldate;
            }
        }

        /// <summary>
        /// Return if parameter is the beginning of a delivery report
        /// </summary>
        /// <param name="report">the delivery report</param>
        /// <returns></returns>
        public static bool IsDeliveryreport(string report)
        {
            // Looks for the marker anywhere in the text with a case-sensitive ordinal match; a
            // null report throws NullReferenceException.
            return report.Contains("SMSDeliveryReport");
        }
    }
}
