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

        /// <summary>
        /// Where the Google and Yelp review pages are fetched from.
        /// </summary>
        public string GoogleUrl { get; set; }

        public string YelpUrl { get; set; }
    }
}
