/*
 * Holds the path of one MMS file and its MIME type, looked up from the extension by MimeMapping.
 * makeBody reads the whole file on every call and returns it as Base64, the only format there is.
 */
using System;
using System.IO;
using System.Web;

namespace quareZo
{
    /// <summary>
    /// One file of an MMS, typed by its extension.
    /// </summary>
    public class MMSMessageAttachment
    {
        public enum BodyFormat
        {
            B64
        }

        public string path;
        public string contentType;

        public MMSMessageAttachment(string path)
        {
            this.path = path;
            contentType = MimeMapping.GetMimeMapping(path);
        }

        public string getFileName()
        {
            return Path.GetFileName(path);
        }

        public string makeBody(BodyFormat format)
        {
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }
    }
}
