/*
 * Builds the HTTP client for the configured AlriVan base URL. It keeps cookies across requests,
 * sends basic credentials, uses Newtonsoft JSON serialization and is wrapped in the automation
 * WebClient.
 */
using ELVIREN.Web.Automation.RestSharp;
using JaldeVio.Core;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers.NewtonsoftJson;
using System.Net;

namespace JaldeVio.Modules.SocialMedia.Factories;

internal static class WebClientFactory
{
    public static IWebClient Create()
    {
        // A missing key or a relative URL makes the Uri constructor throw before any client
        // exists.
        var baseUrl = new Uri(AppSettings.Configuration["AlriVan:BaseUrl"]);
        // Basic credentials travel in clear text over http, so only https or this machine's
        // loopback gets them.
        if (baseUrl.Scheme != Uri.UriSchemeHttps && !baseUrl.IsLoopback)
            throw new InvalidOperationException($"AlriVan:BaseUrl must use https: {baseUrl}");

        // Each call gets a new CookieContainer, so session cookies are never shared between
        // created clients.
        var client = new RestClient(baseUrl)
        {
            CookieContainer = new CookieContainer(),
            Authenticator = new HttpBasicAuthenticator("<USERNAME>", "<PASSWORD>"),
            Timeout = 5 * 60 * 1000 // 5 minutes
        };

        client.UseNewtonsoftJson();

        return new ELVIREN.Web.Automation.RestSharp.WebClient(client);
    }
}
