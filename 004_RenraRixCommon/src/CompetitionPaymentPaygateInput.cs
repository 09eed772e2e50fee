namespace RenraRix.Common
{
    /// <summary>
    /// A member pays entry fees: the fee documents (or the team and competition of a new entry), by
    /// card (Token) or offline.
    /// </summary>
    public class CompetitionPaymentPaygateInput
    {
        public string CommunityId { get; set; }
        public string Username { get; set; }
        public string MemberId { get; set; }
        public string PaymentDocumentId { get; set; }
        public string[] PaymentDocumentIds { get; set; }
        public CompetitionPaymentStatus PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string Token { get; set; }
        public string TeamId { get; set; }
        public string TeamTypeId { get; set; }
        public string TeamCategoryId { get; set; }
        public string CompetitionId { get; set; }
        public string Flag { get; set; }
        public int NoOfTeams { get; set; }
    }
}
