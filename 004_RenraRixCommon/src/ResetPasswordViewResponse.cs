/*
 * Wraps a single ResetPasswordView in the ResetPasswordResponse property.
 */
namespace RenraRix.Common
{
    public class ResetPasswordViewResponse
    {
        public ResetPasswordView ResetPasswordResponse { get; set; }
    }
}
