using System;
using System.Runtime.Serialization;
using System.Text;

namespace FenreLin.Net
{
    /// <summary>
    /// Text data. The bytes are kept as given and mapped one to one to characters (Latin-1), so
    /// binary data passes through Str unchanged.
    /// </summary>
    [DataContract]
    public class OzDataString : OzData
    {
        private static readonly Encoding latin1 = Encoding.GetEncoding(28591);

        private byte[] _bytes = new byte[0];

        public OzDataString()
        {
        }

        public OzDataString(string str)
        {
            Str = str;
        }

        public OzDataString(byte[] buf)
            : this(buf, buf.Length)
        {
        }

        public OzDataString(byte[] buf, int length)
        {
            _bytes = new byte[length];
            Buffer.BlockCopy(buf, 0, _bytes, 0, length);
        }

        public override byte[] Bytes
        {
            get { return _bytes; }
        }

        public string Str
        {
            get { return latin1.GetString(_bytes); }
            set { _bytes = latin1.GetBytes(value); }
        }

        public override string ToString()
        {
            return Str;
        }
    }
}
