namespace JaldeVio.Services.Models.Shop4D
{
    /// <summary>
    /// One Shop4D account login, as Shop4DAccountdetail stores it.
    /// </summary>
    public class AccountInfoModel
    {
        public string AccountFullName { get; set; }
        public string CompanyId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string BigId { get; set; }
    }
}
