/*
 * Login credentials that TokenManager posts to the path given by GetLoginURI.
 */
namespace FE.Schema.User
{
    public class Login
    {
        public string GetLoginURI()
        {
            return "/login";
        }
        public string username { get; set; }
        public string password { get; set; }
    }
}
