/*
 * Pairs one club code with a list of shop strings.
 */
using System.Collections.Generic;

namespace JaldeVio.Modules.SocialMedia.Requests
{
    public class Club
    {
        public string ClubCode { get; set; }
        public List<string> Shops { get; set; }
    }
}
