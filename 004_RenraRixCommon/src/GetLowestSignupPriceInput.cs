namespace RenraRix.Common
{
    /// <summary>
    /// Asks the price a member (and a partner, for pairs) pays to sign up; whoever is already
    /// signed up pays nothing.
    /// </summary>
    public class GetLowestSignupPriceInput
    {
        public string CommunityId { get; set; }
        public string ActivityId { get; set; }
        public string MembersId { get; set; }
        public string PartnerId { get; set; }
        public bool IsMemberSignedup { get; set; }
        public bool IsPartnerSignedup { get; set; }
    }
}
