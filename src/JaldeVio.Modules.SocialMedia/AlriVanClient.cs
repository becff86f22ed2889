using System.Collections.Generic;
using System.Net;
using JaldeVio.Modules.SocialMedia.Factories;
using JaldeVio.Modules.SocialMedia.Models;
using JaldeVio.Modules.SocialMedia.Responses;
using RestSharp;

#nullable disable

namespace JaldeVio.Modules.SocialMedia;

/// <summary>
/// The AlriVan API: scrape parameters, the proxy to scrape through, account details and RSP
/// settings. Each call goes through a web client that WebClientFactory creates.
/// </summary>
public class AlriVanClient
{
    public static AlriVanClient Instance { get; } = new AlriVanClient();

    public ScrapUrlParameterResponse[] Get_ScrapeURLParameters(ScrapType type) =>
        WebClientFactory.Create().Get<ScrapUrlParameterResponse[]>("api/ScrapeUrlParameters",
            new KeyValuePair<string, string>("socialMediaType", type.ToString()));

    /// <summary>
    /// Null when the API names no proxy, so requests then go out directly.
    /// </summary>
    public IWebProxy GetProxy()
    {
        var proxy = WebClientFactory.Create().Get<ProxyResponse>("api/Proxy");
        if (string.IsNullOrEmpty(proxy?.Address))
        {
            return null;
        }

        return new WebProxy(proxy.Address) { Credentials = new NetworkCredential(proxy.Username, proxy.Password) };
    }

    /// <summary>
    /// A plain GET of the url through the proxy; returns the body text.
    /// </summary>
    public string GetUsingProxy(string url, IWebProxy proxy)
    {
        var client = new RestClient(url) { Proxy = proxy };
        return client.Get(new RestRequest()).Content;
    }

    public AccountDetailResponse GetAccountDetails(string bigId) =>
        WebClientFactory.Create().Get<AccountDetailResponse>("api/AccountDetails",
            new KeyValuePair<string, string>("bigId", bigId));

    public RspSettingsItem[] GetRspSettings() =>
        WebClientFactory.Create().Get<RspSettingsItem[]>("api/RspSettings");

    private class ProxyResponse
    {
        public string Address { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
