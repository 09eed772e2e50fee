/*
 * One row of a community's member list: identity, email, photo URL and state, the captain and team
 * admin flags for the app, the balance as a double, and MermberIsSignedUp.
 */
namespace RenraRix.Common
{
    public class MemberListItem
    {
        public string MemberId { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string ProfilePhotoUrl { get; set; }
        public MemberState State { get; set; }
        public bool IsCaptainForApp { get; set; }
        public bool IsTeamAdminForApp { get; set; }
        public double BalanceAmount { get; set; }
        public bool MermberIsSignedUp { get; set; }
    }
}
