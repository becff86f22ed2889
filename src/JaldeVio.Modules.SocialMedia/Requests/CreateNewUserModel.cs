/*
 * Request body for a new user. MemberNumber, PhoneNumber and Comments are typed object, so they
 * can hold any value, including null. Unless set otherwise, Level starts at 1 and Active at true.
 */
using System.Collections.Generic;

namespace JaldeVio.Modules.SocialMedia.Requests
{
    public class CreateNewUserModel
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public object MemberNumber { get; set; }
        public string Email { get; set; }
        public object PhoneNumber { get; set; }
        public string Role { get; set; }
        public List<Club> Clubs { get; set; }
        public string ClubCode { get; set; }
        public object Comments { get; set; }
        public int Level { get; set; } = 1;
        public bool Active { get; set; } = true;
    }
}
