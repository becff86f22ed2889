namespace AlriVan.JaldeVio.WPF.Models
{
    /// <summary>
    /// One facility's mailbox and account credentials, as the CSI queries select them.
    /// </summary>
    public class BluehostCredentialsModel : IBluehostCredentialsModel
    {
        public string EmailPassword { get; set; }
        public string Facname { get; set; }
        public string RSPEmail { get; set; }
        public string RSPPassword { get; set; }
        public string RSPUsername { get; set; }
        public string BigId { get; set; }
        public bool IsEmailSent { get; set; }
    }
}
