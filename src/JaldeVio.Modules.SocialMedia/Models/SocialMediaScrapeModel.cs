/*
 * Record for one BigID holding an integer Id and a boolean for each of six site names, from Google
 * through CarWise.
 */
namespace JaldeVio.Modules.SocialMedia.Models
{
    public class SocialMediaScrapeModel
    {
        public int Id { get; set; }
        public string BigID { get; set; }

        public bool Google { get; set; }

        public bool Yelp { get; set; }

        public bool Facebook { get; set; }

        public bool SureCritic { get; set; }

        public bool CarFax { get; set; }

        public bool CarWise { get; set; }
    }
}
