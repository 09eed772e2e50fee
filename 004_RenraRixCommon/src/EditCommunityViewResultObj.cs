/*
 * Wraps the community edit view under a single Result property.
 */
namespace RenraRix.Common
{
    public class EditCommunityViewResultObj
    {
        public EditCommunityView Result { get; set; }
    }
}
