/*
 * Account name and address parts, plus an integer AccountId.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class AccountDetailResponse
    {
        public string AccountFullName { get; set; }
        public string AccountAddress1 { get; set; }
        public string AccountCity { get; set; }
        public string AccountState { get; set; }
        public string AccountZip { get; set; }
        public int AccountId { get; set; }
        /// <summary>
        /// Joins the parts into three CRLF-separated lines, for example "Shop A\r\n1 Main
        /// St\r\nAustin, TX 78701". A null part becomes empty text.
        /// </summary>
        public string BusinessName => $"{AccountFullName}\r\n{AccountAddress1}\r\n{AccountCity}, {AccountState} {AccountZip}";
    }
}
