using System.Collections.Generic;
using System.Net.Mail;

namespace FenreLin.Net
{
    /// <summary>
    /// Holds the necessary data for an email.
    /// </summary>
    public class EmailMessage
    {
        /// <summary>
        /// The e-mail address of the sender.
        /// </summary>
        public MailAddress FromAddress { get; set; }
        /// <summary>
        /// The subject of the e-mail.
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// The message part of the e-mail.
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// List of paths to the files that should be attached to the email.
        /// </summary>
        public List<string> Attachments { get; set; }
        /// <summary>
        /// Empty constructor for creating class without initialization
        /// of its fields.
        /// </summary>
        public EmailMessage()
        {
            // FromAddress stays null here. MailMessage rejects a null sender, so sending such a
            // message ends in OnEmailError.
            FromAddress = null;
            Subject = string.Empty;
            Body = string.Empty;
            Attachments = new List<string>();
        }

        /// <summary>
        /// Constructor that will initilalize an empty <see cref="Attachments"/>.
        /// </summary>
        /// <param name="fromAddress">The email address from which the email will come from.</param>
        /// <param name="subject">The subject of the e-mail.</param>
        /// <param name="body">The own e-mail.</param>
        public EmailMessage(string fromAddress, string subject, string body):this(fromAddress, subject, body, new List<string>())
        {
        }

        /// <summary>
        /// E-mail message constructor.
        /// </summary>
        /// <param name="fromAddress">The e-mail address of the sender.</param>
        /// <param name="subject">Subject of the message.</param>
        /// <param name="body">Content of the actual message.</param>
        /// <param name="attachments">List of paths to the files that should be attached to the email.</param>
        public EmailMessage(string fromAddress, string subject, string body, List<string> attachments)
        {
            // A null or empty string gives a null FromAddress. A malformed non-empty address makes
            // MailAddress throw FormatException here, at construction time.
            FromAddress = string.IsNullOrEmpty(fromAddress) ? null : new MailAddress(fromAddress);
            Subject = subject;
            Body = body;
            // The list is kept by reference, so changes the caller makes later are seen when the
            // message is sent.
            Attachments = attachments;
        }
    }// EmailMessage
}
