namespace RenraRix.Common
{
    /// <summary>
    /// Checks on what a user types before the app signs in.
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// "Success" when a user name and a password are given, otherwise the message to show. The
        /// country is not required: the finder's login passes none.
        /// </summary>
        public string IsValidUserLoginDetails(string userName, string password, string country)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userName.Trim()))
            {
                return "Please insert email address";
            }
            if (string.IsNullOrEmpty(password))
            {
                return "Please insert password";
            }
            return "Success";
        }
    }
}
