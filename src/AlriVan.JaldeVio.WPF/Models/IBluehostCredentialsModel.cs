/*
 * Declares a read-only shape for one facility's RSP and mailbox credentials, name, BigId and an
 * email-sent flag.
 */
namespace AlriVan.JaldeVio.WPF.Models
{
    public interface IBluehostCredentialsModel
    {
        string EmailPassword { get; }
        string Facname { get; }
        string RSPEmail { get; }
        string RSPPassword { get; }
        string RSPUsername { get; }
        string BigId { get; }
        bool IsEmailSent { get; }
    }
}
