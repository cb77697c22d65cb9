using System;

namespace FenreLin.Net
{
    /// <summary>
    /// Configuration about simple mail transfer protocol (smtp) server. 
    /// Describes what kind of ip address, port, authentication and security you will use.
    /// </summary>
    public class SMTPConfig
    {
        /// <summary>
        /// Possible authentication modes.
        /// </summary>
        public enum AuthenticationType
        {
            /// <summary>
            /// Sending email requires a username and password.
            /// </summary>
            WithPassword,
            /// <summary>
            /// Sending email doesn't require any authentication.
            /// </summary>
            NoAuthentication
        }

        /// <summary>
        /// Possible protocol modes to use.
        /// </summary>
        public enum SecurityType
        {
            /// <summary>
            /// Do not enable Ssl for the connection.
            /// </summary>
            None,
            /// <summary>
            /// Enable Ssl protocol to use for the connection.
            /// </summary>
            Ssl
        }

        /// <summary>
        /// Gets or sets which smtp server will be used to send emails.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Port on which smtp server is available.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Whether smtp server requires password to authenticate or not.
        /// </summary>
        public AuthenticationType Authentication { get; set; }
        /// <summary>
        /// Which protocol will the smtp server use.
        /// </summary>
        public SecurityType Security { get; set; }

        /// <summary>
        /// The optional username used for authentication.
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// The optional password used for authentication.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Default constructor for creating <see cref="SMTPConfig"/>.
        /// </summary>
        public SMTPConfig()
        {
            // By default the client uses plain SMTP on port 25, with no credentials and no SSL.
            Host = "mailrelay.example";
            Port = 25;
            Authentication = AuthenticationType.NoAuthentication;
            Security = SecurityType.None;
            Username = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// Constructor for creating class that manage the smtp configuration for the card account.
        /// </summary>
        /// <param name="host">Sets the Host.</param>
        /// <param name="port">Sets the Port.</param>
        /// <param name="authentication">Sets the Authentication mode.</param>
        /// <param name="security">Sets the Security mode.</param>
        /// <param name="username">Optionally sets the Username.</param>
        /// <param name="password">Optionally sets the Password.</param>
        public SMTPConfig(string host, int port, AuthenticationType authentication, SecurityType security, String username = "", String password = "")
        {
            // Values are stored without validation. SmtpClient throws ArgumentOutOfRangeException
            // for ports outside 1 to 65535 when the client is built. Username and Password are
            // used only when authentication is WithPassword, and any security value other than
            // None enables SSL.
            Host = host;
            Port = port;
            Authentication = authentication;
            Security = security;
            Username = username;
            Password = password;
        }
    }// SMTPConfig
}
