/*
 * Request shapes for forgot-password and reset-password flows, each wrapped in an object, plus
 * ResetUtility.Validate, which returns the first failing message or "Success".
 */
using System;
using System.Text.RegularExpressions;

namespace RenraRix.Common
{
    public class ForgotPasswordInputModel
    {
        public string UserName { get; set; }
        public string Message { get; set; }

    }


    public class ForgotPasswordInputModelObject
    {
        public ForgotPasswordInputModel ForgotPasswordDetails { get; set; }

    }


    public class ResetPasswordInputModel
    {

        public string Token { get; set; }

        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }

    }


    public class ResetPasswordInputModelObject
    {
        public ResetPasswordInputModel ResetPasswordDetails { get; set; }

    }

    public class ResetUtility
    {
        /// <summary>
        /// Checks run as: both fields present, match, length of at least 6, a symbol, then the
        /// token, so an empty token is only reported once the password itself passes. No trimming
        /// is done, so six spaces count as present and long enough, then fail the symbol check.
        /// </summary>
        public static string Validate(ResetPasswordInputModel input)
        {

            var symbolPattern = "[!@#$%^&*()_+=\\[{\\]};:<>|./?,-]";

            if (string.IsNullOrEmpty(input.NewPassword))
            {
                return "Please insert password";
            }

            if (string.IsNullOrEmpty(input.ConfirmPassword))
            {
                return "Please insert confirm password";
            }

            // Compared before the strength rules, unlike ChangePasswordUtility, so a short
            // mismatched pair reports the mismatch first.
            if (input.NewPassword != input.ConfirmPassword)

            {
                return "Password and confirm password are not matched";
            }

            if (input.NewPassword.Length < 6)
            {
                return "Password must be 6 characters long and contain at least one symbol (!, @, #, etc).";
            }

            if (!Regex.IsMatch(input.NewPassword, symbolPattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
            {
                return "Password needs to contain at least one symbol (!, @, #, etc).";
            }


            if (string.IsNullOrEmpty(input.Token))
            {
                return "Please insert valid Token";
            }


            return "Success";
        }
    }


}
