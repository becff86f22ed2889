using System;
using JaldeVio.Modules.SocialMedia.Responses;

namespace JaldeVio.Modules.SocialMedia.Extensions
{
    public static class SocialMediaItemExtensions
    {
        /// <summary>
        /// True when the item's date is after lastUpdated, or when nothing was stored yet; a date
        /// that cannot be read is not recent.
        /// </summary>
        public static bool IsRecentItem(this ISocialMediaItem item, DateTime? lastUpdated)
        {
            if (!DateTime.TryParse(item.Date, out var date))
            {
                return false;
            }

            return lastUpdated == null || date > lastUpdated.Value;
        }
    }
}
