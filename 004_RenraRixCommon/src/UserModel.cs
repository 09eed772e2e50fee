namespace RenraRix.Common
{
    /// <summary>
    /// Checks the login form before it is sent; like the other form checks it returns the message
    /// for the first failing check, or "Success".
    /// </summary>
    public class UserModel
    {
        public string IsValidUserLoginDetails(string userName, string password, string country)
        {
            if (string.IsNullOrEmpty(userName) && string.IsNullOrEmpty(password))
            {
                return "Please insert email address and password";
            }
            else if (string.IsNullOrEmpty(userName))
            {
                return "Please insert email address";
            }
            else if (string.IsNullOrEmpty(password))
            {
                return "Please insert password";
            }
            return "Success";
        }
    }
}
