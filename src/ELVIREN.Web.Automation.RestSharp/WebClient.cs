/*
 * Puts a RestSharp client behind IWebClient. Each method builds a request from a resource path,
 * adds query parameters or a JSON body, sends it through the injected client and returns only the
 * response's Data, so callers never see the status code.
 */
using System.Collections.Generic;
using RestSharp;

namespace ELVIREN.Web.Automation.RestSharp;

public interface IWebClient
{
   T Get<T>(string resource);
   T Get<T>(string resource, KeyValuePair<string, string> queryParams);
   T Get<T>(string resource, KeyValuePair<string, string>[] queryParams);
   T Post<T>(string resource, object data);
   T Delete<T>(string resource, KeyValuePair<string, string> queryParams);
}

public class WebClient : IWebClient
{
   private readonly IRestClient _client;

   /// <summary>
   /// The injected client sets the base URL, cookies and serializer for every call this wrapper
   /// makes.
   /// </summary>
   public WebClient(IRestClient client)
   {
      _client = client;
   }

   public T Get<T>(string resource)
   {
      var request = new RestRequest(resource);

      return _client.Get<T>(request).Data;
   }

   public T Get<T>(string resource, KeyValuePair<string, string> queryParams)
   {
      IRestRequest request =
         new RestRequest(resource).AddQueryParameter(queryParams.Key, queryParams.Value);

      return _client.Get<T>(request).Data;
   }

   public T Get<T>(string resource, KeyValuePair<string, string>[] queryParams)
   {
      IRestRequest request = new RestRequest(resource);

      // An empty array adds no parameters, which makes the call match Get(resource).
      foreach (var param in queryParams)
      {
         request = request.AddQueryParameter(param.Key, param.Value);
      }
      return _client.Get<T>(request).Data;
   }

   public T Post<T>(string resource, object data)
   {
      // The body is serialized by the client's registered serializer. For example, a client built
      // with RestClientUtils.CamelCaseSerializer sends camel-case property names.
      var request = new RestRequest(resource).AddJsonBody(data);

      return _client.Post<T>(request).Data;
   }

   public T Delete<T>(string resource, KeyValuePair<string, string> queryParams)
   {
      IRestRequest request =
         new RestRequest(resource).AddQueryParameter(queryParams.Key, queryParams.Value);

      return _client.Delete<T>(request).Data;
   }
}
