/*
 * Builds RestSharp clients that are all set up the same way: each client has its own cookie
 * container, redirects are not followed, and a server certificate is accepted only when TLS
 * reports no policy errors. Default handlers are cleared and Newtonsoft JSON serialization is
 * installed. The two-argument overload then applies caller settings such as CamelCaseSerializer.
 */
using System.Net;
using System.Net.Http;
using System.Net.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace JaldeVio.Services.Utils
{
    public static class RestClientUtils
    {
        public static JsonSerializerSettings CamelCaseSerializer { get; } = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public static IRestClient CreateNewClient(string baseUrl)
        {
            var client = new RestClient(baseUrl)
            {
                CookieContainer = new CookieContainer(),
                RemoteCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None,
                FollowRedirects = false
            };
            // Handlers are cleared before UseNewtonsoftJson so that Newtonsoft is the serializer
            // registered on the client.
            client.ClearHandlers();
            client.UseNewtonsoftJson();

            return client;
        }

        public static IRestClient CreateNewClient(string baseUrl, JsonSerializerSettings settings)
        {
            var client = CreateNewClient(baseUrl);
            // Called after the base setup, so these settings replace the default Newtonsoft
            // configuration installed there.
            client.UseNewtonsoftJson(settings);

            return client;
        }
    }
}
