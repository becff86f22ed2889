/*
 * Holds one REST client for the portal, shared through the single Instance. Login builds a fresh
 * client, posts the credentials and attaches the CSRF token taken from the response headers, and
 * VinDecoder then reuses that client for each VIN. Login must run first, since VinDecoder reads
 * the client it leaves behind.
 */
using System;
using System.Linq;
using System.Net;
using ELVIREN.Web.Automation.Restsharp.Utils;
using JaldeVio.Core;
using JaldeVio.Modules.SocialMedia.Models;
using JaldeVio.Modules.SocialMedia.Requests;
using JaldeVio.Modules.SocialMedia.Responses;
using Newtonsoft.Json;
using RestSharp;
using Serilog;

#nullable disable

namespace JaldeVio.Modules.SocialMedia;

/// <summary>
/// The RSP portal on the RSP:BaseUrl setting. Login opens a session whose CSRF token every later
/// call sends.
/// </summary>
public class RspClient
{
    public static RspClient Instance { get; } = new RspClient();

    /// <summary>
    /// Null until Login runs; each Login replaces it, dropping the earlier session and its token.
    /// </summary>
    private IRestClient _client;

    /// <summary>
    /// Throws with the portal's message when the login is refused.
    /// </summary>
    public InitialUserResponse Login(string username, string password)
    {
        _client = RestClientUtils.CreateNewClient(AppSettings.Configuration["RSP:BaseUrl"]);
        var request = new RestRequest("api/login").AddJsonBody(new LoginRequest { Username = username, Password = password });
        var response = _client.Post<InitialUserResponse>(request);
        if (!response.IsSuccessful)
        {
            // An empty body has nothing to parse, so the message falls back to the transport
            // error, then to the status code, as in "RSP login failed: 401".
            var error = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<InvalidLoginResponse>(response.Content);
            throw new Exception(error?.Message ?? response.ErrorMessage ?? $"RSP login failed: {(int)response.StatusCode}");
        }

        // Header names are matched ignoring case; a missing header leaves the token null.
        var token = response.Headers.FirstOrDefault(x => string.Equals(x.Name, "CSRF-Token", StringComparison.OrdinalIgnoreCase))?.Value?.ToString();
        _client.Authenticator = new CsrfAuthenticator(token);
        Log.Debug("Logged in to RSP as {0}", response.Data?.Username);
        return response.Data;
    }

    /// <summary>
    /// Null for a VIN the portal cannot decode.
    /// </summary>
    public VehicleResponse VinDecoder(string vin)
    {
        var response = _client.Get<VehicleResponse>(new RestRequest("api/vin/{vin}").AddUrlSegment("vin", vin));
        // A 404 is the only failure read as an undecodable VIN; any other failure throws with the
        // status and body.
        if (response.StatusCode == HttpStatusCode.NotFound)
        {
            return null;
        }

        if (!response.IsSuccessful)
        {
            throw new Exception($"Failed to decode vin {vin}: {(int)response.StatusCode} {response.Content}", response.ErrorException);
        }

        return response.Data;
    }
}
