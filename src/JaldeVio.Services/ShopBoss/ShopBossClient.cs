/*
 * Fetches ShopBoss invoices for a shop and date range as XML. The constructor builds a REST client
 * from the ShopBoss BaseUrl setting, and GetInvoices sends shop ID, key and dates as query
 * parameters on a GET, then parses the body into an XmlDocument.
 */
using System;
using System.Xml;
using JaldeVio.Services.Utils;
using Microsoft.Extensions.Configuration;
using RestSharp;

namespace JaldeVio.Services.ShopBoss
{
    public class ShopBossClient
    {
        public IRestClient Client { get; }

        public ShopBossClient(IConfiguration configuration)
        {
            var baseUrl = configuration.GetSection("ShopBoss")["BaseUrl"];
            Client = RestClientUtils.CreateNewClient(baseUrl);
        }

        public XmlDocument GetInvoices(string shopId, string key, DateTime start, DateTime end)
        {
            var req = new RestRequest("/sbp/api/invoices/");
            req.AddQueryParameter("shopId", shopId);
            req.AddQueryParameter("key", key);
            // Only the date part is sent in yyyy-MM-dd form; any time of day on start or end is
            // dropped.
            req.AddQueryParameter("startDate", start.ToString("yyyy-MM-dd"));
            req.AddQueryParameter("endDate", end.ToString("yyyy-MM-dd"));

            var res = Client.Get(req);

            // Both a failed request and the no-invoices text yield null; any other body goes to
            // LoadXml, which throws an XmlException if it is not well-formed XML.
            if (!res.IsSuccessful || res.Content.Contains("NO INVOICES FOUND FOR REQUESTED DATE")) // No invoices found for the range
            {
                return null; // No data for the range
            }

            var xml = new XmlDocument();
            xml.LoadXml(res.Content);
            return xml;
        }
    }
}
