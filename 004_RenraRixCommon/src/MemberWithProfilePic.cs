/*
 * A member's id and name with their profile Photo.
 */
namespace RenraRix.Common
{
    public class MemberWithProfilePic
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Photo ProfilePhoto { get; set; }
    }
}
