/*
 * Wrapper that carries one EditGroupInputModel under the EditGroupsDetail property.
 */
namespace RenraRix.Common
{
    public class EditGroupsDetailModel
    {
        public EditGroupInputModel EditGroupsDetail { get; set; }
    }
}
