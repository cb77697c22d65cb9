using System;
using System.Collections;
using System.IO;
using System.Text;

namespace ozWBXML
{
    /// <summary>
    /// WBXML building blocks shared by all nodes. A WBXML document is held in a string with one
    /// char per byte; strings inside it are UTF-8 (charset 0x6A).
    /// </summary>
    public class ozBaseThingsForWBXML
    {
        // global tokens
        public const int SWITCH_PAGE = 0x00;
        public const int END = 0x01;
        public const int STR_I = 0x03;
        public const int EXT_T_0 = 0x80;
        public const int STR_T = 0x83;
        public const int CHARSET_UTF8 = 0x6A;

        public static int currentCodePage = 0;
        // string table of the document being read
        protected static byte[] stringTable = new byte[0];

        public static Encoding CurrentEncoding
        {
            get { return Encoding.UTF8; }
        }

        // Header: version, public id, charset, empty string table
        public static void startWBXMLCode(StringBuilder sb, int version, int publicId)
        {
            sb.Append((char)version);
            multiByteInt2WBXML(sb, publicId);
            sb.Append((char)CHARSET_UTF8);
            sb.Append((char)0x00);
        }

        public static void tagStart2WBXML(StringBuilder sb, bool hasAttribute, bool hasContent, int token)
        {
            int b = token;
            if (hasAttribute) b |= 0x80;
            if (hasContent) b |= 0x40;
            sb.Append((char)b);
        }

        public static void tagEnd2WBXML(StringBuilder sb)
        {
            sb.Append((char)END);
        }

        public static void inlineString2WBXML(StringBuilder sb, string text)
        {
            sb.Append((char)STR_I);
            byte[] bytes = CurrentEncoding.GetBytes(text);
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.Append((char)bytes[i]);
            }
            sb.Append((char)0x00);
        }

        // Reads the bytes after STR_I up to and including the terminating 0x00
        public static string fromWBXMLInlineStringReader(StreamReader sr, ArrayList errorList)
        {
            MemoryStream bytes = new MemoryStream();
            while (true)
            {
                int b = sr.Read();
                if (b < 0)
                {
                    errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "Inline string has no end!"));
                    break;
                }
                if (b == 0x00) break;
                bytes.WriteByte((byte)b);
            }
            return CurrentEncoding.GetString(bytes.ToArray());
        }

        // Reads the string table (length, then the bytes) that follows the header
        public static void getStringTableFromWBXML(StreamReader sr, ArrayList errorList)
        {
            int length = readMultiByteInt(sr);
            stringTable = new byte[Math.Max(length, 0)];
            for (int i = 0; i < length; i++)
            {
                int b = sr.Read();
                if (b < 0)
                {
                    errorList.Add(new ozXMLError(ozXMLError.OZ_ERROR_TYPE_NOT_OK_ELEMENT, "String table is shorter than its length!"));
                    return;
                }
                stringTable[i] = (byte)b;
            }
        }

        // Reads the offset after STR_T and returns the string at that offset of the table
        public static string getStringFromStringTable(StreamReader sr)
        {
            int offset = readMultiByteInt(sr);
            if (offset < 0 || offset > stringTable.Length) return "";
            int end = offset;
            while (end < stringTable.Length && stringTable[end] != 0x00) end++;
            return CurrentEncoding.GetString(stringTable, offset, end - offset);
        }

        public static bool isGoodStringLengthInBytes(string text, int maxLength)
        {
            return CurrentEncoding.GetByteCount(text) <= maxLength;
        }

        public static void changeCodePageIfNecessary(StringBuilder sb, int codePage)
        {
            if (codePage >= 0 && codePage != currentCodePage)
            {
                sb.Append((char)SWITCH_PAGE);
                sb.Append((char)codePage);
                currentCodePage = codePage;
            }
        }

        // mb_u_int32: 7 bits a byte, most significant first, high bit set on all but the last
        public static void multiByteInt2WBXML(StringBuilder sb, int value)
        {
            StringBuilder tmp = new StringBuilder();
            tmp.Insert(0, (char)(value & 0x7F));
            value >>= 7;
            while (value > 0)
            {
                tmp.Insert(0, (char)((value & 0x7F) | 0x80));
                value >>= 7;
            }
            sb.Append(tmp.ToString());
        }

        public static int readMultiByteInt(StreamReader sr)
        {
            int value = 0;
            int b;
            do
            {
                b = sr.Read();
                if (b < 0) return -1;
                value = (value << 7) | (b & 0x7F);
            } while ((b & 0x80) != 0);
            return value;
        }
    }
}
