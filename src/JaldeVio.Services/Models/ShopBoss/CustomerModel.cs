/*
 * Carries one customer row with contact details and the BigID it belongs to; every value but the
 * IsDone flag is held as text.
 */
namespace JaldeVio.Services.Models.ShopBoss
{
    /// <summary>
    /// The Customer model based on Shop4D; the names are the ShopBoss_Customers columns
    /// </summary>
    public class CustomerModel
    {
        /// <summary>
        /// Identifiers, ZIP and phone numbers are strings too, so leading zeros and formatting pass
        /// through unchanged.
        /// </summary>
        public string CustomerID { get; set; }
        public string CustomerFirst { get; set; }
        public string CustomerLast { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerCity { get; set; }
        public string CustomerState { get; set; }
        public string CustomerZip { get; set; }
        public string CustomerPhone { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }
        public string BigID { get; set; }
        public bool IsDone { get; set; }
    }
}
