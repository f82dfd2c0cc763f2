/*
 * A data holder pairing a username with an access token.
 */
namespace FE.Schema.User
{
    public class Logout
    {

        public string username { get; set; }
        public string accessToken { get; set; }
    }
}
