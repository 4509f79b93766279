/*
 * Holds a user name and password, both set by the single constructor.
 */
namespace DORLABEX.IDAPI.Data
{
    public class LoginMessage
    {
        public LoginMessage(string username, string password)
        {
            userName = username;
            this.password = password;
        }

        public string userName { get; set; }

        public string password { get; set; }
    }
}
