/*
 * Holds Shop4D's login reply; the key is read from the JSON field authentication_key, alongside
 * any error text.
 */
using Newtonsoft.Json;

namespace JaldeVio.Services.Models.Shop4D
{
    public class LoginResponse
    {
        [JsonProperty("authentication_key")]
        public string AuthenticationKey { get; set; }
        public string Error { get; set; }
    }
}
