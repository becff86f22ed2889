/*
 * One parameter name and value pair tied to a social media type string. Both timestamps are
 * non-nullable, so an unset one holds DateTime.MinValue.
 */
using System;

namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class ScrapUrlParameterResponse
    {
        public int Id { get; set; }
        public string SocialMediaType { get; set; }
        public string ScrapeParam { get; set; }
        public string ScrapeValue { get; set; }
        public DateTime InsertedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
