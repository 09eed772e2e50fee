/*
 * Declares a news edit input that adds nothing to BaseCommunityInput's fields.
 */
namespace RenraRix.Common
{
    public class EditNewsInputModel : BaseCommunityInput
    {
    }
}
