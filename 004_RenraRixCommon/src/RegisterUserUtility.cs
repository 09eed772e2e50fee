/*
 * Validates a registration model in a fixed order and returns the message for the first check that
 * fails, or "Success" when every check passes. Callers compare the result against that literal to
 * decide success. The caller supplies email validity through validEmail. The password rules run in
 * order: length first, then the symbol check, then confirmation.
 */
using System;

namespace RenraRix.Common
{
    public class RegisterUserUtility
    {
        public static string IsValidRegisterUserDetail(RegisterUserModel RegisterUserDetail, bool validEmail, string CountryValue)
        {
            // This is a regex character class, so any one of these punctuation characters anywhere
            // in the password satisfies the symbol rule.
            string chars = @"[!@#$%^&*()_+=\[{\]};:<>|./?,-]";
            if (string.IsNullOrEmpty(RegisterUserDetail.UserName) && string.IsNullOrEmpty(RegisterUserDetail.Password) && string.IsNullOrEmpty(RegisterUserDetail.ConfirmPassword) && string.IsNullOrEmpty(RegisterUserDetail.Name)
            && string.IsNullOrEmpty(RegisterUserDetail.PhoneNumber) && string.IsNullOrEmpty(RegisterUserDetail.DateOfBirth.ToString()) && string.IsNullOrEmpty(RegisterUserDetail.Gender)
            && string.IsNullOrEmpty(RegisterUserDetail.Country) && string.IsNullOrEmpty(RegisterUserDetail.County) && string.IsNullOrEmpty(RegisterUserDetail.PostCode))
            {
                return "Please insert all details";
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
            else if (RegisterUserDetail.Password.Length < 6)
            {
                return "Password must be 6 characters long and contain at least one symbol (!, @, #, etc).";
            }
            else if (!System.Text.RegularExpressions.Regex.IsMatch(RegisterUserDetail.Password, chars, System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                return "Password needs to contain at least one symbol (!, @, #, etc).";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.ConfirmPassword))
            {
                return "Please insert confirm password";
            }
            else if (RegisterUserDetail.Password != RegisterUserDetail.ConfirmPassword)
            {
                return "Password and confirm password are not matched";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.FirstName))
            {
                return "Please insert first name";
            }
            else if (string.IsNullOrEmpty(RegisterUserDetail.SecondName))
            {
                return "Please insert second name";
            }
            return "Success";
        }
    }
}
