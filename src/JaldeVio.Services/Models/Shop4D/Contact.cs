/*
 * Plain data holder for a Shop4D contact: its data, type and other text.
 */
namespace JaldeVio.Services.Models.Shop4D
{
    public class Contact
    {
        public string ContactData { get; set; }
        public string ContactType { get; set; }
        public string Other { get; set; }
    }
}
