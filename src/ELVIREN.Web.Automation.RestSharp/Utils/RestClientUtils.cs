/*
 * Builds RestSharp clients with their own cookie store, redirects turned off and Newtonsoft JSON
 * handling. The second overload reuses the first, then registers Newtonsoft again with the
 * caller's settings.
 */
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;

namespace ELVIREN.Web.Automation.Restsharp.Utils;

public static class RestClientUtils
{
   public static IRestClient CreateNewClient(string baseUrl)
   {
      var client = new RestClient(baseUrl) { CookieContainer = new CookieContainer() };
      client.FollowRedirects = false;
      // Clears the existing handlers so that the Newtonsoft registration on the next line is not
      // mixed with earlier handlers.
      client.ClearHandlers();
      client.UseNewtonsoftJson();
      return client;
   }

   public static IRestClient CreateNewClient(string baseUrl, JsonSerializerSettings settings)
   {
      var client = CreateNewClient(baseUrl);
      // Registering a second time on top of the default setup applies the given settings.
      client.UseNewtonsoftJson(settings);
      return client;
   }

   public static JsonSerializerSettings CamelCaseSerializer { get; } = new JsonSerializerSettings()
   {
      ContractResolver = new CamelCasePropertyNamesContractResolver()
   };
}
