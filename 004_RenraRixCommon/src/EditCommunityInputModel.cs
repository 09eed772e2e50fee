/*
 * Bundles a community edit form with the caller's RavenId and user name.
 */
namespace RenraRix.Common
{
    public class EditCommunityInputModel
    {
        public EditCommunityInput EditCommunityInput { get; set; }

        public string RavenId { get; set; }

        public string UserName { get; set; }
    }
}
