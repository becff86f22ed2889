/*
 * Message and code strings that describe a rejected login.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class InvalidLoginResponse
    {
        public string Message { get; set; }
        public string Code { get; set; }
    }
}
