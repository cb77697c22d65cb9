using System;
using System.Collections;
using System.IO;

namespace quareZo
{
    /// <summary>
    /// An MMS kept as a folder: every file in it is an attachment; a file whose name holds
    /// "msgtext" carries the message text.
    /// </summary>
    public class MMSMessage
    {
        public string sender;
        public string receiver;
        public ArrayList attachments = new ArrayList();
        private string messageData;

        public MMSMessage(string dir, string sender, string receiver, string messageData)
        {
            this.sender = sender;
            this.receiver = receiver;
            this.messageData = messageData;
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    attachments.Add(new MMSMessageAttachment(file));
                }
            }
        }

        /// <summary>
        /// The text of the "msgtext" file, else the message data given.
        /// </summary>
        public string getMessageText()
        {
            foreach (MMSMessageAttachment attachment in attachments)
            {
                if (attachment.getFileName().Contains("msgtext"))
                {
                    return File.ReadAllText(attachment.path);
                }
            }
            return messageData;
        }
    }
}
