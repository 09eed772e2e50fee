/*
 * Pairs reset input with a message, expiry and validity flags; the constructor starts Input
 * non-null.
 */
namespace RenraRix.Common
{
    public class ResetPasswordView
    {
        public ResetPasswordInput Input { get; set; }

        public ResetPasswordView()
        {
            Input = new ResetPasswordInput();
        }

        public string Message { get; set; }

        public bool HasExpired { get; set; }

        public bool IsValid { get; set; }
    }
}
