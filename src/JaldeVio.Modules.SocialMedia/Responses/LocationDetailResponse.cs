/*
 * Postal address parts. ShopDetailResponse reads City, State, Zip and Street from here through its
 * shortcut properties.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class LocationDetailResponse
    {
        public string Street { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }
}
