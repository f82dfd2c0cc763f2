/*
 * Login answer; TokenManager sends accessToken as the Bearer credential.
 */
namespace FE.Schema.User
{
    public class Token
    {
        public string accessToken { get; set; }
        public string requestToken { get; set; }
    }
}
