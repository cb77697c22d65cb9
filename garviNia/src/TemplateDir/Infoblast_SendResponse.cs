/*
 * Translates an Infoblast reference code into text, where 1 means success and -1 to -6 are failure
 * reasons.
 */
namespace garviNia.TemplateDir
{
    public class Infoblast_SendResponse
    {
        public int RefCode;

        /// <summary>
        /// The method is static and works only from its argument, not from RefCode. Any other
        /// value, such as 0 or -7, yields "Unknown error code".
        /// </summary>
        public static string GetResponseCode(int refCode)
        {
            switch (refCode)
            {
                case 1: return "Success";
                case -1: return "Server error";
                case -2: return "Login error";
                case -3: return "Wrong hashkey";
                case -4: return "No destination number";
                case -5: return "Invalid msgtype";
                case -6: return "Invalid method"; 
                default: return "Unknown error code";
            }
        }
    }
}
