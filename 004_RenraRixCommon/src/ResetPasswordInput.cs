/*
 * Carries a token with a new password and its confirmation.
 */
namespace RenraRix.Common
{
    public class ResetPasswordInput
    {
        public string Token { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }
    }
}
