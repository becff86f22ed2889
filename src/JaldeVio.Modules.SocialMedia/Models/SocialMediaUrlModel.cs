/*
 * Links a URL to a BigID, an account and a site name. LastDate is null when no date is stored.
 */
using System;

namespace JaldeVio.Modules.SocialMedia.Models
{
    public class SocialMediaUrlModel
    {
        public string BigID { get; set; }

        public int AccountID { get; set; }

        public string SMSite { get; set; }

        public string Url { get; set; }

        public DateTime? LastDate { get; set; }
    }
}
