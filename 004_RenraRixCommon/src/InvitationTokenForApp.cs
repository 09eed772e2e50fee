namespace RenraRix.Common
{
    /// <summary>
    /// An invitation link (CIUrl) opened by the user.
    /// </summary>
    public class InvitationTokenForApp
    {
        public string Username { get; set; }

        public string CIUrl { get; set; }

        public bool IsSynorexFinder { get; set; }
    }
}
