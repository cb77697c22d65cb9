/*
 * Serves WebSocket traffic on top of an account manager: incoming string data that starts with GET
 * is answered with a protocol-switching handshake, and any other data is unmasked into text by
 * SocketConverter and raised as MessageReceived. Outgoing text goes through Send, which frames it
 * and hands it to the manager, raising MessageSend on success. Caught failures in sending,
 * decoding and building the handshake raise Error rather than propagating. The handshake hash uses
 * one SHA1 instance shared by every object of the class.
 */
using System;
using FenreLin;
using System.Security.Cryptography;
using System.Text;


namespace FenreLin.Net
{
    /**
     * bool Send(OzAcc acc, string msg)
     *      Wraps the text of the message in a WebSocket frame and sends it to the account.
     * event MessageReceived
     *      Fired when a message is received.
     */
    public class OzWebSocket
    {
        // from https://tools.ietf.org/html/rfc6455#page-6
        private const string HandshakeGuid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private const string NewLine = "\r\n";

        public event EventHandler<HandShakingArgs> HandShaking;
        public event EventHandler<MessageReceivedArgs> MessageReceived;
        public event EventHandler<MessageSentArgs> MessageSend;
        public event EventHandler<EventArgs> Error;

        /// <summary>
        /// Account manager supplied by the constructor; every outgoing frame and handshake reply is
        /// sent through it.
        /// </summary>
        private OzAccMan manager;

        private void OnHandShaking(OzAcc account)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation; the other raisers follow the same
            // pattern.
            var handler = HandShaking;
            if (handler != null)
                handler(this, new HandShakingArgs(account));
        }

        private void OnMessageReceived(OzAcc account, string message)
        {
            var handler = MessageReceived;
            if (handler != null)
                handler(this, new MessageReceivedArgs(account, message));
        }

        private void OnMessageSend(OzAcc account, string message)
        {
            var handler = MessageSend;
            if (handler != null)
                handler(this, new MessageSentArgs(account, message));
        }

        private void OnError()
        {
            var handler = Error;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Constructor. Make sure to send HandShake signal.
        /// </summary>
        /// <param name="accManager"></param>
        public OzWebSocket(OzAccMan accManager)
        {
            manager = accManager;
        }

        public bool Send(OzAcc acc, string msg)
        {
            try
            {
                var data = new OzDataString(SocketConverter.Encode(msg));
                if (manager.SendData(acc, data))
                {
                    // MessageSend carries the original text, not the framed bytes, and is raised
                    // only when the manager reports the data as sent.
                    OnMessageSend(acc, msg);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                OnError();
                return false;
            }
            
        }

        /// <summary>
        /// Data has been received from connection. Answers a handshake request or decodes a message.
        /// </summary>
        /// <param name="e"></param>
        public void OnDataReceived(OzDataTransferEventArgs e)
        {
            // Only string data can be a handshake, marked by a leading GET request line; any other
            // payload, string or not, is treated as a framed message.
            var strData = e.Data as OzDataString;
            
            if (strData != null && strData.ToString().StartsWith("GET"))
            {
                var handShaking = NewHandShaking(strData.Str);
                manager.SendData(e.ConnHandler.Account, handShaking);
                OnHandShaking(e.ConnHandler.Account);
            }
            else
            {
                var itemByte = e.Data.Bytes;
                string decodedItem;
                try
                {
                    decodedItem = SocketConverter.Decode(itemByte);
                }
                catch (ArgumentException)
                {
                    // A short or inconsistent frame makes Decode throw; the data is dropped after
                    // Error is raised and no message event fires.
                    OnError();
                    return;
                }
                OnMessageReceived(e.ConnHandler.Account, decodedItem);
            }
        }

        #region HandShake

        private static SHA1 sha1 = SHA1.Create();

        public OzDataString NewHandShaking(string data)
        {
            try
            {
                // Find header of websocket
                var headerStr = data.Replace("ey:", "`")
                                    .Split('`')[1] // dGhlIHNhbXBsZSBub25jZQ== <- this thing
                                    .Replace("\r", string.Empty);
                // The key is found by turning each 'ey:' into a backtick and taking the text after
                // the first one up to its line break, so a request without that text fails the
                // index and falls to the catch below.
                var clientKey = headerStr.Split('\n')[0].Trim();

                // Generate handshaking header
                var acceptValue = AcceptKey(clientKey);
                var response =
                    "HTTP/1.1 101 Switching Protocols" + NewLine +
                    "Upgrade: websocket" + NewLine +
                    "Connection: Upgrade" + NewLine +
                    "Sec-WebSocket-Accept: " + acceptValue + NewLine + NewLine;

                // Convert it back and return
                return new OzDataString(response);
            }
            catch (Exception)
            {
                // On failure the caller still gets a value, an empty string payload, after Error
                // is raised.
                OnError();
                return new OzDataString(string.Empty);
            }
        }

        #region private
        private static string AcceptKey(string key)
        {
            // The accept value is the Base64 of the SHA-1 digest of the trimmed client key
            // followed by the fixed GUID.
            return Convert.ToBase64String(ComputeHash(key + HandshakeGuid));
        }

        private static byte[] ComputeHash(string str)
        {
            return sha1.ComputeHash(Encoding.ASCII.GetBytes(str));
        }
        #endregion
        
        #endregion HandShake

    }
}
