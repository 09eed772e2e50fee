/*
 * Pairs a username with a PrivacyOptin flag as update data.
 */
namespace RenraRix.Common
{
    public class UpdatePrivacyPolicyInput
    {
        public string Username { get; set; }

        public bool PrivacyOptin { get; set; }
    }
}
