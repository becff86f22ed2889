/*
 * Wraps a RestSharp client for the Yelp v3 API. The constructor sets the base address, a JWT
 * authenticator and Newtonsoft JSON handling, and both methods issue GET requests under
 * /businesses/ followed by the given name. They handle failure differently: the details call logs
 * the body at Verbose level and returns null, while the reviews call throws.
 */
using JaldeVio.Modules.SocialMedia.Responses;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;

namespace JaldeVio.Modules.SocialMedia.Utils
{
public class YelpServiceClient
{
    public IRestClient Client { get; }

    public YelpServiceClient()
    {
        Client = new RestClient("https://api.yelp.com/v3")
        {
            Authenticator = new JwtAuthenticator(
                "YOUR_YELP_API_KEY")
        };
        // Switches response deserialization to Newtonsoft.Json, which the response classes'
        // object-typed members rely on for their shape.
        Client.UseNewtonsoftJson();
    }

    public YelpBusinessDetailResponse GetBusinnessDetails(string name)
    {
        var request = new RestRequest("/businesses/" + name);
        var response = Client.Get<YelpBusinessDetailResponse>(request);
        if (!response.IsSuccessful)
        {
            Log.Verbose(response.Content!);
            return null!;
        }

        return response.Data!;
    }

    public YelpReviewExcerptResponse GetBusinessReviews(string name)
    {
        var request = new RestRequest("/businesses/" + name + "/reviews");
        var response = Client.Get<YelpReviewExcerptResponse>(request);
        if (!response.IsSuccessful)
        {
            throw new Exception(response.Content, response.ErrorException);
        }

        return response.Data!;
    }
}
}
