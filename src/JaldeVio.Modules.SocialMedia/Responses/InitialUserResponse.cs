/*
 * A user together with their role, their club code and a dictionary of club details.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class InitialUserResponse
    {
        /// <summary>
        /// The JSON key "_id" is mapped to Id through Newtonsoft's JsonProperty.
        /// </summary>
        [JsonProperty("_id")]
        public string Id { get; set; }
        public string Username { get; set; }
        public string Role { get; set; }
        public string ClubCode { get; set; }
        public Dictionary<string, ClubDetailResponse> Clubs { get; set; }
    }
}
