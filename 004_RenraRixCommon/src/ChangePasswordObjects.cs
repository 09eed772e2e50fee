/*
 * Carries a password-change request inside a wrapper object and checks it with one static method.
 * Validate runs its checks in a fixed order and returns the first failing message, or "Success"
 * when every check passes, so callers compare the returned string.
 */
using System;
using System.Text.RegularExpressions;

namespace RenraRix.Common
{
    public class ChangePasswordInputModel
    {

        public ChangePasswordInputModel()
        {

        }

        public string CurrentUser { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmNewPassword { get; set; }

    }

    public class ChangePasswordObj
    {
        public ChangePasswordInputModel ChangePasswordDetails { get; set; }

    }

    public class ChangePasswordUtility
    {
        /// <summary>
        /// A null input throws NullReferenceException on the first property read. Blank or
        /// whitespace-only fields fail before any strength rule is tried.
        /// </summary>
        public static string Validate(ChangePasswordInputModel input)
        {
            var symbolPattern = "[!@#$%^&*()_+=\\[{\\]};:<>|./?,-]";

            if (string.IsNullOrEmpty(input.OldPassword) || string.IsNullOrEmpty(input.OldPassword.Trim()))
            {
                return "Please insert current password";
            }

            if (string.IsNullOrEmpty(input.NewPassword) || string.IsNullOrEmpty(input.NewPassword.Trim()))
            {
                return "Please insert new password";
            }

            if (string.IsNullOrEmpty(input.ConfirmNewPassword) || string.IsNullOrEmpty(input.ConfirmNewPassword.Trim()))
            {
                return "Please insert confirm password";
            }

            if (input.NewPassword.Length < 6)
            {
                return "Password must be 6 characters long and contain at least one symbol (!, @, #, etc).";
            }

            // The character class matches any one listed symbol anywhere in the string, so
            // "abcde!" passes while "abcdef1" fails; hitting the 250 ms timeout raises
            // RegexMatchTimeoutException rather than returning false.
            if (!Regex.IsMatch(input.NewPassword, symbolPattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                return "Password needs to contain at least one symbol (!, @, #, etc).";
            }

            if (input.NewPassword != input.ConfirmNewPassword)
            {
                return "Password and confirm password are not matched";
            }

            return "Success";
        }
    }

}
