/*
 * A compact team entry: name, logo URL, owning community, verified and favourite flags, and its
 * ActivityType.
 */
namespace RenraRix.Common
{
    public class TeamShortDetails
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LogoUrl { get; set; }
        public string CommunityName { get; set; }
        public bool IsTeamVerified { get; set; }
        public bool IsFavourite { get; set; }

        public ActivityType ActivityType { get; set; }
    }

}
