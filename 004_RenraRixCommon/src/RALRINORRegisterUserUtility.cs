/*
 * Checks registration fields in a fixed order and returns the message for the first check that
 * fails, or "Success" when all pass. The caller works out whether the email is valid and passes
 * that result in as validEmail, so this method never inspects the address itself.
 */
namespace RenraRix.Common
{
    public class RALRINORRegisterUserUtility
    {
        public static string IsValidRegisterUserDetail(RegisterUserModel RegisterUserDetail, bool validEmail)
        {
            // This fires only when all four fields are empty. For example, FirstName "A" with
            // SecondName empty falls through to the "last name" message.
            if (string.IsNullOrEmpty(RegisterUserDetail.FirstName) && string.IsNullOrEmpty(RegisterUserDetail.SecondName) && string.IsNullOrEmpty(RegisterUserDetail.UserName) && string.IsNullOrEmpty(RegisterUserDetail.Password))
            {
                return "Please insert all details";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.FirstName))
            {
                return "Please insert first name";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.SecondName))
            {
                return "Please insert last name";
            }
            else if (!validEmail)
            {
                return "Please insert correct email";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.UserName))
            {
                return "Please insert email address";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.Password))
            {
                return "Please insert password";
            }            
            return "Success";
        }
    }
}
