/*
 * RestSharp authenticator that attaches a fixed token as the CSRF-Token header.
 */
using RestSharp;
using RestSharp.Authenticators;

#nullable disable

namespace JaldeVio.Modules.SocialMedia.Models;

internal class CsrfAuthenticator : IAuthenticator
{
    private readonly string _token;

    public CsrfAuthenticator(string token) => _token = token;

    public void Authenticate(IRestClient client, IRestRequest request)
    {
        // A null or empty token leaves the request untouched. Otherwise any existing header is
        // replaced, not duplicated.
        if (string.IsNullOrEmpty(_token) == false) request.AddOrUpdateHeader("CSRF-Token", _token);
    }
}
