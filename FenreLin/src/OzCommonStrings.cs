using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace FenreLin
{
    public static class OzCommonStrings
    {
        public static readonly char FileSep = Path.DirectorySeparatorChar;
        public const string CrLf = "\r\n";

        private const string RandomChars = "abcdefghijklmnopqrstuvwxyz0123456789";
        private static readonly Random Random = new Random();

        public static string RandomString()
        {
            return RandomString(6);
        }

        public static string RandomString(int length)
        {
            var sb = new StringBuilder(length);
            lock (Random)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(RandomChars[Random.Next(RandomChars.Length)]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the first count characters and leaves the rest in s.
        /// </summary>
        public static string ChopFront(ref string s, int count)
        {
            var head = s.Substring(0, count);
            s = s.Substring(count);
            return head;
        }

        /// <summary>
        /// Returns the text before the first separator and leaves the text after it in s. Without
        /// a separator the whole of s is returned and s becomes empty.
        /// </summary>
        public static string Splithead(string separator, ref string s)
        {
            int index = s.IndexOf(separator, StringComparison.Ordinal);
            if (index < 0)
            {
                var all = s;
                s = String.Empty;
                return all;
            }
            var head = s.Substring(0, index);
            s = s.Substring(index + separator.Length);
            return head;
        }

        public static string Splithead(char separator, ref string s)
        {
            return Splithead(separator.ToString(), ref s);
        }

        public static int ToInt(Color color)
        {
            return color.ToArgb();
        }
    }
}
