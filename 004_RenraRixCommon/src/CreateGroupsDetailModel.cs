/*
 * Wrapper that carries one CreateGroupInputModel under the CreateGroupsDetail property.
 */
namespace RenraRix.Common
{
    public class CreateGroupsDetailModel
    {
        public CreateGroupInputModel CreateGroupsDetail { get; set; }
    }
}
