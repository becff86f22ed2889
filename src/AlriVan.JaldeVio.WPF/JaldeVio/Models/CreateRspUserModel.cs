using System;

namespace JaldeVio.Models
{
    /// <summary>
    /// A portal user waiting in CreateRspUser to be created.
    /// </summary>
    public class CreateRspUserModel
    {
        public int ID { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string ClubCode { get; set; }
        public string ShopID { get; set; }
        public bool IsCreated { get; set; }
        public DateTime? CreatedOn { get; set; }
    }
}
