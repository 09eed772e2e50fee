/*
 * A leader's profile data; ImageUrl is typed as object, not string.
 */
namespace RenraRix.Api.Models.Challenges
{
    public class Leader
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public System.DateTime DateOfBirth { get; set; }
        public string Id { get; set; }
        public string Username { get; set; }
        public object ImageUrl { get; set; }
    }
}
