/*
 * Declares a contract that exposes a read-only SMTPConfig through an SMTP property.
 */
namespace FenreLin.Net
{
    public interface IEmailServerConfig
    {
        SMTPConfig SMTP { get; }
    }
}
