/*
 * Converts between text and single WebSocket frames. Decode reads the length in its 7-bit, 16-bit
 * or 64-bit form, takes the four mask bytes that follow, XORs the payload with them and returns
 * the first length bytes as UTF-8 text, throwing ArgumentException when the header or payload is
 * shorter than the frame claims. Encode writes a final text frame without a mask, choosing the
 * smallest length form that fits the UTF-8 byte count.
 */
using System;
using System.Linq;
using System.Text;

namespace FenreLin.Net
{

    public static class SocketConverter
    {
        public static string Decode(byte[] bytes)
        {
            // Reference: http://stackoverflow.com/questions/8125507/how-can-i-send-and-receive-websocket-messages-on-the-server-side
            if (bytes == null || bytes.Length < 2)
                throw new ArgumentException("Incomplete frame header.", "bytes");
            byte secondByte = bytes[1];
            // The low seven bits hold the length; 126 and 127 mean the real length follows in 2 or
            // 8 big-endian bytes. For example, a second byte of 0x85 gives 5, with the mask at
            // bytes 2 to 5 and data from byte 6.
            int dataLength = secondByte & 127;
            int indexFirstMask = 2;
            switch (dataLength)
            {
                case 126:
                    if (bytes.Length < 4)
                        throw new ArgumentException("Incomplete frame header.", "bytes");
                    indexFirstMask = 4;
                    dataLength = (bytes[2] << 8) | bytes[3];
                    break;
                case 127:
                    if (bytes.Length < 10)
                        throw new ArgumentException("Incomplete frame header.", "bytes");
                    indexFirstMask = 10;
                    long longLength = 0;
                    for (int k = 2; k < 10; k++)
                        longLength = (longLength << 8) | bytes[k];
                    // A set top bit makes the shifted value negative, so both out-of-range cases
                    // are caught before the cast to int.
                    if (longLength < 0 || longLength > int.MaxValue)
                        throw new ArgumentException("Invalid frame length.", "bytes");
                    dataLength = (int)longLength;
                    break;
            }
            var keys = bytes.Skip(indexFirstMask).Take(4);
            var indexFirstDataByte = indexFirstMask + 4;
            // Rejects frames whose declared length runs past the buffer, which also keeps the
            // GetString call below within the decoded array.
            if (bytes.Length < indexFirstDataByte || dataLength > bytes.Length - indexFirstDataByte)
                throw new ArgumentException("Frame length exceeds received data.", "bytes");

            // Every byte after the mask is unmasked, using mask byte j % 4 for payload byte j, but
            // only the first dataLength bytes become text.
            var decoded = new byte[bytes.Length - indexFirstDataByte];
            for (int i = indexFirstDataByte, j = 0; i < bytes.Length; i++, j++)
                decoded[j] = (byte)(bytes[i] ^ keys.ElementAt(j % 4));

            return Encoding.UTF8.GetString(decoded, 0, dataLength);
        }

        public static byte[] Encode(string message)
        {
            var utf8Message = Encoding.UTF8.GetBytes(message);
            var encoded = new byte[10];
            int headerLength;

            long lenMessage = utf8Message.Length;
            // 129 is 0x81, the final-fragment bit plus the text opcode.
            encoded[0] = 129;
            if (lenMessage <= 125)
            {
                encoded[1] = (byte)lenMessage;
                headerLength = 2;
            }
            else if (lenMessage >= 126 && lenMessage <= 65535)
            {
                // For example, a 300-byte message gives 126, then 1 and 44, since 300 = 1 * 256 +
                // 44.
                encoded[1] = 126;
                encoded[2] = (byte)((lenMessage >> 8) & 255);
                encoded[3] = (byte)((lenMessage) & 255);
                headerLength = 4;
            }
            else
            {
                encoded[1] = 127;
                encoded[2] = (byte)((lenMessage >> 56) & 255);
                encoded[3] = (byte)((lenMessage >> 48) & 255);
                encoded[4] = (byte)((lenMessage >> 40) & 255);
                encoded[5] = (byte)((lenMessage >> 32) & 255);
                encoded[6] = (byte)((lenMessage >> 24) & 255);
                encoded[7] = (byte)((lenMessage >> 16) & 255);
                encoded[8] = (byte)((lenMessage >> 8) & 255);
                encoded[9] = (byte)((lenMessage) & 255);
                headerLength = 10;
            }

            // The second byte never has its mask bit set, so the payload is copied unmasked
            // straight after the header.
            var newMsg = new byte[headerLength + lenMessage];

            // Write bytes based on encoded data
            int i;
            var newMsgWriter = 0;
            for (i = 0; i < headerLength; i++)
            {
                newMsg[newMsgWriter] = encoded[i];
                ++newMsgWriter;
            }

            // Write messageg bytes;
            for (i = 0; i < lenMessage; i++)
            {
                newMsg[newMsgWriter] = utf8Message[i];
                ++newMsgWriter;
            }

            return newMsg;
        }
    }
}
