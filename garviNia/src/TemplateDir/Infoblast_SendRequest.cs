/*
 * Holds shapes for an Infoblast exchange: plain field bags for the request and the login, and
 * three readers for an rsp root that differ only in what the root contains.
 */
using System.Xml.Serialization;

namespace garviNia.TemplateDir
{
    public class Infoblast_SendRequest
    {
        #region Postvars
        public string username;
        public string password;
        public string msgtype;
        public string message;
        public string to;
        public string hashkey;
        public string filename;
        public string transcid;
        #endregion
    }

    public class Login
    {
        public string username;
        public string password;
    }

    [XmlRoot("rsp")]
    public class SessionId
    {
        [XmlAttribute("status")]
        public string status;
        public string sessionid;
    }

    [XmlRoot("rsp")]
    public class Rsp
    {
        [XmlAttribute("status")]
        public string status;
        [XmlText]
        public string response;
    }

    /// <summary>
    /// Reads an rsp element whose err child carries returncode and desc as attributes. Because
    /// returncode is an int, a non-numeric value makes deserialization fail.
    /// </summary>
    [XmlRoot("rsp")]
    public class Rsp_Error
    {
        [XmlAttribute("status")]
        public string status;

        public err err;
    }

    public class err
    {
        [XmlAttribute("returncode")]
        public int returncode;
        [XmlAttribute("desc")]
        public string desc;
    }
}
