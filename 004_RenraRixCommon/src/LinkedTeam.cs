/*
 * Identifies a team together with its host community, by id, name and slug.
 */
namespace RenraRix.Common
{
    public class LinkedTeam
    {
        public string TeamId { get; set; }

        public string TeamName { get; set; }

        public string HostCommunityName { get; set; }

        public string HostCommunityId { get; set; }

        public string HostSlug { get; set; }
    }
}
