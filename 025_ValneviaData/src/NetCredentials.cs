/*
 * Holds a user name and password, both set once in the constructor and read-only afterwards.
 */
namespace Valnevia.Data
{
    public class NetCredentials
    {
        public NetCredentials(string user, string password)
        {
            User = user;
            Password = password;
        }

        public string User { get; private set; }

        public string Password { get; private set; }
    }
}
