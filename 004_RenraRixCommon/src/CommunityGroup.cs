/*
 * Pairs a group's id with its name, both as strings.
 */
namespace RenraRix.Common
{
    public class CommunityGroup
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
