namespace RenraRix.Common
{
    /// <summary>
    /// Status is "Success" or "error" (with Error); on success the partner's ids and whether they
    /// are signed up or already paired.
    /// </summary>
    public class CheckIsMemberSignedUpResult
    {
        public string Status { get; set; }
        public string Error { get; set; }
        public string MemberId { get; set; }
        public string Username { get; set; }
        public string Membername { get; set; }
        public bool IsMemberSignedUp { get; set; }
        public bool IsMemberPaired { get; set; }
    }
}
