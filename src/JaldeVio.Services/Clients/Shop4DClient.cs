using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Authentication;
using JaldeVio.Services.Models.Shop4D;
using JaldeVio.Services.Utils;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using RestSharp;

namespace JaldeVio.Services.Clients
{
    public class Shop4DClient
    {
        public IRestClient Client { get; }

        /// <summary>
        /// The base URL comes from the Shop4D configuration section.
        /// </summary>
        public Shop4DClient(IConfiguration configuration)
        {
            var baseUrl = configuration.GetSection("Shop4D")["BaseUrl"];
            Client = RestClientUtils.CreateNewClient(baseUrl);
        }

        /// <summary>
        /// Logs into Shop4D and gets an authentication key for communication throughout the API
        /// </summary>
        /// <exception cref="AuthenticationException">Throws when the login is unsuccessful</exception>
        public string Login(string companyId, string username, string password)
        {
            var req = new RestRequest("/authorize/");
            req.AddParameter("companyid", companyId, ParameterType.GetOrPost);
            req.AddParameter("username", username, ParameterType.GetOrPost);
            req.AddParameter("password", password, ParameterType.GetOrPost);


            var res = Client.Post(req);
            // A failed or empty response leaves the key empty, which is turned into an exception
            // below.
            var response = JsonConvert.DeserializeObject<LoginResponse>(res.Content ?? string.Empty);
            // A missing key means login failed, and the service's Error text, or else the
            // transport's, becomes the exception message.
            if (String.IsNullOrEmpty(response?.AuthenticationKey))
            {
                throw new AuthenticationException(response?.Error ?? res.ErrorMessage);
            }

            return response.AuthenticationKey;
        }

        /// <summary>
        /// Gets repair orders from the specified date range
        /// </summary>
        public RepairOrderResponse GetRepairOrders(string token, DateTime? start, DateTime? end)
        {
            var req = new RestRequest("/rodata/");
            req.AddParameter("auth", token, ParameterType.GetOrPost);
            // A null start or end sends the parameter with a null value; only the date part is
            // sent.
            req.AddParameter("rangeStart", start?.ToString("yyyy-MM-dd"), ParameterType.GetOrPost);
            req.AddParameter("rangeEnd", end?.ToString("yyyy-MM-dd"), ParameterType.GetOrPost);

            var res = Client.Post(req);

            // An empty JSON array comes back when nothing matches, and it does not fit the object
            // shape expected below, so it is handled first.
            if (res.Content == "[]")  // No Repair Orders found for the range
            {
                return new RepairOrderResponse // So return an empty collection
                {
                    Success = new List<Success>()
                };
            }

            // Any other body is deserialized as is; content that does not match the response shape
            // throws.
            var response = JsonConvert.DeserializeObject<RepairOrderResponse>(res.Content);

            return response;
        }
    }
}
