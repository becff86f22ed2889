/*
 * Club details, including legacy codes and contact data. Shops maps string keys to shop details,
 * and the two int? limits stay null when they are not set.
 */
using System.Collections.Generic;

namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class ClubDetailResponse
    {
        public string[] LegacyClubCodes { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public int? PasswordExpireDays { get; set; }
        public int? MaxFailedLogins { get; set; }
        public string ClubCode { get; set; }
        public string Name { get; set; }
        public Dictionary<string, ShopDetailResponse> Shops { get; set; }
    }
}
