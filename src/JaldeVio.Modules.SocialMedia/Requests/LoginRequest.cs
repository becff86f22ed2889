/*
 * Username and password pair for a login request.
 */
namespace JaldeVio.Modules.SocialMedia.Requests
{
    public class LoginRequest
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
