/*
 * Pairs an integer account ID with a URL string.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class SocialMediaScrapUrlResponse
    {
        public int AccID { get; set; }
        public string URL { get; set; }
    }
}
