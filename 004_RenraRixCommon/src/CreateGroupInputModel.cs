/*
 * Input for creating a group in a community on behalf of CurrentUser. AdminOnly and NewsContribute
 * default to false.
 */
namespace RenraRix.Common
{
    public class CreateGroupInputModel
    {
        public string CurrentUser { get; set; }
        public string CommunityId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool AdminOnly { get; set; }
        public bool NewsContribute { get; set; }
    }
}
