namespace FenreLin.Net
{
    /// <summary>
    /// Configuration class for sending email.
    /// </summary>
    public class EmailServerConfig : IEmailServerConfig {
        /// <summary>
        /// Configuration with SMTP protocol. When you are sending an email with this class,
        /// you'll use these configurations.
        /// </summary>
        public SMTPConfig SMTP {
            // The config is created on first read. Assigning null makes the next read return a new
            // default config.
            get { return _smtp ?? (_smtp = new SMTPConfig()); }
            set { _smtp = value; }
        }
        private SMTPConfig _smtp;
    }
}
