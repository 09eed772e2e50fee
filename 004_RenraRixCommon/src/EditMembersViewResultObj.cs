/*
 * Wraps a members page view under a single Result property.
 */
namespace RenraRix.Common
{
    public class EditMembersViewResultObj
    {
        public EditMembersView Result { get; set; }
    }
}
