/*
 * Holds the fields of an outgoing request and splits long text into the parts a multi-part send
 * needs.
 */
namespace garviNia.TemplateDir
{
    public class VodafoneHu_SendRequest
    {
        public string username;
        public string password;
        public string type;
        public string dst;
        public string srr;
        public string udh;
        public string udb;

        /// <summary>
        /// Sets the message length and splits it
        /// </summary>
        /// <param name="text">The message text</param>
        /// <param name="mts">The message segments (if paramater is available)</param>
        public static string[] SplitMessage(string text, out string mts)
        {
            string[] messages;
            string rest;
            // Text of up to 160 characters goes out whole with mts empty, and empty text gives one
            // empty part. Longer text is cut into 153-character parts, and mts gets the part
            // count. Null text throws at this Length check.
            if (text.Length > 160)
            {
                int partNumber = 1; 
                // Computes the ceiling of length / 153. Example: 400 characters gives 400 / 153 =
                // 2 remainder 94, so there are 3 parts of 153, 153 and 94 characters and mts is
                // "3". 306 characters divides evenly into 2 parts.
                int segments = text.Length % 153 == 0 ? text.Length / 153 : (text.Length / 153) + 1;
                messages = new string[segments];

                while (text.Length != 0)
                {
                    rest = string.Empty;
                    if (text.Length > 153)
                    {
                        rest = text.Substring(153, text.Length - 153);
                    }

                    messages[partNumber - 1] = text.Substring(0, text.Length > 153 ? 153 : text.Length);
                    text = rest;
                    partNumber++;
                }
                mts = segments.ToString();
                return messages;
            }
            else
            {
                messages = new string[1];
                messages[0] = text;
                mts = string.Empty;
                return messages;
            }
        }
    }
}
