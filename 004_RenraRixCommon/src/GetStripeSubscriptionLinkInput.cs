namespace RenraRix.Common
{
    /// <summary>
    /// Asks the page where the member updates the payment of a recurring membership; the page
    /// returns to ReturnUrl.
    /// </summary>
    public class GetStripeSubscriptionLinkInput
    {
        public string UserMembershipId { get; set; }
        public string UserId { get; set; }
        public string ReturnUrl { get; set; }
    }
}
