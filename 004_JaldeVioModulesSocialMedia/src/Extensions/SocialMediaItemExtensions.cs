using System;
using JaldeVio.Modules.SocialMedia.Responses;

namespace JaldeVio.Modules.SocialMedia.Extensions
{
    public static class SocialMediaItemExtensions
    {
        public static bool IsRecentItem(this ISocialMediaItem item, DateTime? lastUpdated)
        {
            return false;
        }
    }
}
