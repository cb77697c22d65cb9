using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;

namespace FenreLin.Net
{
    /// <summary>
    /// Class for sending your own SMTP email.
    /// First, you need to pass <see cref="EmailServerConfig"/> to the 
    /// constructor of EmailClient class, then you can send your message
    /// accounting to the specific email server configuration.
    /// </summary>
    public class EmailClient
    {
        /// <summary>
        /// Raised when an email message has been sent successfully.
        /// </summary>
        public event EventHandler<EmailArgs> OnEmailSent;
        /// <summary>
        /// Raised when an error occurs while sending email message.
        /// </summary>
        public event EventHandler<EmailArgs> OnEmailError;

        /// <summary>
        /// This class holds the configuration of the smtp server.
        /// </summary>
        private IEmailServerConfig _conf;

        /// <summary>
        /// Default constructor will store the email server configurations.
        /// </summary>
        /// <param name="config">The <see cref="EmailServerConfig"/> configuration.</param>
        public EmailClient(IEmailServerConfig config)
        {
            // The configuration is read on every Send, so changes to its SMTP settings apply to
            // the next call.
            _conf = config;
        }

        /// <summary>
        /// This method will create the an array of <see cref="MailAddress"/> from
        /// the passed strings.
        /// </summary>
        /// <param name="recipients">
        /// String of <see cref="string"/> which represent one e-mail address.
        /// </param>
        /// <returns>An array of MailAddress.</returns>
        public List<MailAddress> ParseRecipients( List<string> recipients )
        {
            // Throws on the first malformed, null or empty address, and no partial list is
            // returned. An empty input gives an empty list.
            var mailAddresses = new List<MailAddress>();
            foreach(string recip in recipients)
            {
                mailAddresses.Add(new MailAddress(recip));
            }
            return mailAddresses;
        }// ParseRecipients

        /// <summary>
        /// Sends an <see cref="EmailMessage"/> to a specific recipient.
        /// </summary>
        /// <param name="msg">The EmailMessage will be sent.</param>
        /// <param name="recipients">Specifies where to send the message.</param>
        public void Send(EmailMessage msg, string recipients)
        {
            // The string is treated as a single address and is not split.
            Send(msg, new List<string>(new[] {recipients}));
        }

        /// <summary>
        /// Sends an <see cref="EmailMessage"/> to multiple recipients.
        /// </summary>
        /// <param name="msg">The EmailMessage will be sent.</param>
        /// <param name="recipients">Specifies where to send the message.</param>
        public void Send(EmailMessage msg, string[] recipients)
        {
            Send(msg, new List<string>(recipients));
        }

        /// <summary>
        /// Sends an <see cref="EmailMessage"/> to multiple recipients.
        /// </summary>
        /// <param name="msg">The EmailMessage will be sent.</param>
        /// <param name="recipients">Specifies where to send the message.</param>
        public void Send(EmailMessage msg, List<string> recipients)
        {
            // Addresses are parsed outside the try block in the next overload, so a malformed
            // recipient throws to the caller instead of raising OnEmailError.
            var recpts = new List<MailAddress>();
            foreach(string recipient in recipients)
            {
                recpts.Add(new MailAddress(recipient));
            }
            Send(msg, recpts);
        }

        /// <summary>
        /// Sends an <see cref="EmailMessage"/> to multiple recipients.
        /// </summary>
        /// <param name="msg">The EmailMessage will be sent.</param>
        /// <param name="recipients">Specifies where to send the message.</param>
        public void Send(EmailMessage msg, List<MailAddress> recipients)
        {
            // Any failure, including reading an attachment, raises one OnEmailError carrying the
            // whole recipient list. Recipients before the failing one have already been sent their
            // mail and got OnEmailSent.
            try
            {
                // A new SmtpClient is built for every call.
                using (var smtp = CreateSmtpClient(_conf.SMTP))
                if(smtp != null)
                {
                    foreach(var recipient in recipients)
                    {
                        // Each recipient gets a separate message, so no recipient sees the other
                        // addresses, and the attachments are opened again for each message.
                        using (var mail = new MailMessage(msg.FromAddress, recipient)
                                        {
                                            Subject = msg.Subject,
                                            Body = msg.Body
                                        })
                        {
                        foreach(string attachment in msg.Attachments)
                        {
                            // A missing file is logged as a warning and skipped; the mail is still
                            // sent without it.
                            if(File.Exists(attachment))
                            {
                                // Every file is sent as application/octet-stream whatever its
                                // extension. Dates and size in the disposition come from the file
                                // system.
                                var a = new Attachment(attachment,
                                    MediaTypeNames.Application.Octet);

                                ContentDisposition disposition = a.ContentDisposition;
                                disposition.CreationDate = System.IO.File.GetCreationTime(attachment);
                                disposition.ModificationDate = System.IO.File.GetLastWriteTime(attachment);
                                disposition.ReadDate = System.IO.File.GetLastAccessTime(attachment);
                                disposition.FileName = System.IO.Path.GetFileName(attachment);
                                disposition.Size = new System.IO.FileInfo(attachment).Length;
                                disposition.DispositionType = DispositionTypeNames.Attachment;

                                mail.Attachments.Add(a);
                            } else
                            {
                                OzLogger.Log(OzNetwork.logSource, LogLevel.Log_WARNING,
                                    "Could not find e-mail attachment '" + attachment + "'");
                            }
                            
                        }
                        smtp.Send(mail);
                        CallOnEmailSent(new EmailArgs(msg, new List<MailAddress> { recipient }, ""));
                        }
                    }
                }
            }catch(Exception e)
            {
                CallOnEmailError(new EmailArgs(msg, recipients, e.Message));
            }
        }

        /// <summary>
        /// This method will provide the <see cref="SMTPConfig"/> data
        /// and will return a newly allocated <see cref="SmtpClient"/>.
        /// The client will use the configurations in order to connect
        /// to the email server.
        /// </summary>
        /// <param name="conf">The data that is used to connect to the email server.</param>
        /// <returns>A newly allocated SmtpClient.</returns>
        private static SmtpClient CreateSmtpClient(SMTPConfig conf)
        {
            // UseDefaultCredentials is false, so no logged-on identity is sent when no password is
            // configured.
            var smtp = new SmtpClient
                        {
                            Host = conf.Host,
                            Port = conf.Port,
                            DeliveryMethod = SmtpDeliveryMethod.Network,
                            UseDefaultCredentials = false
                        };
            if(conf.Authentication == SMTPConfig.AuthenticationType.WithPassword)
                smtp.Credentials = new NetworkCredential(conf.Username, conf.Password);

            if (conf.Security == SMTPConfig.SecurityType.None)
                smtp.EnableSsl = false;
            else
                smtp.EnableSsl = true;

            return smtp;
        }

        /// <summary>
        /// When e-mail message was successfully sent, user can raise the related
        /// event into the main thread.
        /// </summary>
        /// <param name="args">Additional argument which can be passed along.</param>
        private void CallOnEmailSent(EmailArgs args)
        {
            // The delegate is copied first, so an unsubscribe between the null check and the call
            // cannot cause a NullReferenceException. The handler runs on the thread that called
            // Send.
            var handler = OnEmailSent;
            if(handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// When error message occurs while sending e-mail, user can raise the related
        /// event into the main thread.
        /// </summary>
        /// <param name="args">Additional argument which can be passed along.</param>
        private void CallOnEmailError(EmailArgs args)
        {
            var handler = OnEmailError;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }// EmailClient
}
