namespace JaldeVio.Modules.SocialMedia.Models
{
    /// <summary>
    /// Schedule settings bound from configuration.
    /// </summary>
    public class SocialMediaScrapConfig
    {
        public string CronExpression { get; set; }

        /// <summary>
        /// System time zone id passed to TimeZoneInfo.FindSystemTimeZoneById.
        /// </summary>
        public string TimezoneId { get; set; }
    }
}
