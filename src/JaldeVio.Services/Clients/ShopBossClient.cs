/*
 * Fetches invoices for one shop over a date range from a remote REST service and returns them as
 * XML. The constructor builds the client from the configured "ShopBoss" base URL, and GetInvoices
 * then queries it and parses the response body.
 */
using System;
using System.Xml;
using Microsoft.Extensions.Configuration;
using ELVIREN.Web.Automation.Restsharp.Utils;
using RestSharp;

namespace JaldeVio.Services.Clients
{
    public class ShopBossClient
    {
        public IRestClient Client { get; }

        public ShopBossClient(IConfiguration configuration)
        {
            string url = configuration.GetSection("ShopBoss")["BaseUrl"];
            Client = RestClientUtils.CreateNewClient(url);
        }

        public XmlDocument GetInvoices(string shopId, string key, DateTime start, DateTime end)
        {
            var request = new RestRequest("/sbp/api/invoices/");

            request.AddQueryParameter("shopId", shopId);
            request.AddQueryParameter("key", key);
            // Only the date part is sent, so any time of day in start or end is dropped.
            request.AddQueryParameter("startDate", start.ToString("yyyy-MM-dd"));
            request.AddQueryParameter("endDate", end.ToString("yyyy-MM-dd"));
            
            var response = Client.Get(request);

            // A failed request and the service's no-invoices message both give null, so callers
            // must check for null rather than expect an empty document.
            if (!response.IsSuccessful || response.Content.Contains("NO INVOICES FOUND FOR REQUESTED DATE"))
            {
                return null;
            }
            var xmlResult = new XmlDocument();
            // LoadXml throws if a successful body is not well-formed XML.
            xmlResult.LoadXml(response.Content);

            return xmlResult;
        }
    }
}
