using System;
using System.Collections.Generic;
using System.Net.Mail;

namespace FenreLin.Net
{
    /// <summary>
    /// Information about email events. 
    /// </summary>
    public class EmailArgs : EventArgs
    {
        /// <summary>
        /// This <see cref="EmailMessage"/> has been succesfully sent.
        /// </summary>
        public EmailMessage Message { get; set; }
        /// <summary>
        /// Users to whom the <see cref="Message"/> has been sent.
        /// </summary>
        public List<MailAddress> Recipients { get; set; }
        /// <summary>
        /// Textual description of a fault that occurred while sending the <see cref="Message"/>.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Default constructor for creating <see cref="EmailArgs"/>.
        /// </summary>
        public EmailArgs()
        {
            // The empty from-address leaves Message.FromAddress null.
            Message = new EmailMessage(string.Empty, string.Empty, string.Empty, new List<string>());
            Recipients = new List<MailAddress>();
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Constructor for info about email events.
        /// </summary>
        /// <param name="message">Message which has been transferred successfully.</param>
        /// <param name="recipients">Users to whom the message has been sent.</param>
        /// <param name="errorMessage">Message of an exception that occurred.</param>
        public EmailArgs(EmailMessage message, List<MailAddress> recipients, string errorMessage = "")
        {
            // EmailClient passes the whole recipient list here, even for an event about a single
            // recipient. OnEmailSent is raised once per recipient, each time with the full list.
            Message = message;
            Recipients = recipients;
            ErrorMessage = errorMessage;
        }
    }// EmailArgs
}
